// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever shown. Show answers Failed
// before Initialize and Finished after, and every call prints one "[ads]" line.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public class MetaData
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public MetaData(string category)
        {
            this.category = category;
        }

        public string category { get; private set; }

        public void Set(string key, object value)
        {
            _values[key] = value;
        }

        internal IEnumerable<KeyValuePair<string, object>> Values
        {
            get { return _values; }
        }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            System.Console.WriteLine("[ads] Initialize " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static void SetMetaData(MetaData metaData)
        {
            string line = "[ads] SetMetaData " + metaData.category;
            foreach (KeyValuePair<string, object> pair in metaData.Values)
            {
                line += " " + pair.Key + "=" + pair.Value;
            }
            System.Console.WriteLine(line);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            System.Console.WriteLine("[ads] Show " + placementId + " -> " + result);
            if (options != null && options.resultCallback != null)
            {
                // The callback runs at once, before Show returns, whereas Unity Ads reports the
                // result only after the ad closes.
                options.resultCallback(result);
            }
        }
    }
}
