/*
 * Reports a theme unlock to Unity Analytics as the custom event ThemeUnlock, with the id under
 * theme.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsDirector : MonoBehaviour {

    public void ReportThemeUnlock(string themeId)
    {
        Analytics.CustomEvent("ThemeUnlock", new Dictionary<string, object>
        {
            { "theme", themeId }
        });
    }
}
