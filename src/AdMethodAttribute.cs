using System;

/// <summary>
/// 运行时AD方法标签 (twin of AdPropertyAttribute): marks a static method as an ad hook that
/// AdvertismentManager finds and calls.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class AdMethodAttribute : Attribute
{
    public enum MethodType
    {
        AdInit, RewardVideoInit, RewardVideoShow, FullscreenVideoInit, FullscreenVideoShow,
        BannerInit, BannerShow, BannerHide, NativeInit, NativeShow, NativeHide
    }

    public MethodType Type { get; }
    public string Brand { get; }
    public int Index { get; }

    public AdMethodAttribute(MethodType type, string brand, int methodIndex = 0)
    {
        Type = type;
        Brand = brand;
        Index = methodIndex;
    }
}
