// Stand-in for the game engine's scene management: scenes are the builders the host declares, in
// build order; loading one destroys the old scene's objects (not DontDestroyOnLoad ones) and builds
// the new one.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static AsyncOperation pending;
        static int pendingIndex;

        public static Scene GetActiveScene() { return GetSceneByBuildIndex(Engine.currentScene); }

        /// <summary>Valid (named) only for the loaded scene.</summary>
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            bool known = buildIndex >= 0 && buildIndex < Engine.scenes.Count && buildIndex == Engine.currentScene;
            return new Scene { name = known ? Engine.scenes[buildIndex].Item1 : null };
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

    public static class SceneUtility
    {
        /// <summary>The path of a scene in the build order, loaded or not; empty for an unknown index.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < Engine.scenes.Count ? "Assets/Scenes/" + Engine.scenes[buildIndex].Item1 + ".unity" : "";
        }
    }
}
