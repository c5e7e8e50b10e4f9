using System;
using System.Collections.Generic;

public class AnalysisEventName
{
    /// <summary>
    /// 场景打开
    /// </summary>
    public enum LevelEvent
    {
        LevelEnter,
        LevelPass,
        LevelFail,
        LevelSkip,
        LevelReEnter,
        LevelAllPass
    }
    /// <summary>
    /// 激励视频
    /// </summary>
    public enum RewardVideoEvent
    {
        RequestVideo,
        ShowVideo,
        VideoFinish,
        VideoClose,
    }

    /// <summary>
    /// Names placements for the Place parameter of reward video events.
    /// </summary>
    public enum ADPosition
    {
        Tip,
        Skip
    }
}


/// <summary>
/// 游戏事件统计管理器
/// </summary>
public static class GameAnalysisManager
{
    /// <summary>
    /// 平台名称
    /// </summary>
    public static readonly string platformName = "hykb_";

    /// <summary>
    /// 统计事件类型
    /// </summary>
    [System.Serializable]
    public struct AnalysisSenderType
    {
        /// <summary>
        /// 描述
        /// </summary>
        public int Flag;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="typeFlag"></param>
        public AnalysisSenderType(int typeFlag)
        {
            this.Flag = typeFlag;
        }

    }

    /// <summary>
    /// 统计事件事件
    /// </summary>
    public static event Action<int, string, Dictionary<string, object>> OnEventSend;


    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventName"></param>
    /// <param name="param"></param>
    public static void SendEvent(AnalysisSenderType type, string eventName, Dictionary<string, object> param)
    {
        // The typed overloads add the platform prefix; the int overloads send the name unchanged,
        // so ShowRV's event carries no prefix.
        SendEvent(type.Flag, platformName + eventName, param);
    }

    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventName"></param>
    public static void SendEvent(AnalysisSenderType type, string eventName)
    {
        SendEvent(type.Flag, platformName + eventName);
    }


    /// <summary>
        /// 发送事件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="eventName"></param>
        /// <param name="param"></param>
        public static void SendEvent(int type, string eventName, Dictionary<string, object> param)
        {
            // A failing subscriber is written to the console and swallowed so analytics never
            // break the caller. One throwing handler stops the ones after it in the invocation
            // list.
            try
            {
                // With no subscribers the event is silently dropped.
                OnEventSend?.Invoke(type, eventName, param);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// 发送事件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="eventName"></param>
        public static void SendEvent(int type, string eventName)
        {
            try
            {
                // Null param is how subscribers tell a parameterless event apart.
                OnEventSend?.Invoke(type, eventName, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
