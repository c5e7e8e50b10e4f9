// Stand-in for Google Mobile Ads: banner, interstitial and rewarded video that fill on a later frame (or fail while AdRequest.FailLoads).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        // Test switch: while true every load answers with OnAdFailedToLoad. Cleared by Host.Reset.
        public static bool FailLoads;

        static AdRequest() { Host.Resetting += () => FailLoads = false; }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    // Common part of the three ad kinds (stand-in detail).
    public abstract class GoogleAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        bool loading, loaded;

        public bool IsLoaded() => loaded;

        protected void Load()
        {
            if (loading) return;
            loading = true;
            loaded = false;
            Host.Later(() =>
            {
                loading = false;
                if (AdRequest.FailLoads)
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                else
                {
                    loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        // Uses the loaded ad up; false when none is loaded.
        protected bool Use()
        {
            bool had = loaded;
            loaded = false;
            return had;
        }

        protected void Closed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public class BannerView : GoogleAd
    {
        public bool showing; // stand-in: the banner is on screen

        /// <summary>
        /// The arguments are ignored, so no ad unit, size or position is kept. The banner also
        /// stays off screen until Show is called, while the real SDK displays a banner once it has
        /// loaded.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) => Load();
        public void Show() { showing = true; Debug.Log("GoogleMobileAds: banner shown"); }
        public void Hide() { showing = false; Debug.Log("GoogleMobileAds: banner hidden"); }
    }

    public class InterstitialAd : GoogleAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (!Use()) return;
            Debug.Log("GoogleMobileAds: interstitial shown");
            Host.Later(Closed);
        }
    }

    public class RewardBasedVideoAd : GoogleAd
    {
        static RewardBasedVideoAd instance;
        static RewardBasedVideoAd() { Host.Resetting += () => instance = null; }
        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        public void Show()
        {
            if (!Use()) return;
            Debug.Log("GoogleMobileAds: rewarded video shown");
            // Nothing is played: on a later frame the reward is granted and the ad closes at once,
            // with no skip or failure path.
            Host.Later(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward());
                Closed();
            });
        }
    }
}
