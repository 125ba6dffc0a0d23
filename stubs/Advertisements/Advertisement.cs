// Stand-in for Unity Ads (UnityEngine.Advertisements). Not Unity Ads: after Initialize an ad is
// ready; Show logs the video and calls the callback with Finished on a later frame, unless a test
// sets another result.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Test: the result the next videos end with.</summary>
        public static ShowResult NextResult = ShowResult.Finished;
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }
        /// <summary>Every video shown, by placement ("" for the default one).</summary>
        public static int ShownCount { get; private set; }

        static Advertisement() { Engine.ResetHooks += () => { isInitialized = false; isShowing = false; NextResult = ShowResult.Finished; ShownCount = 0; }; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; Debug.Log("Unity Ads initialized"); }
        public static bool IsReady() { return isInitialized && !isShowing; }
        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady()) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
            isShowing = true;
            ShownCount++;
            Debug.Log("Unity Ads video shows" + (placementId != null ? " (" + placementId + ")" : ""));
            var result = NextResult;
            Deferred.Call(() =>
            {
                isShowing = false;
                Debug.Log("Unity Ads video ends: " + result);
                options?.resultCallback?.Invoke(result);
            });
        }
    }
}
