using System.Collections.Generic;
using UnityEngine;

public class UmengAnalytics : MonoBehaviour
{
    private void Awake()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Umeng");

        GameAnalysisManager.OnEventSend += (id, str, dic) =>
        {
            // Only type 0 is forwarded to Umeng; other type values are ignored here.
            if (id != 0) return;
            if (dic != null)
            {
                Dictionary<string, string> temp = new Dictionary<string, string>();
                foreach(var element in dic)
                {
                    // Umeng takes string values only, so each value is stringified; a null value
                    // throws, and that is caught by SendEvent.
                    temp.Add(element.Key, element.Value.ToString());
                }
                Umeng.Analytics.Event(str, temp);
            }
            else
            {
                Umeng.Analytics.Event(str);
            }
        };
    }
}
