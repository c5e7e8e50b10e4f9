/*
 * Starts the analytics library on Awake and subscribes to GameAnalysisManager.OnEventSend. Only
 * type-0 events are forwarded, with parameter values turned into strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class UmengAnalytics : MonoBehaviour
{
    private void Awake()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Umeng");

        GameAnalysisManager.OnEventSend += (type, eventName, param) =>
        {
            if (type != 0) return;
            if (param != null)
            {
                Dictionary<string, string> temp = new Dictionary<string, string>();
                foreach(var element in param)
                {
                    // A null value throws here. SendEvent's try/catch catches it, and the event is
                    // not sent.
                    temp.Add(element.Key, element.Value.ToString());
                }
                Umeng.Analytics.Event(eventName, temp);
            }
            else
            {
                Umeng.Analytics.Event(eventName);
            }
        };
    }
}
