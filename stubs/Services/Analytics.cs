// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; each event prints one
// "[analytics]" line with its name and values.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult GameStart(IDictionary<string, object> eventData = null)
        {
            return Analytics.Print("GameStart", null, eventData);
        }

        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null)
        {
            return Analytics.Print("LevelFail", "level_name=" + levelName, eventData);
        }
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            return Print(customEventName, null, eventData);
        }

        internal static AnalyticsResult Print(string eventName, string firstValue, IDictionary<string, object> eventData)
        {
            string line = "[analytics] " + eventName;
            if (firstValue != null)
            {
                line += " " + firstValue;
            }
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    line += " " + pair.Key + "=" + System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                }
            }
            System.Console.WriteLine(line);
            return AnalyticsResult.Ok;
        }
    }
}
