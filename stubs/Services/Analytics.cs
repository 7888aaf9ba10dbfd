// Service stand-ins for AppsFlyer and Unity Analytics: each event is printed.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { }
    public static void setIsDebug(bool shouldEnable) { }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        // Prints only the event name; the values are dropped and nothing is sent.
        Engine.Print("[appsflyer] " + eventName);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Print("[unity-analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
