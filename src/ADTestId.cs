/*
 * Holds fixed app and placement identifiers for three ad providers, and hands out one provider's
 * set at a time. GetTestAD builds a new ADClass on every call and copies into it the four
 * placement strings for the requested ADType. AppId and AppKey are separate values that GetTestAD
 * does not touch.
 */
using UnityEngine;

public class ADTestId 
{
    public static readonly string AppId = "YOUR_TOPON_APP_ID";
    public static readonly string AppKey = "YOUR_TOPON_APP_KEY";

    public static readonly string NativeId_Sigmob = "";
    public static readonly string BannerId_Sigmob = "";
    public static readonly string IntervalId_Sigmob = "";
    public static readonly string RewardVideoId_Sigmob = "";

    public static readonly string NativeId_Tencent = "YOUR_TENCENT_NATIVE_PLACEMENT_ID";
    public static readonly string BannerId_Tencent = "YOUR_TENCENT_BANNER_PLACEMENT_ID";
    public static readonly string IntervalId_Tencent = "YOUR_TENCENT_INTERSTITIAL_PLACEMENT_ID";
    public static readonly string RewardVideoId_Tencent = "YOUR_TENCENT_REWARDED_PLACEMENT_ID";


    public static readonly string NativeId_Pangle = "YOUR_PANGLE_NATIVE_PLACEMENT_ID";
    public static readonly string BannerId_Pangle = "YOUR_PANGLE_BANNER_PLACEMENT_ID";
    public static readonly string IntervalId_Pangle = "YOUR_PANGLE_INTERSTITIAL_PLACEMENT_ID";
    public static readonly string RewardVideoId_Pangle = "YOUR_PANGLE_REWARDED_PLACEMENT_ID";

    /// <summary>
    /// Mutable holder returned by GetTestAD. Each call gives a fresh instance, so reassigning its
    /// fields does not change the static identifiers above.
    /// </summary>
    public class ADClass
    {
        public string NativeId;
        public string BannerId;
        public string IntervalId;
        public string RewardVideoId;
    }

    public enum ADType
    {
        Sigmob,
        Tencent,
        Pangle
    }

    public static ADClass GetTestAD(ADType adType)
    {
        ADClass temp = new ADClass();
        // An ADType value outside the three cases, for example (ADType)5, matches no case, so the
        // returned ADClass has all four fields null.
        switch (adType)
        {
            case ADType.Sigmob:
                temp.NativeId = NativeId_Sigmob;
                temp.BannerId = BannerId_Sigmob;
                temp.IntervalId = IntervalId_Sigmob;
                temp.RewardVideoId = RewardVideoId_Sigmob;
                break;
            case ADType.Tencent:
                temp.NativeId = NativeId_Tencent;
                temp.BannerId = BannerId_Tencent;
                temp.IntervalId = IntervalId_Tencent;
                temp.RewardVideoId = RewardVideoId_Tencent;
                break;
            case ADType.Pangle:
                temp.NativeId = NativeId_Pangle;
                temp.BannerId = BannerId_Pangle;
                temp.IntervalId = IntervalId_Pangle;
                temp.RewardVideoId = RewardVideoId_Pangle;
                break;
        }
        return temp;
    }
}
