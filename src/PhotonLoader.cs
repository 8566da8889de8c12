/*
 * Coordinates scene changes across a Photon room and shows a loading window until all players have
 * arrived. LoadLevelPhotonAll loads locally and sends LoadLevel by RPC to the others. Each client
 * announces by buffered NotifyState that it is loading, preloads the scene with activation held
 * back until 0.9, then activates it. In the new scene, SyncCoroutine reports this player as
 * loaded, waits until IsSyncScene holds, raises OnLoaded and hides the window once one User exists
 * per player. Per-player states live in a static dictionary that is cleared on enable and on
 * disconnect.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class PhotonLoader : PhotonSingleton <PhotonLoader>
{
    private static string LoadingSceneName = "Loading";
    public static event Action OnLoaded;
    [SerializeField]
    private GameObject Window;
    [SerializeField]
    private string nextSceneName;
    /// <summary>
    /// True from the start of AsyncLoadPhoton until the scene is allowed to activate.
    /// </summary>
    public bool IsLoading{
        get;
        private set;
    }
    public static string NextSceneName {
        get {
            return Instance.nextSceneName;
        }
        private set {
            Instance.nextSceneName = value;
        }
    }
    private struct LoadState
    {
        public string NextSceneName;
        public bool Loaded;
    }
    private static AsyncOperation currentOperation = null;
    /// <summary>
    /// Latest load state reported by each player ID; static, so it survives the scene change
    /// between the loading and loaded reports.
    /// </summary>
    private static Dictionary<int, LoadState> PlayerSceneDetection = new Dictionary<int, LoadState>();

    private void OnEnable()
    {
        PlayerSceneDetection.Clear();
    }

    protected void Start () 
    {

    }

    /// <summary>
    /// Returns false as soon as any reported player is not loaded or names a scene other than
    /// NextSceneName. Otherwise it is true only when the number of reports equals the room's player
    /// count; e.g. 3 loaded reports in a 4-player room gives false.
    /// </summary>
    public static bool IsSyncScene{
        get {
            foreach (var id in PlayerSceneDetection.Keys)
            {
                if (PlayerSceneDetection[id].Loaded)
                {
                    if (PlayerSceneDetection[id].NextSceneName == NextSceneName)
                    {
                        continue;
                    }
                }

                return false;
            }
            return PlayerSceneDetection.Count == PhotonNetwork.room.PlayerCount;
        }
    }

    private LoadState State {
        get {
            return new LoadState() {
                NextSceneName = PhotonLoader.NextSceneName
            };
        }
    }
    public static float Percent{
        get{
            // Scales Unity's 0..0.9 loading range to 0..1 and caps it at 1 past 0.9; e.g. 0.45
            // gives 0.5.
            return currentOperation != null ? (currentOperation.progress > 0.9f ? 1 : currentOperation.progress / 0.9f): 0;
        }
    }
    public static void LoadLevelPhotonAll(string nextSceneName)
    {
        PhotonLoader.Instance.LoadLevel(nextSceneName);
        if (PhotonNetwork.inRoom)
        {
            PhotonLoader.Instance.photonView.RPC("LoadLevel", PhotonTargets.Others, nextSceneName);
        }
    }

    /// <summary>
    /// Converts the build index to the scene's file name without extension, so clients receive the
    /// same string form as the name overload sends.
    /// </summary>
    public static void LoadLevelPhotonAll(int nextSceneID)
    {
        PhotonLoader.Instance.LoadLevel(System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(nextSceneID)));
        if (PhotonNetwork.inRoom)
        {
        	PhotonLoader.Instance.photonView.RPC("LoadLevel", PhotonTargets.Others, System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(nextSceneID)));
        }
    }
    public static void LoadLevelPhoton(string nextSceneName)
    {
        PhotonLoader.Instance.LoadLevel(nextSceneName);
    }

    [PunRPC]
    internal void LoadLevel (string nextSceneName)
    {
        Debug.Log("LoadLevel");
        // The window is shown before loading starts; OffWindow hides it later.
        this.Window.SetActive(true);
        PhotonLoader.NextSceneName = nextSceneName;
        // Stops every coroutine on this loader, including an earlier load, so only the new one
        // proceeds.
        Instance.StopAllCoroutines();
        Instance.StartCoroutine("AsyncLoadPhoton");
    }
    [PunRPC]
    internal void NotifyState(int playerID, string nextState, bool loaded)
    {
        LoadState state;
        state.NextSceneName = nextState;
        state.Loaded = loaded;
        // Inserts or overwrites, so each player ID keeps only its latest report.
        if (!PlayerSceneDetection.ContainsKey(playerID))
        {
            PlayerSceneDetection.Add(playerID, state);
        }
        else
        {
            PlayerSceneDetection[playerID] = state;
        }
    }
    IEnumerator AsyncLoadPhoton ()
    {
        IsLoading = true;
        yield return new WaitForEndOfFrame();

        if (PhotonNetwork.inRoom)
        {
            // AllBuffered, so this client records its own state too and players entering later
            // still receive it; offline, the method is called directly instead.
            photonView.RPC("NotifyState", PhotonTargets.AllBuffered, PhotonNetwork.player.ID, PhotonLoader.NextSceneName, false);
        }
        else
        {
            NotifyState(PhotonNetwork.player.ID, PhotonLoader.NextSceneName, false);
        }

        currentOperation = SceneManager.LoadSceneAsync(PhotonLoader.NextSceneName);
        // With activation off, Unity's progress stops at 0.9 once the scene is loaded but not yet
        // active, which the loop below waits for.
        currentOperation.allowSceneActivation = false;

        while (currentOperation.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        currentOperation.allowSceneActivation = true;
        IsLoading = false;
    }

    public static IEnumerator SyncCoroutine()
    {
        // Reports this player as loaded in NextSceneName to all clients, buffered for later
        // joiners, then polls IsSyncScene every frame.
        Instance.photonView.RPC("NotifyState", PhotonTargets.AllBuffered, PhotonNetwork.player.ID, PhotonLoader.NextSceneName, true);

        while (!IsSyncScene)
        {
            yield return new WaitForEndOfFrame();
        }
        
        if (OnLoaded != null) OnLoaded();

        Instance.StartCoroutine("OffWindowCoroutine");
    }

    IEnumerator OffWindowCoroutine ()
    {
        while (User.All.Count != PhotonNetwork.room.PlayerCount)
        {
            yield return new WaitForEndOfFrame();
        }

        OffWindow();
	}

    public static void OffWindow()
    {
        // Checks the _instance field directly, so when no loader exists nothing happens.
        if (PhotonLoader._instance != null && PhotonLoader._instance.gameObject != null)
        {
            PhotonLoader.Instance.Window.SetActive(false);
            // Only the master or an offline game destroys the networked loader object, which
            // removes it for everyone in the room.
            if (PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom)
            {
                PhotonNetwork.Destroy(PhotonLoader.Instance.gameObject);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopAllCoroutines();
    }
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
    internal void OnDisconnectedFromPhoton()
    {
        PlayerSceneDetection.Clear();
    }
}
