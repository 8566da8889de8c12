/*
 * Exercises small components one by one, each from a known World state (a reset, a game, a room
 * game or a menu screen). Objects are made inside Engine.Build, frames or seconds are advanced,
 * and then state is checked. Private fields are set or read with the Set and Inspector helpers or
 * with reflection. A destroyed engine object converts to false, which is how several tests check
 * removal.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Sounds, map placement, start sync and the small components other scripts or a level use.</summary>
public class ComponentTests
{
    /// <summary>
    /// Creates a fresh GameObject with the component inside Engine.Build and returns that
    /// component.
    /// </summary>
    static T Make<T>(string name = "Test") where T : Component
    {
        T component = null;
        Engine.Build(() => component = new GameObject(name).AddComponent<T>());
        return component;
    }

    [Fact]
    public void SoundPlaysEachClipThroughItsOwnSourceLoadingAnUnknownOneOnce()
    {
        World.ToGame();
        var user = User.Mine;
        // Holding W for 1.3 seconds walks the user far enough to play footstep clips.
        Input.SetKey(KeyCode.W, true);
        World.Seconds(1.3f);
        Input.SetKey(KeyCode.W, false);
        var sources = user.sound.GetComponentsInChildren<AudioSource>();
        Assert.InRange(sources.Length, 1, 4);
        Assert.All(sources, s => Assert.StartsWith("Step", s.clip.name));
        Assert.Contains(sources, s => s.isPlaying);
        // Playing SkillGood twice and an unknown name once must add exactly one source: SkillGood
        // is loaded once and reused, and NoSuchClip adds nothing.
        user.sound.Play("SkillGood");
        user.sound.Play("SkillGood");
        user.sound.Play("NoSuchClip");
        Assert.Equal(sources.Length + 1, user.sound.GetComponentsInChildren<AudioSource>().Length);
        // The newly added source, which is the last one, plays at half volume.
        Assert.Equal(0.5f, user.sound.GetComponentsInChildren<AudioSource>().Last().volume);
        World.NoErrors();
    }

    [Fact]
    public void MapObjectPlacesCountCopiesAtDistinctPositionsOfflineAndInARoom()
    {
        World.ToGame();
        var map = World.Find<MapObject>();
        // Every generator stands on a different one of the map's positions, and there are exactly
        // Count of them.
        var places = Object.FindObjectsOfType<Generator>().Select(g => g.transform.position).ToList();
        Assert.Equal(map.Count, places.Count);
        Assert.Equal(places.Count, places.Distinct().Count());
        Assert.All(places, p => Assert.Contains(map.Positions, t => t.position == p));

        World.ToRoomGame();
        var generators = Object.FindObjectsOfType<Generator>();
        // The room game places five generators at distinct spots. All of them are the local
        // player's, since in the stub the only player owns what it instantiates and any scene
        // views.
        Assert.Equal(5, generators.Select(g => g.transform.position).Distinct().Count());
        Assert.All(generators, g => Assert.True(g.photonView.isMine));
    }

    [Fact]
    public void SyncStartObjectsKeepsTheHudOffUntilEveryUserExists()
    {
        World.ToMain();
        // The stub answers connecting and creating a room on the next frame, so one frame follows
        // each call.
        PhotonNetwork.ConnectUsingSettings("1");
        World.Frames(1);
        PhotonNetwork.CreateRoom(null, new RoomOptions(), TypedLobby.Default);
        World.Frames(1);
        GameObject hud = null;
        Text text = null;
        Engine.Build(() =>
        {
            hud = new GameObject("HUD");
            text = new GameObject("Label").AddComponent<Text>();
            // The Set helper assigns the private lists: the Label object goes to Behaviours and
            // the HUD object goes to GameObjects.
            new GameObject("Sync").AddComponent<SyncStartObjects>().Set("Behaviours", new[] { text.gameObject }).Set("GameObjects", new[] { hud });
        });
        World.Frames(5);
        // No user exists yet after five frames, so the HUD stays inactive and the Text stays
        // disabled.
        Assert.False(hud.activeSelf);
        Assert.False(text.enabled);
        // Spawning one survivor lets both switch on within a frame.
        World.Spawn<Survivor>("Prefabs/Bouncer", Vector3.zero);
        World.Frames(1);
        Assert.True(hud.activeSelf);
        Assert.True(text.enabled);
    }

    [Fact]
    public void TransScriptTranslatesItsTextOnEveryEnableAndLeavesAnUnknownKey()
    {
        World.Reset();
        // Runs under the ru-RU culture, from which the stub derives Russian as the system
        // language.
        World.InLanguage("ru-RU", () =>
        {
            Text text = null, unknown = null;
            Engine.Build(() =>
            {
                text = new GameObject("Label").AddComponent<Text>();
                text.text = "Upgrade";
                text.gameObject.AddComponent<TransScript>();
                unknown = new GameObject("Other").AddComponent<Text>();
                unknown.text = "Matchless key";
                unknown.gameObject.AddComponent<TransScript>();
            });
            Assert.Equal("Улучшить", text.text);
            // A text with no translation entry is left as it was.
            Assert.Equal("Matchless key", unknown.text);
        });
    }

    [Fact]
    public void ComboTextFillsItsTextsInTurnAndCoinTextShowsBothCoins()
    {
        World.Reset();
        var combo = Make<ComboText>();
        combo.Text = "Long story";
        combo.Composition = new[] { Inspector.Text(combo.gameObject, "A"), Inspector.Text(combo.gameObject, "B") };
        World.Frames(1);
        // The whole string fits in the first text, so the second one stays empty.
        Assert.Equal("Long story", combo.Composition[0].text);
        Assert.Equal("", combo.Composition[1].text);

        var coins = Inspector.CoinText(null, "Coins");
        // Setting Coin writes the first number to TextSS and the second to TextSE.
        coins.Coin = new Coin(12, 3);
        Assert.Equal("12", ((Text)Inspector.Get(coins, "TextSS")).text);
        Assert.Equal("3", ((Text)Inspector.Get(coins, "TextSE")).text);
    }

    [Fact]
    public void RotateInterfaceTurnsThePreviewWhileDraggedAndFillsItsTexts()
    {
        World.ToPersonScreen();
        var rotate = Object.FindObjectsOfType<RotateInterface>().First(r => r.name == "Preview Bouncer");
        rotate.title = Inspector.Text(null, "Title");
        rotate.description = Inspector.Text(null, "Description");
        rotate.image = Inspector.Image(null, "Image");
        Input.SetKey(KeyCode.Mouse0, true);
        // Holding the button and sending OnMouseDown starts the drag and also fills the title,
        // description and image for the Bouncer.
        rotate.SendMessage("OnMouseDown");
        Assert.Equal("Bouncer", rotate.title.text);
        Assert.Equal("A strong survivor", rotate.description.text);
        Assert.Equal("Bouncer", rotate.image.sprite.name);
        // Moving the mouse left by 30 turns the preview to a yaw of 30 degrees. Move feeds Mouse X
        // only until the next EndFrame.
        Input.Move(-30, 0);
        World.Frames(1);
        Assert.Equal(30f, rotate.transform.eulerAngles.y, 1);
        Input.SetKey(KeyCode.Mouse0, false);
        World.Frames(1);
        // After the release the same movement leaves the yaw at 30.
        Input.Move(-30, 0);
        World.Frames(1);
        Assert.Equal(30f, rotate.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void Girl2DSetsItsDirectionAndOutlineAndSwapsMaterialOnHover()
    {
        World.Reset();
        Girl2D girl = null;
        var original = new Material();
        var outline = new Material();
        Engine.Build(() =>
        {
            var go = new GameObject("Girl");
            go.AddComponent<Animator>();
            go.AddComponent<SpriteRenderer>().material = original;
            girl = go.AddComponent<Girl2D>();
            girl.m_MatOutline = outline;
            girl.m_AnimDir = Girl2D.EAnimDir.EAD_Up;
            girl.m_OutlineOnly = true;
        });
        World.Frames(1);
        girl.SendMessage("OnMouseEnter");
        World.Frames(1);
        // EAD_Up gives the Direction parameter 3, and OutlineOnly turns on the OUTLINE_ONLY
        // keyword in the outline material.
        Assert.Equal(3, girl.GetComponent<Animator>().GetInteger("Direction"));
        Assert.True(outline.IsKeywordEnabled("OUTLINE_ONLY"));
        girl.SendMessage("OnMouseExit");
        // Leaving the mouse puts the original material back.
        Assert.Same(original, girl.GetComponent<SpriteRenderer>().material);
    }

    [Fact]
    public void AutoRotateSpinsAndAutoDestroyerDestroysAfterItsTime()
    {
        World.Reset();
        var rotate = Make<AutoRotate>();
        var destroyer = Make<AutoDestroyer>();
        destroyer.TimeToLife = 1;
        // Ten frames at 0.02 seconds each is only 0.2 seconds, short of TimeToLife 1, so the
        // destroyer still exists. One more second removes it.
        World.Frames(10);
        Assert.NotEqual(Quaternion.identity, rotate.transform.rotation);
        Assert.True(destroyer);
        World.Seconds(1);
        Assert.False(destroyer);
    }

    [Fact]
    public void PoolsReuseFreeCopiesGrowWhenAllAreUsedAndDestroyThemAll()
    {
        World.Reset();
        Pool pool = null;
        PoolFootprint footprints = null;
        Engine.Build(() =>
        {
            var unit = new GameObject("Unit");
            unit.SetActive(false);
            // A pool of two inactive copies of Unit. The Set keys are the component's own private
            // field names.
            pool = new GameObject("Pool").AddComponent<Pool>().Set("FootprintsUnit", unit).Set("DefaoutCount", 2);
            var print = new GameObject("Print");
            print.SetActive(false);
            var footprint = print.AddComponent<Footprint>().Set("emitter", print.AddComponent<EllipsoidParticleEmitter>());
            footprints = new GameObject("Footprints").AddComponent<PoolFootprint>().Set("FootprintsUnit", footprint).Set("DefaoutCount", 1);
        });
        var first = pool.GetObject();
        var second = pool.GetObject(new Vector3(1, 2, 3));
        var third = pool.GetObject(o => o.name = "Third");
        // Three requests from a pool of two give three distinct objects, so the pool has grown by
        // one.
        Assert.Equal(3, new[] { first, second, third }.Distinct().Count());
        Assert.Equal(new Vector3(1, 2, 3), second.transform.position);
        first.SetActive(false);
        // After first is deactivated, GetObjectOff hands that same copy back.
        Assert.Same(first, pool.GetObjectOff());
        pool.DestroyAll();
        // Destruction takes effect after a frame, so the check waits one frame before expecting
        // first and third to be gone.
        World.Frames(1);
        Assert.False(first);
        Assert.False(third);

        IPoolFootprint typed = footprints;
        var print1 = typed.GetObject(Vector3.zero);
        print1.Show(5);
        // print1 is still shown and active, so a second request from this pool of one yields
        // another footprint.
        var print2 = typed.GetObject();
        Assert.NotSame(print1, print2);
        Assert.True(print1.gameObject.activeSelf);
    }

    [Fact]
    public void UserManagerPicksTheSkinOfTheSide()
    {
        World.Reset();
        // Skin 5 maps to hero 0 with the Butcher prefab; both values are checked as given.
        UserManager.SetSkin(5);
        Assert.Equal(0, UserManager.HeroNumber);
        Assert.Equal("Prefabs/Butcher", UserManager.UserPrefabName);
    }

    /// <summary>
    /// A Singleton&lt;T&gt; subclass, whose Instance is made on first access.
    /// </summary>
    class Settings : Singleton<Settings> { }

    /// <summary>
    /// A Singleton without a type argument, where the first copy stays.
    /// </summary>
    class Audio : Singleton { }

    [Fact]
    public void SingletonsKeepOneInstanceAndRemoveLaterCopies()
    {
        World.Reset();
        var made = Settings.Instance;
        Assert.Same(made, Settings.Instance);
        // A second Settings added by hand is gone after a frame, while the first instance
        // survives.
        var copy = Make<Settings>();
        World.Frames(1);
        Assert.False(copy);
        Assert.True(made);

        var audio = Make<Audio>();
        var second = Make<Audio>();
        World.Frames(1);
        Assert.True(audio);
        Assert.False(second);
    }

    class Tracker : PhotonSingleton { }

    [Fact]
    public void PhotonSingletonsMakeTheirPrefabOfflineAndForgetItOnDisconnect()
    {
        World.Start();
        // Offline the instance is instantiated from its prefab, which is why the object's name
        // ends in (Clone).
        var client = PhotonSingleton<Client>.Instance;
        Assert.Equal("Client(Clone)", client.name);
        Assert.Same(client, PhotonSingleton<Client>.Instance);
        // A second Client on the same object is removed after a frame.
        var copy = client.gameObject.AddComponent<Client>();
        World.Frames(1);
        Assert.False(copy);
        Engine.SendToAll("OnDisconnectedFromPhoton");
        // After the disconnect message the private static _instance is null, which is read by
        // reflection.
        Assert.Null(typeof(PhotonSingleton<Client>).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));

        var tracker = Make<Tracker>();
        var second = Make<Tracker>();
        World.Frames(1);
        Assert.True(tracker);
        Assert.False(second);
    }

    [Fact]
    public void PhotonMineAnimatorViewSendsListedChangesAndAppliesReceivedOnes()
    {
        World.ToRoomGame();
        var user = User.Mine;
        var view = user.gameObject.AddComponent<PhotonMineAnimatorView>();
        view.SetParameterSynchronized("Repair", PhotonMineAnimatorView.ParameterType.Bool);
        // Registering the same parameter twice keeps a single entry.
        view.SetParameterSynchronized("Repair", PhotonMineAnimatorView.ParameterType.Bool);
        Assert.Single(view.SynchronizeParameters);
        user.animator.SetBool("Repair", true);
        World.Frames(1);
        // After a frame the animator's bool has been recorded in the private m_SentValues map.
        var sent = (System.Collections.Generic.Dictionary<string, object>)Inspector.Get(view, "m_SentValues");
        Assert.Equal(true, sent["Repair"]);

        // In the room the stub runs RPCs sent to All at once, so the received int and float are on
        // the animator right after these calls.
        user.photonView.RPC("SyncAnimation", PhotonTargets.All, "State", 3);
        user.photonView.RPC("SyncAnimation", PhotonTargets.All, "Flow", 0.5f);
        Assert.Equal(3, user.animator.GetInteger("State"));
        Assert.Equal(0.5f, user.animator.GetFloat("Flow"));
    }
}
