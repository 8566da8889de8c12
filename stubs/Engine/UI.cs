// Stand-in for the game engine's UI and events: Text, Image and Button keep their state (no
// drawing); a Button's onClick runs its listeners when the host clicks it.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class TextGenerator
    {
        internal Text owner;
        /// <summary>No layout is done: every character counts as visible.</summary>
        public int characterCountVisible { get { return owner.text == null ? 0 : owner.text.Length; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextGenerator cachedTextGenerator { get { return new TextGenerator { owner = this }; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static AsyncOperation pending;
        static int pendingIndex;

        public static Scene GetActiveScene() { return GetSceneByBuildIndex(Engine.currentScene); }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            bool known = buildIndex >= 0 && buildIndex < Engine.scenes.Count;
            return new Scene { buildIndex = known ? buildIndex : -1, name = known ? Engine.scenes[buildIndex].Item1 : null };
        }

        static int IndexOf(string name)
        {
            int index = Engine.scenes.FindIndex(s => s.Item1 == name);
            if (index < 0) throw new System.ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return index;
        }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }

        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = new AsyncOperation { progress = 0.9f };
            pendingIndex = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName)); }

        /// <summary>Progress rises over a few frames to 0.9; the scene activates once allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = new AsyncOperation();
            pendingIndex = sceneBuildIndex;
            return pending;
        }

        internal static void Step()
        {
            var op = pending;
            if (op == null) return;
            if (op.progress < 0.9f)
            {
                op.progress = System.Math.Min(0.9f, op.progress + 0.3f);
                return;
            }
            if (!op.allowSceneActivation) return;
            pending = null;
            Load(pendingIndex);
            op.progress = 1f;
            op.isDone = true;
        }

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones) and builds the next one.</summary>
        public static void Load(int index)
        {
            Engine.UnloadScene();
            Engine.currentScene = index;
            Engine.Build(Engine.scenes[index].Item2);
        }
    }
}
