// Stand-in for the game engine's services: Time, Input (fed by the host), Debug (console),
// PlayerPrefs (kept in a file: GAME_PLAYERPREFS names it), Resources (what the host registers, or
// text files under Resources/ beside the program), Application, Screen, RenderSettings, the
// yield instructions and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's static services for a loop driven by the host. The host presses keys
    /// and moves the mouse through Input, and EndFrame copies the held keys into the previous set,
    /// so key-down and key-up compare against the last EndFrame. PlayerPrefs lives in a
    /// tab-separated file, and Resources serves objects the host registered or text files.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 seconds here, unlike the engine, where deltaTime is the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, LeftShift, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        static float mouseX, mouseY;

        /// <summary>
        /// Settable here and also moved by Move, whereas the engine's Input.mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host side: press or release a key or mouse button.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }

        /// <summary>Host side: move the mouse by (dx, dy) for the next frame.</summary>
        public static void Move(float dx, float dy)
        {
            mouseX += dx; mouseY += dy;
            mousePosition += new Vector3(dx, dy, 0);
        }

        internal static void EndFrame()
        {
            previous.Clear();
            previous.UnionWith(held);
            mouseX = mouseY = 0;
        }

        internal static void Clear() { held.Clear(); previous.Clear(); mouseX = mouseY = 0; mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && previous.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        static float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
        {
            return (GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0);
        }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Gives the raw -1, 0 or 1 at once, without the smoothing the engine applies to
                // Horizontal and Vertical. Both keys of one side count once, so D plus RightArrow
                // gives 1.
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("GAME_PLAYERPREFS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "horror-game", "playerprefs.txt");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        /// <summary>Forgets the cached values, so the file is read again (as a restart does).</summary>
        public static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0; }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            // Writes the file on every SetInt, whereas the engine keeps changes in memory until
            // Save or quit.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.resources.TryGetValue(path, out var obj))
            {
                if (obj is T t) return t;
                if (obj is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
                return null;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                if (File.Exists(file)) return (T)(object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var w in Engine.scriptableObjects)
                if (w.TryGetTarget(out var so) && !so.destroyed && so is T t) found.Add(t);
            found.AddRange(Engine.objects.Where(o => !o.destroyed).SelectMany(o => o.GetComponents<T>()));
            return found.ToArray();
        }
    }

    public enum SystemLanguage { Unknown, English, Russian }

    public static class Application
    {
        public static void Quit() { Engine.Quit(); }

        /// <summary>From the current UI culture (LANG), e.g. ru_RU gives Russian.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = System.Globalization.CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture && !string.IsNullOrEmpty(culture.Parent.Name)) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class Canvas
    {
        /// <summary>
        /// Does nothing here, whereas the engine's version recomputes canvas layouts.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
