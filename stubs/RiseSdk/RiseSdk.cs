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

    // Host/tests: deliver an ad event the way the plugin would.
    public static void Raise(RiseSdk.AdEventType type, int rewardId, string tag, int adType)
    {
        Action<RiseSdk.AdEventType, int, string, int> handler = OnAdEvent;
        if (handler != null)
        {
            handler(type, rewardId, tag, adType);
        }
    }
}
