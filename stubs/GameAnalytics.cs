// Plain stand-in for the GameAnalytics SDK (GameAnalyticsSDK), a service this machine cannot
// reach: each call writes one line naming the call and its values to standard output.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void Initialize() => Console.WriteLine("GameAnalytics.Initialize");

        public static void NewDesignEvent(string eventName, float eventValue)
            => Console.WriteLine($"GameAnalytics.NewDesignEvent {eventName} = {eventValue}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression, int score)
            => Console.WriteLine($"GameAnalytics.NewProgressionEvent {status} {progression} score {score}");
    }
}
