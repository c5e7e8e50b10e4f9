// Stand-in for the TopOn (AnyThink) ad SDK: init, loads (ready at once, loaded callback on a later frame), shows that call the listeners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        void initSuccess();
        void initFail(string message);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string placementId);
        void onAdLoadFail(string placementId, string code, string message);
        void onAdImpress(string placementId, ATCallbackInfo callbackInfo);
        void onAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo);
        void onAdAutoRefreshFail(string placementId, string code, string message);
        void onAdClose(string placementId);
        void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATNativeAdListener
    {
        void onAdLoaded(string placementId);
        void onAdLoadFail(string placementId, string code, string message);
        void onAdImpressed(string placementId, ATCallbackInfo callbackInfo);
        void onAdClicked(string placementId, ATCallbackInfo callbackInfo);
        void onAdVideoStart(string placementId);
        void onAdVideoEnd(string placementId);
        void onAdVideoProgress(string placementId, int progress);
        void onAdCloseButtonClicked(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATCallbackInfo { }

    // Layout values: the stand-in draws nothing, so they are not kept.
    public class ATSize { public ATSize(int width, int height, bool usesPixel = false) { } }

    public class ATRect { public ATRect(int x, int y, int width, int height, bool usesPixel = false) { } }

    public class ATNativeItemProperty
    {
        public ATNativeItemProperty(int x, int y, int width, int height, string backgroundColor, string textColor,
            int textSize, bool usesPixel = false) { }
    }

    public class ATNativeConfig
    {
        public ATNativeItemProperty parentProperty, appIconProperty, mainImageProperty, titleProperty,
            descProperty, adLogoProperty, ctaButtonProperty, dislikeButtonProperty;
    }

    public class ATNativeAdView { public ATNativeAdView(ATNativeConfig config) { } }

    public static class ATBannerAdLoadingExtra
    {
        public const string kATBannerAdLoadingExtraBannerAdSizeStruct = "banner_ad_size_struct";
    }

    public static class ATNativeAdLoadingExtra
    {
        public const string kATNativeAdLoadingExtraNativeAdSizeStruct = "native_ad_size_struct";
    }

    public static class ATSDKAPI
    {
        /// <summary>
        /// Neither setting has any effect here.
        /// </summary>
        public static void setChannel(string channel) { }
        public static void setLogDebug(bool debug) { }

        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            // The appId and appKey are not checked and initFail is never called: the listener
            // always hears initSuccess on a later frame.
            Host.Later(() => listener?.initSuccess());
        }
    }

    // Common part of the four ad kinds (stand-in detail). Loaded placements and listeners stay across
    // Host.Reset (the game registers its listeners and loads once per process); what is on screen does not.
    public abstract class ATAd<T> where T : ATAd<T>, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();

        public readonly HashSet<string> ready = new HashSet<string>(), shown = new HashSet<string>();
        protected static readonly ATCallbackInfo info = new ATCallbackInfo();

        protected ATAd() { Host.Resetting += shown.Clear; }

        public bool hasAdReady(string placementId) => ready.Contains(placementId);

        protected void Load(string placementId, Action loaded)
        {
            // The placement counts as ready as soon as the load is asked for, before the loaded
            // callback runs, unlike the SDK, where readiness follows a finished network load. No
            // load-fail callback is ever sent, and every loader ignores the extra settings.
            ready.Add(placementId);
            Host.Later(loaded);
        }
    }

    public class ATRewardedVideo : ATAd<ATRewardedVideo>
    {
        ATRewardedVideoListener listener;

        public void setListener(ATRewardedVideoListener listener) => this.listener = listener;

        public void loadVideoAd(string placementId, Dictionary<string, string> extra) =>
            Load(placementId, () => listener?.onRewardedVideoAdLoaded(placementId));

        public void showAd(string placementId)
        {
            if (!ready.Remove(placementId)) return; // not ready: nothing shows
            // The whole playback happens on one later frame, in this order: start, end, reward,
            // then close with isReward true. No play or show failure callback is ever sent.
            Host.Later(() =>
            {
                listener?.onRewardedVideoAdPlayStart(placementId, info);
                listener?.onRewardedVideoAdPlayEnd(placementId, info);
                listener?.onReward(placementId, info);
                listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
            });
        }
    }

    public class ATInterstitialAd : ATAd<ATInterstitialAd>
    {
        ATInterstitialAdListener listener;

        public void setListener(ATInterstitialAdListener listener) => this.listener = listener;

        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra) =>
            Load(placementId, () => listener?.onInterstitialAdLoad(placementId));

        public bool hasInterstitialAdReady(string placementId) => hasAdReady(placementId);

        public void showInterstitialAd(string placementId)
        {
            if (!ready.Remove(placementId)) return; // not ready: nothing shows
            Host.Later(() =>
            {
                listener?.onInterstitialAdShow(placementId, info);
                listener?.onInterstitialAdClose(placementId, info);
            });
        }
    }

    public class ATBannerAd : ATAd<ATBannerAd>
    {
        ATBannerAdListener listener;

        public void setListener(ATBannerAdListener listener) => this.listener = listener;

        public void loadBannerAd(string placementId, Dictionary<string, object> extra) =>
            Load(placementId, () => listener?.onAdLoad(placementId));

        public void showBannerAd(string placementId, ATRect rect = null)
        {
            // The rect is ignored and the placement stays ready, so the banner can be shown again
            // after hideBannerAd without a new load.
            if (ready.Contains(placementId) && shown.Add(placementId))
                Host.Later(() => listener?.onAdImpress(placementId, info));
        }

        public void hideBannerAd(string placementId) => shown.Remove(placementId);
    }

    public class ATNativeAd : ATAd<ATNativeAd>
    {
        ATNativeAdListener listener;

        public void setListener(ATNativeAdListener listener) => this.listener = listener;

        public void loadNativeAd(string placementId, Dictionary<string, object> extra) =>
            Load(placementId, () => listener?.onAdLoaded(placementId));

        public void renderAdToScene(string placementId, ATNativeAdView view)
        {
            // The view's layout is not drawn. Rendering uses the loaded ad up, so a second render
            // needs a new load.
            if (ready.Remove(placementId) && shown.Add(placementId))
                Host.Later(() => listener?.onAdImpressed(placementId, info));
        }

        public void cleanAdView(string placementId, ATNativeAdView view) => shown.Remove(placementId);
    }
}
