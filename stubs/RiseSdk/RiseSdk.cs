// Stand-in for the RiseSdk ad plugin (no ad service here): the ad event kinds and the listener event IvySdk subscribes to.
using System;

namespace RiseSdk
{
    public enum AdEventType
    {
        REWARDED,
        CLOSED,
        RewardVideoComplete = REWARDED,
        InsertVideoClose = CLOSED
    }
}

public static class RiseSdkListener
{
    public static event Action<RiseSdk.AdEventType, int, string, int> OnAdEvent;
}
