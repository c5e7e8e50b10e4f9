/// <summary>
/// The ad network ids ADManager, TTAdsMgr and GoogleMobileAdsMgr read (placeholders, like ADTestId's).
/// </summary>
public class ADInfo
{
    /// <summary>
    /// Only the reference is readonly; the fields stay writable, so a value set through Instance
    /// reaches every later reader.
    /// </summary>
    public static readonly ADInfo Instance = new ADInfo();

    public string Unity_Ad_GameId = "YOUR_UNITY_ADS_GAME_ID";

    public string TT_AdId = "YOUR_TT_APP_ID";
    public string TT_AppName = "YOUR_TT_APP_NAME";
    public string TT_BannerCodeID = "YOUR_TT_BANNER_CODE_ID";
    public string TT_CubeCodeID = "YOUR_TT_CUBE_CODE_ID";
    public string TT_InterteristalCodeID = "YOUR_TT_INTERSTITIAL_CODE_ID";
    public string TT_FullScreenVideoCodeID = "YOUR_TT_FULLSCREEN_VIDEO_CODE_ID";
    public string TT_RewardVideoCodeID = "YOUR_TT_REWARD_VIDEO_CODE_ID";

    /// <summary>
    /// GoogleMobileAdsMgr reads these on each request: for every new BannerView, every new
    /// InterstitialAd and every rewarded-video LoadAd call.
    /// </summary>
    public string Google_BannerId = "YOUR_ADMOB_BANNER_ID";
    public string Google_InterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
    public string Google_RewardVideoId = "YOUR_ADMOB_REWARDED_VIDEO_ID";
}
