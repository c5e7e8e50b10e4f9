using UnityEngine;

public class GameAdStatsManager : MonoBehaviour
{

    /// <summary>
    /// Set by the native ad path and cleared by ShowNativeController.OnDisable; while true,
    /// ShowBanner does nothing.
    /// </summary>
    public static bool isShowNative = false;


}
