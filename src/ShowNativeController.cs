/*
 * Ties a native ad to this object's active state. Enabling shows one; disabling removes its view,
 * clears isShowNative and then shows the banner, which that flag would otherwise block.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowNativeController : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.LogError("Enable ShowNative");
        AdvertismentManager.ShowNative();
    }

    private void OnDisable()
    {
        Debug.LogError("Disable HideNative");
        TopOnAdController.CleanView();
        GameAdStatsManager.isShowNative = false;
        AdvertismentManager.ShowBanner();
    }
}
