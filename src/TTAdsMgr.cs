/// <summary>
/// Wraps the TTAD ad calls in a Unity component that survives scene loads. Create builds its own
/// GameObject, adds this component and runs Init, which passes the ADInfo ids to TTAD.init while
/// IsInitOk is false. The show, hide and readiness methods forward straight to TTAD. The private
/// string-taking methods set IsInitOk or raise OnAdRewarded and OnInterestitialClose.
/// </summary>
public class TTAdsMgr : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance. Only InitCallBack sets it true, so Init calls
	/// TTAD.init again on each call until then.
	/// </summary>
	public static bool IsInitOk = false;
	
	public System.Action<bool>			OnAdRewarded;
	public System.Action				OnInterestitialClose;
	
	public static TTAdsMgr Create()
	{
		UnityEngine.GameObject objOwner = new UnityEngine.GameObject("TTAdsMgr");
		TTAdsMgr mgr = objOwner.AddComponent<TTAdsMgr>();
		// Keeps the object and its event subscribers alive across scene changes.
		DontDestroyOnLoad(objOwner);
		mgr.Init();
		return mgr;
	}
	
	public void Init()
	{
		if (IsInitOk == false)
		{
			TTAD.init(ADInfo.Instance.TT_AdId, ADInfo.Instance.TT_BannerCodeID, ADInfo.Instance.TT_CubeCodeID, ADInfo.Instance.TT_InterteristalCodeID,
				ADInfo.Instance.TT_FullScreenVideoCodeID, ADInfo.Instance.TT_RewardVideoCodeID, ADInfo.Instance.TT_AppName);
		}
	}

    public void ShowRewardAd()
    {
        TTAD.ShowRewardAd();
    }

	public bool IsRewardAdLoadReady()
	{
		return TTAD.IsRewardAdLoadReady();
	}

    public void ShowBannerAd()
    {
        TTAD.ShowBannerAd();
    }

    public void HideBannerAd()
    {
        TTAD.HideBannerAd();
    }

    public void ShowIntertertalAd()
    {
        TTAD.ShowIntertertalAd();
    }

    public void ShowIntertertalAd2()
    {
        TTAD.ShowIntertertalAd2();
    }

    public void ShowFullScreenVideoAd()
    {
        TTAD.ShowFullScreenVideoAd();
    }

    public void ShowCubeAd()
    {
        TTAD.ShowCubeAd();
    }

    public void HideCubeAd()
    {
        TTAD.HideCubeAd();
    }
	
	public bool IsBannerLoadReady()
	{
		return TTAD.IsBannerLoadReady();
	}
	
	public bool IsInterstitialLoadReady()
	{
		return TTAD.IsInterstitialLoadReady();
	}

	public bool IsInterstitialLoadReady2()
	{
		return TTAD.IsInterstitialLoadReady2();
	}

	public bool IsCubeAdLoadReady()
	{
		return TTAD.IsCubeAdLoadReady();
	}
	
    private void InterstitialClose(string str)
    {
		if (OnInterestitialClose != null)
            OnInterestitialClose();
    }

    private void RewardCallBack(string flag)
    {
		// Always passes true; the flag argument is not read.
		if (OnAdRewarded != null)
           OnAdRewarded(true);
    }

    private void InitCallBack(string str)
    {
        IsInitOk = true;
    }
}
