// Test world: the host's own scenes and prefabs on the engine stand-in, with the static state of
// the engine, the network stand-in and the scripts put back as at a program start.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>A fresh start of the program with an empty PlayerPrefs file, at the Loading scene.</summary>
    public static void Start(bool keepPrefs = false)
    {
        Reset(keepPrefs);
        Scenes.Start();
    }

    public static void Reset(bool keepPrefs = false)
    {
        Engine.Reset();
        PhotonNetwork.Reset();
        Advertisement.Reset();
        if (!keepPrefs || Environment.GetEnvironmentVariable("GAME_PLAYERPREFS") == null)
            Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt"));
        PlayerPrefs.Reload();
        SetStatic(typeof(Window), "Windows", new System.Collections.Generic.List<Window>());
        SetStatic(typeof(HelloWindow), "hello", true);
        SetStatic(typeof(CoinSystem), "inited", false);
        SetStatic(typeof(CoinSystem), "bank", new Coin());
        SetStatic(typeof(PersonWindow), "bonusTime", 0f);
        SetStatic(typeof(PlayerInput), "canRun", true);
        SetStatic(typeof(Client), "<StartTick>k__BackingField", false);
        SetStatic(typeof(Client), "<TickCount>k__BackingField", 0f);
        SkillCheckWindow.GoodThreshold = 0.05f;
        SkillCheckWindow.NormalThreshold = 0.15f;
        OneMoreChanceObject.OneMoreChance = false;
        HealSelfObject.CanHealSelf = false;
        CoinSystem.ResetPrize();
        User.All.Clear();
        Maniac.Kills.Clear();
    }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    public static void Frames(int count)
    {
        Engine.Frames(count);
    }

    public static void Seconds(float seconds)
    {
        Engine.Frames((int)Math.Ceiling(seconds / Time.deltaTime));
    }

    /// <summary>Runs frames until the condition holds, failing after the limit.</summary>
    public static void Until(Func<bool> condition, int limit = 2000)
    {
        for (int i = 0; i < limit && !condition(); i++) Engine.Frame();
        Assert.True(condition(), "condition not reached in " + limit + " frames");
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>Starts the program and runs it to the Main scene.</summary>
    public static void ToMain(bool keepPrefs = false)
    {
        Start(keepPrefs);
        Until(() => Scene == "Main");
    }

    public static Button Button(string name)
    {
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Button>()).FirstOrDefault(b => b.gameObject.name == name);
    }

    public static void Click(string name)
    {
        var button = Button(name);
        Assert.True(button != null, "no button " + name + " on screen");
        Assert.True(button.interactable, name + " is not interactable");
        button.onClick.Invoke();
    }

    /// <summary>The active text named name ("Parent/Name" for one under a named parent), or null.</summary>
    public static string Text(string name)
    {
        var parts = name.Split('/');
        var text = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Text>()).FirstOrDefault(t => t.gameObject.name == parts[parts.Length - 1]
            && (parts.Length == 1 || t.transform.parent.gameObject.name == parts[0]));
        return text == null ? null : text.text;
    }

    /// <summary>The component on the descendant at path ("Child/Grandchild") of root.</summary>
    public static T Child<T>(GameObject root, string path)
    {
        var current = root.transform;
        foreach (var name in path.Split('/'))
            current = Enumerable.Range(0, current.childCount).Select(current.GetChild).First(c => c.gameObject.name == name);
        return current.GetComponent<T>();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Loads the Game scene offline with the given person (as if chosen on the person screen).</summary>
    public static void ToGame(bool maniac = false)
    {
        Start();
        Until(() => Scene == "Main");
        GameAssets.UserInfo.Person = maniac ? GameAssets.Maniacs[0] : GameAssets.Survivors[0];
        GameAssets.UserInfo.ManiacMod = maniac;
        SceneManager.LoadScene("Game");
        Until(() => Scene == "Game");
        Frames(2);
    }

    /// <summary>Starts the program and opens the person screen of a side from the main menu.</summary>
    public static void ToPersonScreen(bool maniac = false, bool keepPrefs = false)
    {
        ToMain(keepPrefs);
        Frames(1);
        Click("Next");
        Click(maniac ? "Hunting" : "Survival");
    }

    /// <summary>Plays through matchmaking (a one-seat room) into the Game scene as the first person of a side.</summary>
    public static void ToRoomGame(bool maniac = false)
    {
        ToPersonScreen(maniac);
        Click("Play");
        Until(() => Scene == "Game", 1000);
        Until(() => User.Mine != null && Find<PhotonLoader>() == null, 100);
        Frames(2);
    }

    public static T Spawn<T>(string prefab, Vector3 position) where T : Component
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab), position, Quaternion.identity).GetComponent<T>();
    }

    /// <summary>Runs body with the system language of the given culture (e.g. ru-RU).</summary>
    public static void InLanguage(string culture, Action body)
    {
        var saved = System.Globalization.CultureInfo.CurrentUICulture;
        try
        {
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            body();
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentUICulture = saved;
        }
    }

    public static void NoErrors()
    {
        Assert.Empty(Engine.Errors.Select(e => e.ToString()));
    }
}
