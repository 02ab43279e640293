// Stand-in for Unity Analytics (UnityEngine.Analytics): the service can't be had, so while enabled each custom event is
// appended as one line ("name {json parameters}") to analytics.log in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
        NotInitialized = 1,
        AnalyticsDisabled = 2,
        TooManyItems = 3,
        SizeLimitReached = 4,
        TooManyRequests = 5,
        InvalidData = 6,
        UnsupportedPlatform = 7
    }

    public static class Analytics
    {
        public static bool enabled = true;
        public static bool deviceStatsEnabled = true;

        internal static void Reset()
        {
            enabled = true;
            deviceStatsEnabled = true;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            return enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
        }

        // Like the service, more than 10 parameters are refused.
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled)
            {
                return AnalyticsResult.AnalyticsDisabled;
            }
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            if (eventData != null && eventData.Count > 10)
            {
                return AnalyticsResult.TooManyItems;
            }
            string line = customEventName + " " + JsonSerializer.Serialize(eventData ?? new Dictionary<string, object>());
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), line + "\n");
            }
            catch (IOException)
            {
                return AnalyticsResult.NotInitialized;
            }
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult FlushEvents()
        {
            return enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
        }
    }
}
