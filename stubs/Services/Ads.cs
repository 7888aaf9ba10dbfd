// Ad service stand-in, IronSource-shaped: videos and interstitials are "shown" at once; the static flags
// IronSource.VideoAvailable / VideoSkipped (the host's --video, or a test) make a video unavailable or skipped.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent = new IronSource();
    public static bool VideoAvailable = true; // --video none, or a test
    public static bool VideoSkipped = false;  // --video skip, or a test
    static bool interstitialReady = false;

    public void init(string appKey) { }

    public bool isRewardedVideoAvailable() { return VideoAvailable; }

    // Opened, Rewarded (unless skipped), Closed; ShowFailed when no video is available.
    public void showRewardedVideo()
    {
        // Every event fires before this call returns, where the SDK reports them later, after the
        // ad.
        if (!VideoAvailable)
        {
            Engine.Print("[ads] rewarded video unavailable");
            IronSourceEvents.RewardedVideoShowFailed(new IronSourceError(509, "Show Fail - No ads to show"));
            return;
        }
        Engine.Print("[ads] rewarded video shown");
        IronSourceEvents.RewardedVideoOpened();
        if (!VideoSkipped) IronSourceEvents.RewardedVideoRewarded(new IronSourcePlacement());
        IronSourceEvents.RewardedVideoClosed();
    }

    /// <summary>
    /// Ready at once, with no ready or load-failed event, unlike the SDK's network load.
    /// </summary>
    public void loadInterstitial()
    {
        interstitialReady = true;
    }

    public bool isInterstitialReady() { return interstitialReady; }

    public void showInterstitial()
    {
        if (!interstitialReady)
        {
            IronSourceEvents.InterstitialShowFailed(new IronSourceError(509, "Show Fail - No ads to show"));
            return;
        }
        interstitialReady = false; // before the events, so a Closed handler may load the next one
        Engine.Print("[ads] interstitial shown");
        IronSourceEvents.InterstitialShowSucceeded();
        IronSourceEvents.InterstitialClosed();
    }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;

    internal static void RewardedVideoOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void RewardedVideoClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    internal static void RewardedVideoRewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void RewardedVideoShowFailed(IronSourceError error) { onRewardedVideoAdShowFailedEvent?.Invoke(error); }
    internal static void InterstitialShowSucceeded() { onInterstitialAdShowSucceededEvent?.Invoke(); }
    internal static void InterstitialClosed() { onInterstitialAdClosedEvent?.Invoke(); }
    internal static void InterstitialShowFailed(IronSourceError error) { onInterstitialAdShowFailedEvent?.Invoke(error); }
}

public class IronSourcePlacement { }

public class IronSourceError
{
    readonly string description;

    /// <summary>
    /// The code is dropped; only the description is kept.
    /// </summary>
    public IronSourceError(int code, string description) { this.description = description; }

    public string getDescription() { return description; }
}
