// Stand-in for the Toutiao (Pangle) ad plug-in: ready after init; answers on a later frame by SendMessage to the "TTAdsMgr" object.
using UnityEngine;

public static class TTAD
{
    // Set by init and kept across Host.Reset, like TTAdsMgr.IsInitOk (the plug-in lives as long as the process).
    public static bool inited;
    public static bool bannerShowing; // stand-in: the banner is on screen

    static TTAD() { Host.Resetting += () => bannerShowing = false; }

    static void Answer(string method) =>
        Host.Later(() => GameObject.Find("TTAdsMgr")?.SendMessage(method, "1"));

    public static void init(string appId, string bannerId, string cubeId, string interstitialId,
        string fullScreenVideoId, string rewardVideoId, string appName)
    {
        inited = true;
        Answer("InitCallBack");
    }

    public static bool IsRewardAdLoadReady() => inited;
    public static bool IsBannerLoadReady() => inited;
    public static bool IsInterstitialLoadReady() => inited;
    public static bool IsInterstitialLoadReady2() => inited;
    public static bool IsCubeAdLoadReady() => inited;

    public static void ShowRewardAd() { if (inited) Answer("RewardCallBack"); }
    public static void ShowIntertertalAd() { if (inited) Answer("InterstitialClose"); }
    public static void ShowIntertertalAd2() { if (inited) Answer("InterstitialClose"); }
    public static void ShowFullScreenVideoAd() { }
    public static void ShowBannerAd() => bannerShowing = inited;
    public static void HideBannerAd() => bannerShowing = false;
    public static void ShowCubeAd() { }
    public static void HideCubeAd() { }
}
