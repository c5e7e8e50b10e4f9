using System;
using GoogleMobileAds.Api;

/// <summary>
/// Google Mobile Ads for ADManager: a banner, an interstitial and the rewarded video. The Handle...
/// fields are read when an event fires, so ADManager may set them after construction.
/// </summary>
public class GoogleMobileAdsMgr
{
    public BannerView bannerView;
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;

    public EventHandler<EventArgs> HandleBannerAdLoaded, HandleInterstitialClosed,
        HandleRewardBasedVideoClosed, HandleRewardBasedVideoRewarded;
    public EventHandler<AdFailedToLoadEventArgs> HandleBannerAdFailedToLoad, HandleInterstitialFailedToLoad,
        HandleRewardBasedVideoFailedToLoad;

    public GoogleMobileAdsMgr()
    {
        // The rewarded video is a singleton: its events are hooked once.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdFailedToLoad += (s, e) => HandleRewardBasedVideoFailedToLoad?.Invoke(s, e);
        rewardBasedVideo.OnAdRewarded += (s, e) => HandleRewardBasedVideoRewarded?.Invoke(s, e);
        rewardBasedVideo.OnAdClosed += (s, e) => HandleRewardBasedVideoClosed?.Invoke(s, e);
    }

    public void RequestBanner()
    {
        bannerView = new BannerView(ADInfo.Instance.Google_BannerId, AdSize.Banner, AdPosition.Bottom);
        bannerView.OnAdLoaded += (s, e) => HandleBannerAdLoaded?.Invoke(s, e);
        bannerView.OnAdFailedToLoad += (s, e) => HandleBannerAdFailedToLoad?.Invoke(s, e);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    // A shown interstitial cannot be shown again, so each request makes a new one.
    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(ADInfo.Instance.Google_InterstitialId);
        interstitial.OnAdClosed += (s, e) => HandleInterstitialClosed?.Invoke(s, e);
        interstitial.OnAdFailedToLoad += (s, e) => HandleInterstitialFailedToLoad?.Invoke(s, e);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), ADInfo.Instance.Google_RewardVideoId);
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded()) interstitial.Show();
    }

    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded()) rewardBasedVideo.Show();
    }
}
