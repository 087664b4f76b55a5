// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; each event prints one
// "[analytics]" line with its name and values.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        /// <summary>
        /// Returns nothing, where Unity's AnalyticsEvent methods return an AnalyticsResult.
        /// </summary>
        public static void GameStart(IDictionary<string, object> eventData = null)
        {
            Analytics.Print("GameStart", null, eventData);
        }

        public static void LevelFail(string levelName, IDictionary<string, object> eventData = null)
        {
            Analytics.Print("LevelFail", "level_name=" + levelName, eventData);
        }
    }

    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Print(customEventName, null, eventData);
        }

        internal static void Print(string eventName, string firstValue, IDictionary<string, object> eventData)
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
        }
    }
}
