/*
 * Binds three serialized UI buttons in Awake to AdvertismentManager calls that show a rewarded
 * video, an interstitial and a native ad.
 */
using UnityEngine;
using UnityEngine.UI;


public class ADTest : MonoBehaviour
{
    [SerializeField] private Button rvButton;
    [SerializeField] private Button intervaluButton;
    [SerializeField] private Button nativeButton;
    private void Awake()
    {
        rvButton.onClick.AddListener(ShowRV);
        intervaluButton.onClick.AddListener(ShowIntersitial);
        nativeButton.onClick.AddListener(ShowNative);
    }

    private void ShowRV()
    {
        // The reward callback only writes an error-level log line, and "Test" is passed as the
        // second argument.
        AdvertismentManager.ShowRV(()=> { Debug.LogError("广告回调成功"); },"Test");
    
    }

    private void ShowIntersitial()
    {
        AdvertismentManager.ShowFV();
    }

    private void ShowNative()
    {

        AdvertismentManager.ShowNative();
    }

 
}
