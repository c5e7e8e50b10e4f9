// Stand-in for Unity Ads: initialises at once, every placement is ready, Show answers Finished on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public enum BannerPosition { BOTTOM_CENTER }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        static Advertisement() { Host.Resetting += () => { isInitialized = false; Banner.isShowing = false; }; }

        public static void Initialize(string gameId) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        /// <summary>
        /// The placement is not checked and nothing plays: every call, even before Initialize,
        /// reports Finished on a later frame.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("UnityAds: show " + placementId);
            Host.Later(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
        }

        public static class Banner
        {
            public static bool isShowing; // stand-in: the banner is on screen

            public static void Show(string placementId) { isShowing = true; Debug.Log("UnityAds: banner shown"); }
            public static void Hide(bool destroy = false) { isShowing = false; Debug.Log("UnityAds: banner hidden"); }
            public static void SetPosition(BannerPosition position) { }
        }
    }
}
