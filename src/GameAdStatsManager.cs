using UnityEngine;

public class GameAdStatsManager : MonoBehaviour
{

    /// <summary>
    /// Set by the native ad path and cleared when its view is removed (CleanView); while true,
    /// ShowBanner does nothing.
    /// </summary>
    public static bool isShowNative = false;


}
