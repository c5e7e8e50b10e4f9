/*
 * Shows banner, interstitial and rewarded video ads, choosing Google Mobile Ads or TTAdsMgr by the
 * location code from GameManager, and switching to Unity Ads when the chosen network is not ready
 * within about five seconds or Google reports a load error. Each ad kind has a Loading and Showing
 * flag pair that blocks overlapping requests. A Show method sets Loading, the path that displays
 * the ad clears it and sets Showing, and the networks' close or result callbacks clear Showing.
 * The UseUnity flags are only ever set to true, so once a kind falls back, every later request of
 * that kind goes straight to Unity. The constructor must run first, because it creates both
 * network managers, starts Unity Ads initialization and wires the Google event handlers.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using System.Threading.Tasks;

public class ADManager
{
    /// <summary>
    /// Instance() creates a GameObject named after T on the first call, keeps it across scene loads
    /// with DontDestroyOnLoad, and adds T as a component. It caches the result in a static field,
    /// and each closed type T gets its own field, so later calls for the same T return that
    /// component.
    /// </summary>
    public class GetInstance<T> where T : class, new()
    {
        private static T _instance;
        public static T Instance()
        {
            if (_instance == null)
            {
                if (_instance == null)
                {
                    GameObject managerObj = new GameObject();
                    managerObj.name = typeof(T).Name;
                    GameObject.DontDestroyOnLoad(managerObj);
                    _instance = managerObj.AddComponent(typeof(T)) as T;
                }
            }
            return _instance;
        }
    }

    private TTAdsMgr TTAdsMgr;
    public GoogleMobileAdsMgr GgAdsMgr;
    private Action onReward;

    //banner
    private bool BannerLoading = false;
    /// <summary>
    /// BannerShowing is true while a banner is on screen, and HideBanner acts only when it is set.
    /// googleBannerRdy is set by the Google banner-loaded event and polled by ShowBanner.
    /// googleBannerRequested lets RequestBanner run only on the first non-"CN" ShowBanner.
    /// </summary>
    private bool BannerShowing = false;
    private bool googleBannerRdy = false;
    private bool googleBannerRequested = false;
    private bool UseUnityBanner = false;
    //插页
    private bool UseUnityInterstitial = false;
    //激励
    private bool UseUnityRewardVideo = false;

    //正在加载插页或者激励
    private bool InterstitialLoading = false;
    private bool InterstitialShowing = false;
    private bool RewardVideoLoading = false;
    private bool RewardVideoShowing = false;

    /// <summary>
    /// The interstitial and rewarded video are requested here, so they can already be loaded by the
    /// first Show call. The banner is requested later, in ShowBanner.
    /// </summary>
    public ADManager()
    {
        MonoBehaviour.print("广告初始化");
        TTAdsMgr = TTAdsMgr.Create();
        GgAdsMgr = new GoogleMobileAdsMgr();
        Advertisement.Initialize(ADInfo.Instance.Unity_Ad_GameId);
        // These handlers drive the fallback logic. Load errors switch a kind to Unity, and the
        // close events clear the Showing flags and request the next ad.
        GgAdsMgr.HandleBannerAdLoaded = GoogleBannerRdy;
        GgAdsMgr.HandleInterstitialClosed = GoogleInterstitialClose;
        GgAdsMgr.HandleRewardBasedVideoClosed = GoogleRewardBasedVideoClose;
        GgAdsMgr.HandleRewardBasedVideoRewarded = GoogleRewardBasedVideoReward;

        GgAdsMgr.HandleBannerAdFailedToLoad = GoolgeBannerError;
        GgAdsMgr.HandleInterstitialFailedToLoad = GoogleInterstitialError;
        GgAdsMgr.HandleRewardBasedVideoFailedToLoad = GoogleRewardVideoError;
        GgAdsMgr.RequestRewardBasedVideo();
        GgAdsMgr.RequestInterstitial();
        MonoBehaviour.print("广告初始化成功");
    }



    /// <summary>
    /// Because this method is async void, callers cannot await it and get control back at its first
    /// await. Completion shows up only through the BannerLoading and BannerShowing flags.
    /// </summary>
    public async void ShowBanner()
    {
        MonoBehaviour.print("开始显示bannder广告");
        if (BannerLoading || BannerShowing)
        {
            MonoBehaviour.print("bannder广告读取中，return");
            return;
        }
        BannerLoading = true;
        MonoBehaviour.print("检测是否使用unity广告");
        if (UseUnityBanner)
        {
            MonoBehaviour.print("使用unity广告");
            await UseUnityBannerAsync();
            return;
        }
        MonoBehaviour.print("不实用unity广告，开始读取设备位置");
        // Polls every 100 ms until GameManager has a location code. Any non-empty code other than
        // "CN" takes the Google branch.
        while (GameManager.GetInstance().LocationCode == string.Empty)
        {
            MonoBehaviour.print("正在读取设备位置");
            await Task.Delay(100);//卡住等待有了位置才往下走
        }
        MonoBehaviour.print("位置读取成功：" + GameManager.GetInstance().LocationCode);
        if (GameManager.GetInstance().LocationCode != "CN")
        {
            MonoBehaviour.print("开始读取谷歌广告");
            if (!googleBannerRequested)
            {
                googleBannerRequested = true;
                GgAdsMgr.RequestBanner();
            }
            //5秒后没有成功获取，就使用Unity Ad
            int i;
            // Checks up to 10 times with 500 ms waits, about 5 s in all. If the banner is ready on
            // the third check, i is 2, the loop breaks and the banner is shown. If it is never
            // ready, i ends at 10 and the code falls back to Unity.
            for (i = 0; i < 10; i++)//最多5秒
            {
                if (googleBannerRdy == false)
                    await Task.Delay(500);
                else break;
            }
            // GoolgeBannerError may have set UseUnityBanner during the wait and already started
            // the Unity banner itself. Returning here keeps a second Unity banner from being
            // shown.
            if (UseUnityBanner) return;//等待中谷歌读取出错，出错事件已改用unity广告
            if (i >= 10)
            {
                UseUnityBanner = true;
                await UseUnityBannerAsync();
                return;
            }
            //读取完毕直接显示
            GgAdsMgr.bannerView.Show();
            BannerShowing = true;
            BannerLoading = false;
        }
        else//中国
        {
            MonoBehaviour.print("开始读取头条广告");
            int i;
            // This branch has no error event to react to, so only the readiness polling decides
            // the fallback.
            for (i = 0; i < 10; i++)
            {
                if (TTAdsMgr.IsBannerLoadReady() == false)
                {
                    MonoBehaviour.print("头条广告没有准备好，接着读取");
                    await Task.Delay(500);
                }
                else
                    break;
            }
            if (i >= 10)
            {
                MonoBehaviour.print("头条广告读取失败，使用unity广告");
                UseUnityBanner = true;
                await UseUnityBannerAsync();
                return;
            }
            TTAdsMgr.ShowBannerAd();
            MonoBehaviour.print("头条广告成功");
            BannerShowing = true;
            BannerLoading = false;
        }
    }

    /// <summary>
    /// Waits with no time limit, polling every 500 ms, first for Unity Ads initialization and then
    /// for the "banner" placement. It then shows the banner at the bottom center and moves the
    /// flags from loading to showing.
    /// </summary>
    private async Task UseUnityBannerAsync()
    {
        while (Advertisement.isInitialized == false)
        {
            MonoBehaviour.print("unity广告初始化中");
            await Task.Delay(500);//等待初始化
        }
        while (Advertisement.IsReady("banner") == false)
        {
            MonoBehaviour.print("unity banner初始化中");
            await Task.Delay(500);
        }
        MonoBehaviour.print("unity banner初始化完成，开始显示");
        Advertisement.Banner.Show("banner");
        Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
        BannerShowing = true;
        BannerLoading = false;
    }

    /// <summary>
    /// Picks the network by the same rules as ShowBanner, checking UseUnityBanner before the
    /// location code. It does nothing while a banner is still loading, and it leaves BannerLoading
    /// untouched.
    /// </summary>
    public void HideBanner()
    {
        if (BannerShowing)
        {
            MonoBehaviour.print("隐藏Banner");
            if (UseUnityBanner)
            {
                // destroy: false hides the Unity banner without destroying it.
                Advertisement.Banner.Hide(destroy: false);
            }
            else
            {
                if (GameManager.GetInstance().LocationCode != "CN")
                    GgAdsMgr.bannerView.Hide();//谷歌
                else TTAdsMgr.HideBannerAd();//头条
            }
            BannerShowing = false;
        }
    }

    /// <summary>
    /// Has the same structure as ShowBanner. Google interstitials are requested in the constructor
    /// and again on every close, so this only polls IsLoaded and never requests one itself.
    /// </summary>
    public async void ShowIntersect()
    {
        MonoBehaviour.print("开始显示插页广告");
        if (InterstitialLoading || InterstitialShowing)
        {
            MonoBehaviour.print("广告读取中，return");
            return;
        }
        InterstitialLoading = true;

        MonoBehaviour.print("检测是否使用unity广告");
        if (UseUnityInterstitial)
        {
            MonoBehaviour.print("使用unity广告");
            await UseUnityIntersectAsync();
            return;
        }

        MonoBehaviour.print("不使用unity广告，读取设备位置");
        while (GameManager.GetInstance().LocationCode == string.Empty)
        {
            MonoBehaviour.print("读取设备位置中");
            await Task.Delay(100);
        }
        MonoBehaviour.print("位置读取成功：" + GameManager.GetInstance().LocationCode);
        if (GameManager.GetInstance().LocationCode != "CN")
        {
            MonoBehaviour.print("开始读取谷歌广告");
            //等待0.5s，共0.5s*10=5s
            int i;
            for (i = 0; i < 10; i++)
            {
                if (GgAdsMgr.interstitial.IsLoaded() == false)
                {
                    await Task.Delay(500);
                }
                else break;
            }
            // If GoogleInterstitialError fired during the wait, that handler has already started
            // the Unity interstitial, so this request stops here.
            if (UseUnityInterstitial) return;//等待中谷歌读取出错，出错事件已改用unity广告
            //5秒没有就使用unityAD
            if (i >= 10)
            {
                UseUnityInterstitial = true;
                await UseUnityIntersectAsync();
                return;
            }
            GgAdsMgr.ShowInterstitial();
            InterstitialShowing = true;
            InterstitialLoading = false;
        }
        else
        {
            MonoBehaviour.print("开始读取头条广告");
            //等待0.5s，共0.5s*10=5s
            int i;
            for (i = 0; i < 10; i++)
            {
                if (TTAdsMgr.IsInterstitialLoadReady2() == false)
                {
                    MonoBehaviour.print("头条广告没有准备好，接着读取");
                    await Task.Delay(500);
                }
                else break;
            }
            //5秒没有就使用unityAD
            if (i >= 10)
            {
                MonoBehaviour.print("头条广告读取失败，使用unity广告");
                UseUnityInterstitial = true;
                await UseUnityIntersectAsync();
                return;
            }
            TTAdsMgr.ShowIntertertalAd2();
            // The close callback is assigned after the ad is shown. TTInterstitialClose then
            // clears InterstitialShowing so the next request is accepted.
            TTAdsMgr.OnInterestitialClose = TTInterstitialClose;//监听插屏关闭
            MonoBehaviour.print("头条广告成功");
            InterstitialShowing = true;
            InterstitialLoading = false;
        }
    }

    private async Task UseUnityIntersectAsync()
    {
        while (Advertisement.isInitialized == false)
        {
            await Task.Delay(500);//等待初始化
        }
        while (Advertisement.IsReady("interstitial") == false)
        {
            await Task.Delay(500);
        }
        // HandleInterstitialShowResult runs when Unity reports the show result, which is what
        // clears InterstitialShowing on this path.
        Advertisement.Show("interstitial", new ShowOptions { resultCallback = HandleInterstitialShowResult });
        InterstitialLoading = false;
        InterstitialShowing = true;
    }

    /// <summary>
    /// Ignores the result value, so finished, skipped and failed shows all reopen interstitial
    /// requests.
    /// </summary>
    private void HandleInterstitialShowResult(ShowResult result)
    {
        MonoBehaviour.print("unity插页关闭");
        InterstitialShowing = false;
    }

    /// <summary>
    /// Rewarded video follows the same flow as interstitials. In addition, the reward callback is
    /// kept in onReward until a reward handler runs.
    /// </summary>
    public async void ShowRewardVideo(Action OnReward)
    {
        MonoBehaviour.print("开始显示激励视频广告");
        if (RewardVideoLoading || RewardVideoShowing)
        {
            MonoBehaviour.print("广告读取中，return");
            return;
        }
        // Stored only after the busy check, so a call made while another video is loading or
        // showing is dropped along with its callback.
        onReward = OnReward;
        RewardVideoLoading = true;

        MonoBehaviour.print("检测是否使用unity广告");
        if (UseUnityRewardVideo)
        {
            MonoBehaviour.print("使用unity广告");
            await UseUnityRewardVideoAsync();
            return;
        }

        MonoBehaviour.print("不使用unity广告，读取设备位置");
        while (GameManager.GetInstance().LocationCode == string.Empty)
        {
            await Task.Delay(100);
            MonoBehaviour.print("读取设备位置中");
        }
        MonoBehaviour.print("位置读取成功：" + GameManager.GetInstance().LocationCode);
        if (GameManager.GetInstance().LocationCode != "CN")
        {
            MonoBehaviour.print("开始读取谷歌广告");
            //等待0.5s，共0.5s*10=5s
            int i;
            for (i = 0; i < 10; i++)
            {
                if (GgAdsMgr.rewardBasedVideo.IsLoaded() == false)
                {
                    await Task.Delay(500);
                }
                else break;
            }
            // A Google load error during the wait means GoogleRewardVideoError has already started
            // the Unity video, which will invoke the stored onReward.
            if (UseUnityRewardVideo) return;//等待中谷歌读取出错，出错事件已改用unity广告
            //5秒没有就使用unityAD
            if (i >= 10)
            {
                UseUnityRewardVideo = true;
                await UseUnityRewardVideoAsync();
                return;
            }
            GgAdsMgr.ShowRewardBasedVideo();
            RewardVideoLoading = false;
            RewardVideoShowing = true;
        }
        else
        {
            MonoBehaviour.print("开始读取头条广告");
            //等待0.5s，共0.5s*10=5s
            int i;
            for (i = 0; i < 10; i++)
            {
                if (TTAdsMgr.IsRewardAdLoadReady() == false)
                {
                    await Task.Delay(500);
                    MonoBehaviour.print("头条广告没有准备好，接着读取");
                }
                else break;
            }
            //5秒没有就使用unityAD
            if (i >= 10)
            {
                MonoBehaviour.print("头条广告读取失败，使用unity广告");
                UseUnityRewardVideo = true;
                await UseUnityRewardVideoAsync();
                return;
            }
            TTAdsMgr.ShowRewardAd();
            // TTRewardBasedVideoReward is the only TTAdsMgr callback wired for rewarded video, and
            // it also clears RewardVideoShowing.
            TTAdsMgr.OnAdRewarded = TTRewardBasedVideoReward;//监听头条奖励事件
            MonoBehaviour.print("头条广告成功");
            RewardVideoShowing = true;
            RewardVideoLoading = false;
        }
    }

    private async Task UseUnityRewardVideoAsync()
    {
        while (Advertisement.isInitialized == false)
        {
            await Task.Delay(500);//等待初始化
        }
        while (Advertisement.IsReady("rewardedVideo") == false)
        {
            await Task.Delay(500);
        }
        // Unity reports the outcome through HandleRewardVideoShowResult. That handler decides
        // whether the reward is paid and clears RewardVideoShowing.
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleRewardVideoShowResult });
        RewardVideoLoading = false;
        RewardVideoShowing = true;
    }

    private void HandleRewardVideoShowResult(ShowResult result)
    {
        // Only Finished invokes and clears onReward. On Skipped or Failed the stored callback is
        // left as it is, until the next ShowRewardVideo replaces it.
        switch (result)
        {
            case ShowResult.Finished:
                MonoBehaviour.print("unity激励视频完成");
                onReward?.Invoke();
                onReward = null;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
        MonoBehaviour.print("unity激励视频关闭");
        RewardVideoShowing = false;
    }

    //谷歌事件
    private void GoogleBannerRdy(object sender, EventArgs args)
    {
        // Nothing resets this flag, so once a Google banner has loaded, later non-"CN" ShowBanner
        // calls skip the 5 s wait.
        MonoBehaviour.print("谷歌banner读取完成");
        googleBannerRdy = true;
    }

    private void GoogleInterstitialClose(object sender, EventArgs args)
    {
        MonoBehaviour.print("谷歌插页关闭");
        // Requesting the next interstitial right after a close means the next ShowIntersect
        // usually finds one loaded.
        InterstitialShowing = false;
        GgAdsMgr.RequestInterstitial();
    }

    private void GoogleRewardBasedVideoClose(object sender, EventArgs args)
    {
        MonoBehaviour.print("谷歌激励视频关闭");
        RewardVideoShowing = false;
        GgAdsMgr.RequestRewardBasedVideo();
    }

    private void GoogleRewardBasedVideoReward(object sender, EventArgs args)
    {
        MonoBehaviour.print("谷歌激励视频完成");
        // Clearing onReward after invoking it makes sure the reward is paid once per stored
        // callback. The close handler also requests a new video.
        onReward?.Invoke();
        onReward = null;
        GgAdsMgr.RequestRewardBasedVideo();
    }

    //谷歌失败事件 使用unity广告备用
    private async void GoolgeBannerError(object sender, AdFailedToLoadEventArgs args)
	{
        //只有国外才用谷歌广告，国内就会直接走头条广告
        if (GameManager.GetInstance().LocationCode != "CN" && GameManager.GetInstance().LocationCode != string.Empty)
        {
            // Errors that arrive while the location code is empty or "CN" are ignored, so they do
            // not switch the banner to Unity.
            MonoBehaviour.print("谷歌读取banner出错，使用unity");
            // waiting must be computed before UseUnityBanner is set. Example: ShowBanner has set
            // BannerLoading and is in its 500 ms loop, so waiting is true and this handler shows
            // the Unity banner. ShowBanner then finds UseUnityBanner true and returns. If no
            // banner is loading, only the flag changes.
            bool waiting = BannerLoading && UseUnityBanner == false;//ShowBanner正在等谷歌广告
            UseUnityBanner = true;
            if (waiting) await UseUnityBannerAsync();
        }
    }

    /// <summary>
    /// Like the banner error handler, this makes Unity the interstitial network from then on, and
    /// shows a Unity interstitial right away only for a request that is waiting on Google.
    /// </summary>
    private async void GoogleInterstitialError(object sender, AdFailedToLoadEventArgs args)
    {
        //只有国外才用谷歌广告，国内就会直接走头条广告
        if (GameManager.GetInstance().LocationCode != "CN" && GameManager.GetInstance().LocationCode != string.Empty)
        {
            MonoBehaviour.print("谷歌读取插页出错，使用unity");
            // This reads the flag before setting it, for the same reason as in the banner handler.
            // Afterwards ShowIntersect's own checks send any request to the Unity path.
            bool waiting = InterstitialLoading && UseUnityInterstitial == false;//有请求正在等谷歌广告
            UseUnityInterstitial = true;
            if (waiting) await UseUnityIntersectAsync();
        }
    }

    /// <summary>
    /// Like the banner error handler, this starts a Unity rewarded video right away only for a
    /// request that is waiting on Google; its reward goes to the callback stored in onReward.
    /// </summary>
    private async void GoogleRewardVideoError(object sender, AdFailedToLoadEventArgs args)
    {
        //只有国外才用谷歌广告，国内就会直接走头条广告
        if (GameManager.GetInstance().LocationCode != "CN" && GameManager.GetInstance().LocationCode != string.Empty)
        {
            MonoBehaviour.print("谷歌读取激励视频出错，使用unity");
            // If no request is waiting, only the flag changes, and the next ShowRewardVideo goes
            // directly to UseUnityRewardVideoAsync.
            bool waiting = RewardVideoLoading && UseUnityRewardVideo == false;//有请求正在等谷歌广告
            UseUnityRewardVideo = true;
            if (waiting) await UseUnityRewardVideoAsync();
        }
    }

    //头条事件
    private void TTRewardBasedVideoReward(bool rewarded)
    {
        // Serves as both the reward event and the close event for TTAdsMgr videos. It clears
        // Showing in every case, invokes onReward only when rewarded is true, and drops the
        // callback either way.
        MonoBehaviour.print("头条激励视频完成");
        RewardVideoShowing = false;
        if (rewarded) onReward?.Invoke();
        onReward = null;
    }

    private void TTInterstitialClose()
    {
        // Clearing InterstitialShowing here is what lets ShowIntersect accept the next
        // interstitial after a TTAdsMgr ad.
        MonoBehaviour.print("头条插页关闭");
        InterstitialShowing = false;
    }
}
