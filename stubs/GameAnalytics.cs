// Stand-in for the GameAnalytics SDK: it writes each event as a line instead of sending it.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics initialized");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
        {
            Debug.Log("GameAnalytics " + status + " " + progression01 + " " + progression02);
        }
    }
}
