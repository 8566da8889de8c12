/*
 * Loads a scene by build index asynchronously through a singleton and exposes the load's progress.
 * LoadLevel stores the index, stops any coroutine already running on the loader and starts a new
 * one, which waits a frame before calling LoadSceneAsync. Start triggers this itself when
 * LoadOnAwake is set.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class Loader : Singleton<Loader>
{
    public bool LoadOnAwake;
    private static string LoadingSceneName = "Loading";
    [SerializeField]
    private int nextSceneID;

    private struct LoadState
    {
        public int NextSceneID;
        public bool Loaded;
    }
    public static int NextSceneID {
        get {
            return Instance.nextSceneID;
        }
        private set {
            Instance.nextSceneID = value;
        }
    }
    public static float Percent{
        get{
            // Unity reports progress up to 0.9 before activation, so dividing by 0.9 maps that
            // range to 0..1; e.g. 0.45 gives 0.5. With no load started it returns 0.
            return currentOperation != null ? currentOperation.progress / .9f : 0 ;
        }
    }
    protected override bool DontDestroy {
        get {
            return false;
        }
    }
    private LoadState State {
        get {
            return new LoadState() {
                NextSceneID = Loader.NextSceneID
            };
        }
    }
    
    protected void Start () 
    {
        if (LoadOnAwake)
        {
            LoadLevel(nextSceneID);
        }
    }

    private static AsyncOperation currentOperation;
    public static void LoadLevel (int nextSceneID)
    {
        Loader.NextSceneID = nextSceneID;
        Instance.StopAllCoroutines();
        Instance.StartCoroutine("AsyncLoad");
    }

    IEnumerator AsyncLoad ()
    {
        // Waits one frame, so LoadLevel returns before the load begins.
        yield return null;

        currentOperation = SceneManager.LoadSceneAsync(Loader.NextSceneID);
        currentOperation.allowSceneActivation = true;

        yield return currentOperation; 
    }
}
