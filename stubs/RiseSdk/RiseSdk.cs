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
    // Nothing raises it here: the ad service's answers come through AndroidFunc.
    public static event Action<RiseSdk.AdEventType, int, string, int> OnAdEvent
    {
        add { }
        remove { }
    }
}
