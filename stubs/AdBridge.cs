// Stand-in for the ad network: a rewarded video is loaded, and showing it reports it watched to the end.
using System;
using UnityEngine;

public static class AdBridge
{
    public static bool isRewardedVideoReady = true;
    public static bool isVideoInterstitialReady = false;

    public static void ShowRewardedVideo(string placement, Action onRewarded)
    {
        Debug.Log("ad: rewarded video " + placement + " watched");
        onRewarded();
    }
}
