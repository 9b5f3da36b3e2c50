// Stand-in for the ad network's SDK (not the real one): nothing is downloaded or shown. An
// interstitial is "shown" as a printed line, and a rewarded video finishes as watched.
using System;
using UnityEngine;

public static class AdNetwork
{
    public static void ShowInterstitial()
    {
        Debug.Log("[ads] interstitial shown");
    }

    public static void ShowRewardedVideo(Action<bool> onFinished)
    {
        Debug.Log("[ads] rewarded video watched");
        onFinished(true);
    }
}
