/*
 * Discovers ad provider hooks by reflection and routes calls to them. On load, Init scans every
 * class in the loaded assemblies for static methods tagged with AdMethodAttribute and static
 * properties tagged with AdPropertyAttribute, keying each by its first attribute, and then Start
 * runs the init hooks. Show calls filter the method table by type and try the matching hooks until
 * one returns without throwing, while a readiness property counts as ready if any provider reports
 * true. Showing a banner also depends on adRemoved and GameAdStatsManager.isShowNative, and some
 * calls report events through GameAnalysisManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 运行时AD属性标签
/// 指定静态属性为广告专用
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class AdPropertyAttribute : Attribute
{
    /// <summary>
    /// 广告类型
    /// </summary>
    public enum MethodType
    {
        BannerReady,
        FullscreenVideoReady,
        RewardVideoReady,
        InterstitialReady,
        FeedReady
    }
    /// <summary>
    /// 广告类型
    /// </summary>
    public MethodType Type { get; }
    /// <summary>
    /// 广告商名称
    /// </summary>
    public string Brand { get; }
    /// <summary>
    /// 广告商中序号
    /// </summary>
    public int Index { get; }

    /// <summary>
    /// 构造器
    /// </summary>
    /// <param name="brand"></param>
    /// <param name="type"></param>
    public AdPropertyAttribute(MethodType type, string brand, int methodIndex = 0)
    {
        Type = type;
        Brand = brand;
        // Index keeps two properties with the same type and brand distinct as dictionary keys,
        // because Attribute equality compares these values; without it, ToDictionary in Init would
        // throw on the duplicate key.
        Index = methodIndex;
    }
}
/// <summary>
/// 运行时启动
/// 查找Method
/// </summary>
public static class AdvertismentManager
{
    private static Dictionary<AdMethodAttribute, MethodInfo> adMethodsDic;
    private static Dictionary<AdPropertyAttribute, PropertyInfo> adPropertiesDic;

    public static float LastRVTime { get; private set; }
    public static float LastFVTime { get; private set; }
    /// <summary>
    /// Unity calls this once when the runtime loads. Both tables must be built before Start,
    /// because every Init and Show method reads them.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void Init()
    {

        // Only static methods qualify, since Invoke is later called with a null target. Only the
        // first AdMethodAttribute on a method becomes its key, and two methods with equal keys
        // would make ToDictionary throw.
        adMethodsDic = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(n => n.GetTypes())
            .Where(n => n.IsClass)
            .SelectMany(n => n.GetMethods(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public))
            .Where(n => n.GetCustomAttributes(typeof(AdMethodAttribute), false).FirstOrDefault() != null)
            .ToDictionary(n => n.GetCustomAttributes(typeof(AdMethodAttribute), false).FirstOrDefault() as AdMethodAttribute, n => n);
        // These properties are read with GetValue(null) and cast to bool, so each must be static
        // and return bool.
        adPropertiesDic = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(n => n.GetTypes())
            .Where(n => n.IsClass)
            .SelectMany(n => n.GetProperties(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public))
            .Where(n => n.GetCustomAttributes(typeof(AdPropertyAttribute), false).FirstOrDefault() != null)
            .ToDictionary(n => n.GetCustomAttributes(typeof(AdPropertyAttribute), false).FirstOrDefault() as AdPropertyAttribute, n => n)
            ;
        Start();
    }
    private static void Start()
    {
        // SDK init runs before any ad-format init. Each step runs every matching hook even when an
        // earlier one failed.
        InitSDK();
        InitRV();
        InitFV();
        InitBanner();
        InitNative();

        // float.MinValue makes Time.realtimeSinceStartup minus LastRVTime enormous until the first
        // RV is shown.
        LastRVTime = float.MinValue;
    }


    public static string adRemovedKey = "adremovedsavekey";
    public static bool adRemoved = false;

    /// <summary>
    /// Only hides banners; adRemoved and adRemovedKey are left as they are.
    /// </summary>
    public static void RemoveAds()
    {
        HideBanner();
    }
    #region Init

    static void InitSDK()
    {
        var initFuncs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.AdInit);
        foreach (var item in initFuncs)
        {
            try
            {
                // Invoke wraps a hook's exception in TargetInvocationException. The catch logs the
                // brand and moves on, so one failing provider does not stop the rest.
                item.Value.Invoke(null, null);
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告SDK初始化失败");
            }
        }
    }
    static void InitFV()
    {
        var initFuncs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.FullscreenVideoInit);


        foreach (var item in initFuncs)
        {
            try
            {
                item.Value.Invoke(null, null);
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告FV初始化失败");
            }
        }

    }
    static void InitRV()
    {
        var initFuncs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.RewardVideoInit);
        foreach (var item in initFuncs)
        {
            try
            {
                item.Value.Invoke(null, null);
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告RV初始化失败");

            }

           
        }

    }
    static void InitBanner()
    {
        var initFuncs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.BannerInit);
        foreach (var item in initFuncs)
        {
            try
            {
                item.Value.Invoke(null, null);
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告Banner初始化失败");

            }
        }

    }

    static void InitNative()
    {
        var initFuncs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.NativeInit);
        foreach (var item in initFuncs)
        {
            try
            {
                item.Value.Invoke(null, null);
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告Native初始化失败");

            }
        }

    }
    #endregion

    #region Banner
    public static void ShowBanner()
    {
        if(adRemoved)
        {
            Debug.LogWarning("已屏蔽广告");
            return;
        }

        // A visible native ad blocks the banner; ShowNativeController clears this flag before it
        // calls ShowBanner again.
        if(GameAdStatsManager.isShowNative)
        {
            Debug.LogWarning("正在显示原生");
            return;
        }

        var funcs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.BannerShow);
        foreach (var item in funcs)
        {
            try
            {
                // Providers are tried in the dictionary's enumeration order. The first hook that
                // returns without throwing ends the call, so only one banner show is attempted
                // successfully.
                item.Value.Invoke(null, null);
                return;
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告Banner展示失败");
            }
        }
    }
    public static void HideBanner()
    {
        // Unlike ShowBanner, every matching hide hook runs, so the banners of all providers are
        // hidden.
        var funcs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.BannerHide);
        foreach (var item in funcs)
        {
            try
            {
                item.Value.Invoke(null, null);
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告Banner隐藏失败");
            }
        }
    }
    #endregion

    #region RewardVideo
    /// <summary>
    /// True when any RewardVideoReady property returns true. With no such property, Any yields
    /// false and ShowRV returns early.
    /// </summary>
    public static bool RVReady => adPropertiesDic
        .Where(n => n.Key.Type == AdPropertyAttribute.MethodType.RewardVideoReady)
        .Any(n => (bool)n.Value.GetValue(null));

    public static void ShowRV(Action onReward, string place)
    {
        if (!RVReady)
        {
            Debug.LogWarning("激励视频未准备好");
            return;
        }

        // Sent as type 0 without the platform prefix, because this uses the int overload. It is
        // logged only when an RV is ready, even if every show hook later throws.
        GameAnalysisManager.SendEvent(0, AnalysisEventName.RewardVideoEvent.ShowVideo.ToString(), new Dictionary<string, object> { { "Place", place } });


        var funcs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.RewardVideoShow);
        foreach (var item in funcs)
        {
            try
            {
                // Each RewardVideoShow hook must take exactly one Action parameter; onReward is
                // passed to it unchanged.
                item.Value.Invoke(null, new object[] { onReward });
                LastRVTime = Time.realtimeSinceStartup;
                return;
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告RV展示失败");
            }
        }

    }
    #endregion

    #region FullscreenVideo
   
    public static bool FVReady => adPropertiesDic
        .Where(n => n.Key.Type == AdPropertyAttribute.MethodType.FullscreenVideoReady)
        .Any(n => (bool)n.Value.GetValue(null));

   
    public static void ShowFV()
    {
        // Unlike ShowRV, the event is sent before the readiness check, so it is recorded even when
        // FVReady is false and nothing is shown.
        GameAnalysisManager.SendEvent(0, "interstitialAd_show");
        if (!FVReady) { Debug.LogWarning("插页未准备好"); return; }

        var funcs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.FullscreenVideoShow);
        foreach (var item in funcs)
        {
            try
            {
                item.Value.Invoke(null, null);
                // LastFVTime changes only here, after an invocation that did not throw; before
                // that it keeps its default of 0.
                LastFVTime = Time.realtimeSinceStartup;
                return;
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告FV展示失败");
            }
        }
    }
    #endregion


    #region Native

    public static void ShowNative()
    {
        // There is no adRemoved or readiness check here; the first hook that returns without
        // throwing ends the call.
        var funcs = adMethodsDic.Where(n => n.Key.Type == AdMethodAttribute.MethodType.NativeShow);
        foreach (var item in funcs)
        {
            try
            {
                item.Value.Invoke(null, null);
                return;
            }
            catch (Exception)
            {
                Debug.LogError($"{item.Key.Brand} 广告FV展示失败");
            }
        }
    }
    #endregion
}
