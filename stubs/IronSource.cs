// Stand-in for the IronSource ads SDK: an interstitial is ready once loaded and a rewarded video is
// always there; showing one "plays" it at once and raises its events (rewarded, then closed).
using System;
using UnityEngine;

public class IronSourcePlacement { }

public static class IronSourceEvents
{
    public static event Action onInterstitialAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static void interstitialClosed() { onInterstitialAdClosedEvent?.Invoke(); }

    internal static void rewardedVideoWatched()
    {
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();
    private bool interstitialLoaded;

    public void loadInterstitial() { interstitialLoaded = true; }

    public bool isInterstitialReady() { return interstitialLoaded; }

    public void showInterstitial()
    {
        interstitialLoaded = false;
        Debug.Log("ad: interstitial shown");
        IronSourceEvents.interstitialClosed();
    }

    public bool isRewardedVideoAvailable() { return true; }

    public void showRewardedVideo(string placementName)
    {
        Debug.Log("ad: rewarded video " + placementName + " watched");
        IronSourceEvents.rewardedVideoWatched();
    }

    public void destroyBanner() { Debug.Log("ad: banner removed"); }
}
