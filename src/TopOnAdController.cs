/*
 * Wraps the TopOn ad SDK in static members for rewarded video, banner, interstitial and native
 * ads, each tagged with an attribute naming its ad role under the "TopOn" key. Init starts the SDK
 * with the stored app id and key. Each Load method registers its listener once and then requests
 * an ad for its placement id. Show methods display the ad and at once request the next one. All
 * state is static, including the pending reward action and the current native view, which
 * CleanView needs in order to remove what ShowNativeSize rendered.
 */
using System.Collections.Generic;
using UnityEngine;
using AnyThinkAds.Api;

public class TopOnAdController
{
   

    /// <summary>
    /// Passed to ATSDKAPI.setChannel during Init.
    /// </summary>
    public static readonly string platformName = "";
    /// <summary>
    /// Ids are mutable so Test can swap them. Change them before Init and before any Load call,
    /// because each SDK call reads the current value.
    /// </summary>
    public static string appId = "YOUR_TOPON_APP_ID";
    public static string appKey = "YOUR_TOPON_APP_KEY";

    public static string nativeID = "YOUR_NATIVE_PLACEMENT_ID";
    public static string bannerID = "YOUR_BANNER_PLACEMENT_ID";
    public static string fullScreenId = "YOUR_INTERSTITIAL_PLACEMENT_ID";
    public static string rewardVideoId = "YOUR_REWARDED_VIDEO_PLACEMENT_ID";

    

    /// <summary>
    /// Every log goes through string.Format with this pattern, so "InitSuccess" becomes
    /// "TopOnLogInUnity:InitSuccess".
    /// </summary>
    public static readonly string logFormat = "TopOnLogInUnity:{0}";
    /// <summary>
    /// Used both for the requested banner size and for the bottom offset when the loaded banner is
    /// placed.
    /// </summary>
    private static readonly int bannerHeight = 200;
    private static RewardVideoListener rewardVideoListener;
    /// <summary>
    /// Holds the action from the latest ShowRV and is invoked by the reward listener. A second
    /// ShowRV before the reward arrives replaces the first caller's action.
    /// </summary>
    private static System.Action onRewardAction;
    /// <summary>
    /// Listeners are created and registered on the first load only, so repeated loads never
    /// register duplicates.
    /// </summary>
    private static BannerCallback bannerCallback;
    private static InterstialCallback interstitialCallback;

    //方便切换测试和正式ID
    public static void Test()
    {
        // Copies the app credentials and all four placement ids from the Pangle entry. Call this
        // before Init and before any load so the SDK receives these values.
        ADTestId.ADClass adId = ADTestId.GetTestAD(ADTestId.ADType.Pangle);
        appId = ADTestId.AppId;
        appKey = ADTestId.AppKey;
        nativeID = adId.NativeId;
        bannerID = adId.BannerId;
        fullScreenId = adId.IntervalId;
        rewardVideoId = adId.RewardVideoId;

    }
    //初始化
    [AdMethodAttribute(AdMethodAttribute.MethodType.AdInit, "TopOn")]
    public static void Init()
    {       
        ATSDKAPI.setChannel(platformName);
        // Turns on SDK debug logging on every Init.
        ATSDKAPI.setLogDebug(true);
        // Only success runs a custom action. Failure is logged as an error by
        // InitListener.initFail.
        ATSDKAPI.initSDK(appId, appKey,
        new InitListener
        {
            initSuccesssAction = () =>
            {

                Debug.Log(string.Format(logFormat, "InitSuccess"));
            }
        });
    }

    //播放激励视频
    #region RewardVideo
    [AdMethodAttribute(AdMethodAttribute.MethodType.RewardVideoShow, "TopOn")]
    public static void ShowRV(System.Action rewardAction)
    {
        Debug.Log(string.Format(logFormat, "ShowRV"));
        // Stored before showing so the reward callback can reach it.
        onRewardAction = rewardAction;
        ATRewardedVideo.Instance.showAd(rewardVideoId);
        // Requests the next video straight after showing, so one can be ready for the following
        // call. LoadRV is expected to have run earlier so that a video is loaded and the listener
        // is attached.
        LoadRV();
    }

    [AdMethodAttribute(AdMethodAttribute.MethodType.RewardVideoInit, "TopOn")]
    public static void LoadRV()
    {
        if (rewardVideoListener == null)
        {
            rewardVideoListener = new RewardVideoListener();
            ATRewardedVideo.Instance.setListener(rewardVideoListener);
        }
        // No extra load parameters are sent for rewarded video.
        Dictionary<string, string> serverInfo = new Dictionary<string, string>();
        ATRewardedVideo.Instance.loadVideoAd(rewardVideoId, serverInfo);
    }

    [AdPropertyAttribute(AdPropertyAttribute.MethodType.RewardVideoReady, "TopOn")]
    public static bool IsRVReady
    {
        get
        {
            // Reports whether the SDK holds a loaded video for the current rewardVideoId. Callers
            // can check it before ShowRV.
            return ATRewardedVideo.Instance.hasAdReady(rewardVideoId);
        }
    }
    #endregion

    /// <summary>
    /// Only onReward has an effect. Every other callback just logs the event name.
    /// </summary>
    public class RewardVideoListener : ATRewardedVideoListener
    {
        public void onReward(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "onReward"));
            // Runs whatever action ShowRV last stored. The action is not cleared after use.
            onRewardAction?.Invoke();
        }

        public void onRewardedVideoAdLoaded(string placementId)
        {
            Debug.Log(string.Format(logFormat, "adLoad"));
        }

        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "loadFail"));
        }

        public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "playClick"));
        }

        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "playClose"));
        }

        public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "playEnd"));
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "playFail"));
        }

        public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "playStart"));
        }

    }

    //显示刷新横幅广告
    #region BannerAd
    [AdMethodAttribute(AdMethodAttribute.MethodType.BannerInit, "TopOn")]
    public static void LoadBannerAd()
    {
        // Same register-once pattern as LoadRV.
        if (bannerCallback == null)
        {
            bannerCallback = new BannerCallback();
            ATBannerAd.Instance.setListener(bannerCallback);
        }


        Debug.Log(string.Format(logFormat, "loadBannerAd"));
        Dictionary<string, object> serverInfo = new Dictionary<string, object>();
        // Requests a banner as wide as the screen and bannerHeight tall.
        ATSize size = new ATSize(Screen.width, bannerHeight, true);
        serverInfo.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSizeStruct, size);
        // Loading alone puts the banner on screen, because BannerCallback.onAdLoad shows it once
        // the load succeeds.
        ATBannerAd.Instance.loadBannerAd(bannerID, serverInfo);
    }

    [AdMethodAttribute(AdMethodAttribute.MethodType.BannerShow, "TopOn")]
    public static void ShowBanner()
    {
        Debug.Log(string.Format(logFormat, "showBannerAd"));
        // Shows without a rect, unlike onAdLoad, which positions the banner at the bottom.
        ATBannerAd.Instance.showBannerAd(bannerID);

    }

    [AdMethodAttribute(AdMethodAttribute.MethodType.BannerHide, "TopOn")]
    public static void HideBanner()
    {
        Debug.Log(string.Format(logFormat, "hideBannerAd"));
        // ShowNative calls this while the native ad is up, and CleanView shows the banner again.
        ATBannerAd.Instance.hideBannerAd(bannerID);
    }

    /// <summary>
    /// Only onAdLoad acts. The other callbacks, including auto-refresh and load failures, only log,
    /// so a failed load is not retried here.
    /// </summary>
    public class BannerCallback : ATBannerAdListener
    {

        public void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "onAdAutoRefresh"));
        }

        public void onAdAutoRefreshFail(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "onAdAutoRefreshFail"));
        }

        public void onAdClick(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "onAdClick"));
        }

        public void onAdClose(string placementId)
        {
            Debug.Log(string.Format(logFormat, "onAdClose"));
        }

        public void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "onAdCloseButtonTapped"));
        }

        public void onAdImpress(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "onAdImpress"));
        }

        public void onAdLoad(string placementId)
        {
            Debug.Log(string.Format(logFormat, "onAdLoad"));
            // Anchors the banner to the bottom edge: on a 1080x1920 screen the rect is x 0, y
            // 1720, 1080 wide and 200 high.
            ATRect rect = new ATRect(0, Screen.height - bannerHeight, Screen.width, bannerHeight, true);
            ATBannerAd.Instance.showBannerAd(bannerID, rect);
        }

        public void onAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "onAdLoadFail"));
        }
    }
    #endregion


    #region Intersitial
    /// <summary>
    /// Mirrors LoadRV: it registers the listener once, then requests an interstitial for
    /// fullScreenId.
    /// </summary>
    [AdMethodAttribute(AdMethodAttribute.MethodType.FullscreenVideoInit, "TopOn")]
    public static void LoadInterstitialAd()
    {
        if (interstitialCallback == null)
        {
            interstitialCallback = new InterstialCallback();
            ATInterstitialAd.Instance.setListener(interstitialCallback);
        }
        Dictionary<string, string> serverInfo = new Dictionary<string, string>();
        // Sends the UseRewardedVideoAsInterstitial extra as "0" with every load request.
        serverInfo.Add("UseRewardedVideoAsInterstitial", "0");
        Debug.Log(string.Format(logFormat, "loadIntersitialAd"));
        ATInterstitialAd.Instance.loadInterstitialAd(fullScreenId, serverInfo);

    }

    [AdPropertyAttribute(AdPropertyAttribute.MethodType.FullscreenVideoReady, "TopOn")]
    public static bool IsIntestialReady
    {
        get
        {
            // True only when the SDK holds a loaded interstitial for the current fullScreenId.
            return ATInterstitialAd.Instance.hasInterstitialAdReady(fullScreenId);
        }
    }

    [AdMethodAttribute(AdMethodAttribute.MethodType.FullscreenVideoShow, "TopOn")]
    public static void ShowInterstitialAd()
    {
        Debug.Log(string.Format(logFormat, "showIntersitialAd"));
        ATInterstitialAd.Instance.showInterstitialAd(fullScreenId);
        // Preloads the next interstitial straight after showing.
        LoadInterstitialAd();

    }

    /// <summary>
    /// Every callback only logs, and no result is passed back to callers.
    /// </summary>
    public class InterstialCallback : ATInterstitialAdListener
    {

        public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdClick"));
        }

        public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdClose"));
        }

        public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdEndPlayingVideo"));
        }

        public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdFailedToPlayVideo"));
        }

        public void onInterstitialAdFailedToShow(string placementId)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdFailedToShow"));
        }

        public void onInterstitialAdLoad(string placementId)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdLoad"));

        }

        public void onInterstitialAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdLoadFail"));
        }

        public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdShow"));
        }

        public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "InterstitialAdStartPlayingVideo"));
        }
    }
    #endregion

    #region Native

    /// <summary>
    /// Registered once by LoadNative, like the other listeners.
    /// </summary>
    private static NativeAdCallback nativeAdCallback;

    [AdMethodAttribute(AdMethodAttribute.MethodType.NativeInit, "TopOn")]
    public static void LoadNative()
    {
        if (nativeAdCallback == null)
        {
            nativeAdCallback = new NativeAdCallback();
            ATNativeAd.Instance.setListener(nativeAdCallback);
        }

       

        Dictionary<string, object> serverInfo = new Dictionary<string, object>();
        Debug.Log(string.Format(logFormat, "loadNativeAD"));
        // Requests a native ad sized to the full screen, while ShowNativeSize renders it into the
        // bottom third.
        ATSize size = new ATSize(Screen.width, Screen.height);
        serverInfo.Add(ATNativeAdLoadingExtra.kATNativeAdLoadingExtraNativeAdSizeStruct, size);
        ATNativeAd.Instance.loadNativeAd(nativeID, serverInfo);
    }

    [AdMethodAttribute(AdMethodAttribute.MethodType.NativeShow, "TopOn")]
    public static void ShowNative()
    {
        // When nothing is loaded, the call only logs and requests an ad. The caller gets no signal
        // and must call ShowNative again later.
        if (IsNativeReady)
        {
            ShowNativeSize();
            // Set here and cleared again by CleanView.
            GameAdStatsManager.isShowNative = true;
            HideBanner();
            // Preloads the next native ad after the current one has been rendered.
            LoadNative();
        }
        else
        {
            Debug.Log(string.Format(logFormat, "NativeNotReady"));
            LoadNative();
        }
    }

    /// <summary>
    /// Builds a fixed layout, renders the loaded native ad into it, and keeps the view in
    /// nativeAdView for CleanView.
    /// </summary>
    public static void ShowNativeSize()
    {
        ATNativeConfig nativeConfig = new ATNativeConfig();

        string bgColor = "#ffffff";
        string titleColor = "#000000";
        int familyW = Screen.width;
        // The parent box covers the bottom third of the screen. On a 1920-high screen h is 640 and
        // y is 1280. With integer division a 1000-high screen gives y 666 and h 333, so the box
        // ends one unit above the bottom edge.
        int familyH = Screen.height / 3;
        int familyX = 0;
        int familyY = Screen.height * 2 / 3;

        nativeConfig.parentProperty = new ATNativeItemProperty(familyX, familyY, familyW, familyH, bgColor,
                titleColor, 17, true);

        // The child items below use fixed numbers that do not scale with the screen, unlike the
        // parent box.
        int adSuportY = 0;
        int adSuportX = 0;
        int adSuportH = 60;
        int adSuportW = 90;

        nativeConfig.adLogoProperty = new ATNativeItemProperty(adSuportY, adSuportX, adSuportW, adSuportH, bgColor,
                titleColor, 17, true);

        int appIconX = 0;
        int appIconY = 100;
        int appIconW = 180;
        int appIconH = 150;

        nativeConfig.appIconProperty = new ATNativeItemProperty(appIconX, appIconY, appIconW, appIconH, bgColor,
        titleColor, 17, true);


        // The call-to-action row starts at y 450, where the title box (300 + 150) ends.
        int ctaButtonX = 0;
        int ctaButtonY = 450;
        int ctaButtonH = 150;
        int ctaButtonW = 900;
        string ctaButtonBgColor = "#ff21bcab";
        string ctaButtonTitleColor = "#ffffff";
        int ctaButtonTextSize = 17;

        nativeConfig.ctaButtonProperty = new ATNativeItemProperty(ctaButtonX, ctaButtonY, ctaButtonW, ctaButtonH,
            ctaButtonBgColor, ctaButtonTitleColor, ctaButtonTextSize, true);


        // The description sits at x 180, beside the 180-wide icon and title column.
        int descX = 180;
        int descY = 300;
        int descH = 140;
        int descW = 700;
        int descTextSize = 10;
        string descColor = "#777777";

        nativeConfig.descProperty = new ATNativeItemProperty(descX, descY, descW, descH, bgColor,
                descColor, descTextSize, true);

        int mainImageX = 180;
        int mainImageY = 20;
        int mainImageW = 700;
        int mainImageH = 290;

        nativeConfig.mainImageProperty = new ATNativeItemProperty(mainImageX, mainImageY, mainImageW, mainImageH, bgColor,
                titleColor, 17, true);

        int titleX = 0;
        int titleY = 300;
        int titleW = 180;
        int titleH = 150;
        int titleTextSize = 12;

        nativeConfig.titleProperty = new ATNativeItemProperty(titleX, titleY, titleW, titleH, bgColor,
                titleColor, titleTextSize, true);

        // The dislike button is 75 square at x 825, so its right edge is at 900, matching the
        // call-to-action width.
        int dislikeButtonX = 825;
        int dislikeButtonY = 0;
        int dislikeButtonW = 75;
        int dislikeButtonH = 75;
        string dislikeButtonColor = "#00000000";


        nativeConfig.dislikeButtonProperty = new ATNativeItemProperty(dislikeButtonX, dislikeButtonY,
       dislikeButtonW, dislikeButtonH, dislikeButtonColor, titleColor, titleTextSize, true);




        Debug.Log(string.Format(logFormat, "showNativeAD"));
        // Kept in a static field because CleanView must pass this same view to cleanAdView.
        nativeAdView = new ATNativeAdView(nativeConfig);
        ATNativeAd.Instance.renderAdToScene(nativeID, nativeAdView);

    }

    private static ATNativeAdView nativeAdView;

    public static bool IsNativeReady
    {
        get
        {
            // Checks the SDK for a loaded ad on nativeID, and ShowNative branches on the result.
            return ATNativeAd.Instance.hasAdReady(nativeID);
            
        }
    }

    [AdMethodAttribute(AdMethodAttribute.MethodType.NativeHide, "TopOn")]
    public static void CleanView()
    {
        Debug.Log(string.Format(logFormat, "cleanNativeView"));
        // Removes the view stored by the last ShowNativeSize call.
        ATNativeAd.Instance.cleanAdView(nativeID, nativeAdView);
        GameAdStatsManager.isShowNative = false;
        // Restores the banner that ShowNative hid.
        ShowBanner();
    }


    /// <summary>
    /// These callbacks only log. Load results do not reach ShowNative, which polls IsNativeReady
    /// instead.
    /// </summary>
    public class NativeAdCallback : ATNativeAdListener
    {
        public void onAdClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "AdClicked"));
        }

        public void onAdCloseButtonClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "AdCloseButtonClicked"));
        }

        public void onAdImpressed(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(string.Format(logFormat, "AdImpressed"));
        }

        public void onAdLoaded(string placementId)
        {
            Debug.Log(string.Format(logFormat, "AdLoaded"));
        }

        public void onAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log(string.Format(logFormat, "AdLoadFail"));
        }

        public void onAdVideoEnd(string placementId)
        {
            Debug.Log(string.Format(logFormat, "AdVideoEnd"));
        }

        /// <summary>
        /// Only the event name is logged, not the progress value.
        /// </summary>
        public void onAdVideoProgress(string placementId, int progress)
        {
            Debug.Log(string.Format(logFormat, "AdVideoProgress"));
        }

        public void onAdVideoStart(string placementId)
        {
            Debug.Log(string.Format(logFormat, "AdVideoStart"));
        }
    }
    #endregion

    #region Callback

    /// <summary>
    /// Passed to ATSDKAPI.initSDK by Init.
    /// </summary>
    public class InitListener : ATSDKInitListener
    {
        public System.Action initSuccesssAction;

        /// <summary>
        /// The failure message is logged as an error through logFormat, and no retry follows.
        /// </summary>
        public void initFail(string message)
        {
            Debug.LogError(string.Format(logFormat, message));
        }

        public void initSuccess()
        {

            // Uses a null-conditional call, so a listener without an action simply ignores
            // success.
            initSuccesssAction?.Invoke();
        }
    }

    #endregion
}
