// Stand-in for Umeng analytics: prints each event and keeps it in Analytics.Sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        // Every event sent (attributes null for a plain event); cleared by Host.Reset.
        public static readonly List<(string Name, Dictionary<string, string> Attributes)> Sent =
            new List<(string, Dictionary<string, string>)>();

        static Analytics() { Host.Resetting += Sent.Clear; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng: start " + appKey + " " + channelId);
        }

        public static void Event(string eventId) => Event(eventId, null);

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Sent.Add((eventId, attributes));
            Debug.Log("Umeng: " + eventId + (attributes == null ? "" :
                " {" + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)) + "}"));
        }
    }
}
