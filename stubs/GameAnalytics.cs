// Stand-in for the analytics SDK (namespace GameAnalyticsSDK): events are written to the log instead of being sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics: progression event " + progressionStatus + " \"" + progression01 + "\"");
        }
    }
}
