using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AnyThinkAds.Api;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Sent = (string Name, System.Collections.Generic.Dictionary<string, string> Attributes);

// Ads through ADManager and AdvertismentManager, analytics, the ads-removed condition.
// What the SDK stand-ins print is kept to count the ads shown.
public class AdsTests : IDisposable
{
    const string Inter = "GoogleMobileAds: interstitial shown", GoogleRV = "GoogleMobileAds: rewarded video shown",
        UnityRV = "UnityAds: show rewardedVideo", UnityInter = "UnityAds: show interstitial";
    /// <summary>
    /// The original writer, kept so Dispose can restore it after the test.
    /// </summary>
    readonly TextWriter was = Console.Out;
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for every test, so each test's log starts empty.
    /// </summary>
    public AdsTests() { Console.SetOut(log); }

    public void Dispose()
    {
        Console.SetOut(was);
        // Scene.New does not clear these two statics, so without this a test that sets them would
        // change the next one.
        AdvertismentManager.adRemoved = GameAdStatsManager.isShowNative = false;
    }

    /// <summary>
    /// Splitting on s gives one more piece than there are occurrences: for a log "X a X", split on
    /// "X" gives three pieces, so the result is 2. An empty log gives 0.
    /// </summary>
    int Count(string s) => log.ToString().Split(s).Length - 1;
    /// <summary>
    /// The global prefix is needed because this method is itself named Umeng and would hide the
    /// namespace.
    /// </summary>
    static List<Sent> Umeng() => global::Umeng.Analytics.Sent;
    static void Analytics() => new GameObject("UmengAnalytics").AddComponent<UmengAnalytics>();

    /// <summary>
    /// Fails the test if LocationCode is still empty after 10 s of simulated time.
    /// </summary>
    static GameManager Located()
    {
        GameManager gm = GameManager.GetInstance();
        Assert.True(Host.RunUntil(() => gm.LocationCode != string.Empty, 10));
        return gm;
    }

    static void RewardMessageShown(GameManager gm)
    {
        // Every caller sets TipsCount to 3, so one reward gives 4.
        Assert.Equal(4, gm.getTipsCount()); // 3 before
        Assert.Equal("You got 1 hint.", GameManager.messageShowObj.transform.Find("text").GetComponent<Text>().text);
    }

    [Fact] // Google: the game scene's loadOver, the repeating interstitial timer, showSDPanel, goHome.
    public void GoogleAdsFromTheGameScene()
    {
        Scene.Game(5);
        GameManager gm = GameManager.GetInstance();
        PlayerPrefs.SetInt("TipsCount", 3);
        // The ?. is needed because bannerView may not exist until the banner has loaded. Level 5
        // makes the scene's load show one interstitial.
        Assert.True(Host.RunUntil(() => Count(Inter) == 1 && gm.adm.GgAdsMgr.bannerView?.showing == true, 10));

        gm.showSDPanel();
        Assert.True(Host.RunUntil(() => GameManager.messageShowObj != null, 2));
        RewardMessageShown(gm);

        Host.Run(241); // showADTimes
        // With the game scene present, 241 s adds exactly one interstitial.
        Assert.Equal(2, Count(Inter));
        UnityEngine.Object.Destroy(gameSceneManager.instance.gameObject); // the game scene is left
        Host.Run(241);
        // Without gameSceneManager the timer adds none.
        Assert.Equal(2, Count(Inter));
        gm.goHome();
        Assert.False(gm.adm.GgAdsMgr.bannerView.showing);
    }

    [Fact] // Toutiao: the plug-in answers by SendMessage to TTAdsMgr.
    public void ToutiaoAdsInChina()
    {
        Scene.New();
        GameManager gm = Located();
        // Set after Located, so the code the lookup returned cannot replace it.
        gm.LocationCode = "CN";
        PlayerPrefs.SetInt("TipsCount", 3);
        GameManager.cur_level = 7;
        gm.loadOver();
        gm.showSDPanel();
        Assert.True(Host.RunUntil(() => Count("头条插页关闭") == 1 && GameManager.messageShowObj != null, 2));
        Assert.True(TTAD.bannerShowing);
        RewardMessageShown(gm);
        gm.goHome();
        Assert.False(TTAD.bannerShowing);
        Assert.Equal(0, Count("GoogleMobileAds:") + Count("UnityAds:"));
    }

    [Fact] // Unity Ads: Google's banner load fails; no interstitial or video is ready in 5 s.
    public void UnityAdsWhenGoogleFails()
    {
        Scene.New();
        // Set before loadOver, so every Google load in this test fails.
        AdRequest.FailLoads = true;
        GameManager gm = GameManager.GetInstance();
        PlayerPrefs.SetInt("TipsCount", 3);
        GameManager.cur_level = 5;
        gm.loadOver();
        gm.showSDPanel();
        Assert.True(Host.RunUntil(() => Advertisement.Banner.isShowing, 3));
        // Nothing is shown by Unity yet, since the 5 s wait has not ended.
        Assert.Equal(0, Count("UnityAds: show"));
        Assert.True(Host.RunUntil(() => GameManager.messageShowObj != null && Count(UnityInter) == 1, 8));
        RewardMessageShown(gm);
        Assert.Equal(0, Count("GoogleMobileAds:"));
    }

    [Fact] // Rules: a failed Google load switches to Unity for good; only a waiting request gets a Unity ad at once, and just one.
    public void GoogleLoadFailureSwitchesToUnityForGoodAndPaysOnce()
    {
        Scene.New();
        GameManager gm = Located();
        int first = 0, second = 0, third = 0;
        gm.adm.ShowRewardVideo(() => first++);
        gm.adm.ShowIntersect();
        // The first video comes from Google, since loads have not failed yet.
        Assert.True(Host.RunUntil(() => first == 1, 2));
        AdRequest.FailLoads = true; // the reloads after the reward and the interstitial's close fail
        gm.adm.ShowRewardVideo(() => second++); // waiting for Google when it fails
        Assert.True(Host.RunUntil(() => second == 1, 2));
        Assert.Equal(1, Count(UnityRV)); // started by the failure, 5 s early
        // RunUntil returning false means that over 6 s the count never reached 2.
        Assert.False(Host.RunUntil(() => Count(UnityRV) == 2, 6)); // the 5 s wait ends in no second video
        Assert.Equal((1, 1), (first, second));
        Assert.Equal(0, Count(UnityInter)); // none unasked
        gm.adm.ShowIntersect();
        // With no waiting request, a later interstitial still comes from Unity, within 1 s.
        Assert.True(Host.RunUntil(() => Count(UnityInter) == 1, 1));

        AdRequest.FailLoads = false;
        gm.adm.ShowRewardVideo(() => third++);
        Assert.True(Host.RunUntil(() => third == 1, 1));
        // Two Unity videos and one Google video: even after loads succeed again the third reward
        // came from Unity, so the switch lasts.
        Assert.Equal((2, 1), (Count(UnityRV), Count(GoogleRV)));
    }

    [Fact] // Rule: one flow of a kind at a time; a call made meanwhile is dropped with its callback.
    public void OneAdFlowAtATime()
    {
        Scene.New();
        GameManager gm = GameManager.GetInstance();
        int a = 0, b = 0;
        gm.adm.ShowRewardVideo(() => a++);
        gm.adm.ShowRewardVideo(() => b++);
        gm.adm.ShowIntersect();
        gm.adm.ShowIntersect();
        Assert.True(Host.RunUntil(() => a == 1 && Count(Inter) == 1, 10));
        Host.Run(0.2f);
        // The second video and interstitial calls were dropped: b stays 0 and each kind was shown
        // once.
        Assert.Equal((1, 0, 1, 1), (a, b, Count(Inter), Count(GoogleRV)));

        gm.adm.ShowRewardVideo(() => b++); // the first flow is over
        // Once the first flow has ended, a new call is served and its callback runs.
        Assert.True(Host.RunUntil(() => b == 1, 1));
        Assert.Equal(1, a);
    }

    [Fact] // Rule: loadOver shows an interstitial on odd levels from 5.
    public void InterstitialOnOddLevelsFromFive()
    {
        Scene.New();
        GameManager gm = Located();
        var shown = new List<int>();
        // Level 3 is below 5 and level 6 is even, so only level 5 adds an interstitial.
        foreach (int level in new[] { 3, 5, 6 })
        {
            int before = Count(Inter);
            GameManager.cur_level = level;
            gm.loadOver();
            Host.Run(0.2f);
            if (Count(Inter) > before) shown.Add(level);
        }
        Assert.Equal(new[] { 5 }, shown);
    }

    [Fact] // TopOn through the ADTest screen, the banner, ShowNativeController.
    public void TopOnFromTheAdTestScreen()
    {
        Transform ui = Scene.New();
        Analytics();
        string banner = TopOnAdController.bannerID, native = TopOnAdController.nativeID;
        Func<bool> bannerUp = () => ATBannerAd.Instance.shown.Contains(banner);

        GameObject screen = Scene.Child(ui, "ADTest").gameObject;
        // ADTest is added and its private button fields are filled while the object is inactive.
        // It is activated only afterwards, so the component starts with its buttons already in
        // place.
        screen.SetActive(false);
        ADTest test = screen.AddComponent<ADTest>();
        foreach (string f in new[] { "rvButton", "intervaluButton", "nativeButton" }) // the scene's saved fields
            typeof(ADTest).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(test, Scene.Child(screen.transform, f).gameObject.AddComponent<Button>());
        screen.SetActive(true);

        ATRewardedVideo.Instance.ready.Clear(); // no video loaded
        Host.Click(screen.transform.Find("rvButton").gameObject);
        TopOnAdController.LoadRV();
        Host.Run(0.2f);
        Assert.DoesNotContain(Umeng(), e => e.Name == "ShowVideo");
        // With no video ready, the click sends no ShowVideo event and no reward callback line is
        // printed.
        Assert.Equal(0, Count("广告回调成功"));
        Host.Click(screen.transform.Find("rvButton").gameObject);
        Host.Click(screen.transform.Find("intervaluButton").gameObject);
        Host.Run(0.2f);
        Assert.Contains(Umeng(), e => e.Name == "ShowVideo" && e.Attributes["Place"] == "Test");
        Assert.Equal(1, Count("广告回调成功"));
        Assert.Contains(Umeng(), e => e.Name == "interstitialAd_show");
        Assert.Equal(1, Count("TopOnLogInUnity:InterstitialAdShow"));

        AdvertismentManager.adRemoved = true;
        AdvertismentManager.ShowBanner();
        // adRemoved stops ShowBanner from showing the banner.
        Assert.False(bannerUp());
        AdvertismentManager.adRemoved = false;
        AdvertismentManager.ShowBanner();
        Assert.True(bannerUp());
        AdvertismentManager.HideBanner();
        Assert.False(bannerUp());

        Host.Click(screen.transform.Find("nativeButton").gameObject);
        Assert.True(ATNativeAd.Instance.shown.Contains(native) && GameAdStatsManager.isShowNative);
        AdvertismentManager.ShowBanner();
        // While the native ad is up, ShowBanner does nothing until CleanView hides the native ad.
        Assert.False(bannerUp()); // held back under the native ad
        TopOnAdController.CleanView(); // the hide method
        AdvertismentManager.HideBanner();
        AdvertismentManager.ShowBanner();
        Assert.True(bannerUp()); // no longer held back

        GameObject view = new GameObject("nativeView");
        // The object is active when the component is added, so it shows the native ad again right
        // away. Deactivating the object then hides it and clears isShowNative.
        view.AddComponent<ShowNativeController>(); // enabled: shows the native ad again
        view.SetActive(false);
        Assert.False(ATNativeAd.Instance.shown.Contains(native) || GameAdStatsManager.isShowNative);
        Assert.True(bannerUp());
    }

    [Fact] // Both SendEvent overloads reach Umeng, values as strings; level events too.
    public void AnalyticsReachUmeng()
    {
        Scene.New();
        Analytics();
        // The same sender type 0, here given as a struct, for the second pair of overloads.
        var type0 = new GameAnalysisManager.AnalysisSenderType(0);
        GameAnalysisManager.SendEvent(0, "Shop", new Dictionary<string, object> { { "Coins", 5 }, { "First", true } });
        GameAnalysisManager.SendEvent(0, "Open");
        GameAnalysisManager.SendEvent(type0, "Buy", new Dictionary<string, object> { { "Id", 7 } });
        GameAnalysisManager.SendEvent(type0, "Close");
        GameManager.GetInstance().loadLevel(3);

        // Values reach Umeng as their ToString text: 5 gives "5" and true gives "True".
        Assert.Contains(Umeng(), e => e.Name == "Shop" && e.Attributes["Coins"] == "5" && e.Attributes["First"] == "True");
        Assert.Contains(Umeng(), e => e.Name == "Open" && e.Attributes == null);
        // The AnalysisSenderType overloads prefix the event name with "hykb_".
        Assert.Contains(Umeng(), e => e.Name == "hykb_Buy" && e.Attributes["Id"] == "7");
        Assert.Contains(Umeng(), e => e.Name == "hykb_Close" && e.Attributes == null);
        // loadLevel(3) sends LevelEnter, with the level number in its Level attribute.
        Assert.Contains(Umeng(), e => e.Name == "LevelEnter" && e.Attributes["Level"] == "第3关游戏");
    }

    [Fact] // Rule: only type 0 reaches Umeng.
    public void OnlyTypeZeroReachesUmeng()
    {
        Scene.New();
        Analytics();
        GameAnalysisManager.SendEvent(1, "One");
        GameAnalysisManager.SendEvent(new GameAnalysisManager.AnalysisSenderType(2), "Two", new Dictionary<string, object> { { "k", 1 } });
        // Types 1 and 2 add nothing to Sent, through either overload.
        Assert.Empty(Umeng());
        GameAnalysisManager.SendEvent(0, "Zero");
        Assert.Contains(Umeng(), e => e.Name == "Zero");
    }

    [Fact]
    public void ConditionCompleteOnceAdsRemoved()
    {
        Scene.New();
        Condition condition = ScriptableObject.CreateInstance<Condition>();
        // A fresh Condition is incomplete until RestoreAds removes the ads.
        Assert.False(condition.IsComplete);
        GameManager.GetInstance().RestoreAds();
        Assert.True(condition.IsComplete);
    }
}
