// Stand-in for the Unity Ads rewarded-video service: no video is ever shown. A Show after
// Initialize reports Finished to its callback at once, a Show before it reports Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static void Show() { Show(null, null); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Advertisement " + (placementId ?? "video") + ": " + result);
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }

        /// <summary>Forgets the initialization (for tests).</summary>
        public static void Reset() { isInitialized = false; }
    }
}
