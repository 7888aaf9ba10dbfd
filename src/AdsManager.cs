using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Interstitials between games and rewarded videos on request, over the IronSource ad network.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    public string appKey = "example_app_key";

    bool isInit;
    // Time.time before which no interstitial is shown.
    float nextAdsTime;
    // Games ended since the last interstitial.
    int gameCount;

    // The rewarded video being shown.
    VIDEOREWARD rewardType;
    UnityAction onRewardDone;
    bool isRewarded;
    bool isOverlay;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Init()
    {
        if (isInit) return;
        isInit = true;

        IronSource.Agent.init(appKey);

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;

        IronSource.Agent.loadInterstitial();
    }

    void OnDestroy()
    {
        if (!isInit) return;

        IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;

        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
    }

    /// <summary>
    /// 0: after the game loads, 1: after an interstitial, 2: after a rewarded video.
    /// </summary>
    public void SetNextAdsTime(int type)
    {
        switch (type)
        {
            case 0:
                nextAdsTime = Time.time + RemoteCfg.GetInt(RemoteKey.Ad_DelayBeforeFirstFS);
                break;
            case 1:
                nextAdsTime = Time.time + RemoteCfg.GetInt(RemoteKey.Ad_DelayBetweenFS);
                break;
            case 2:
                nextAdsTime = Time.time + RemoteCfg.GetInt(RemoteKey.Ad_DelayBetweenRVAndFS);
                break;
        }
    }

    bool IsAdsOn()
    {
        return PlayerData.GetAdsOn() && RemoteCfg.GetBool(RemoteKey.ActiveAds);
    }

    #region Interstitial

    /// <summary>
    /// Called at the end of each game: shows an interstitial once the delay has passed or enough
    /// games were played since the last one.
    /// </summary>
    public void RequestInterstitialVideo()
    {
        gameCount++;

        if (!IsAdsOn()) return;

        if (Time.time < nextAdsTime && gameCount < RemoteCfg.GetInt(RemoteKey.Ad_MaxGamesBetweenFS)) return;

        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
    }

    void InterstitialAdShowSucceededEvent()
    {
        AnalyticHelper.FullAds(Click_Show.show);
        gameCount = 0;
        SetNextAdsTime(1);
    }

    void InterstitialAdClosedEvent()
    {
        AnalyticHelper.FullAds(Click_Show.finish);
        IronSource.Agent.loadInterstitial();
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("Interstitial show failed: " + error.getDescription());
        IronSource.Agent.loadInterstitial();
    }

    #endregion

    #region Rewarded video

    /// <summary>
    /// Shows a rewarded video; when it is watched to the end, onDone and the OnAdsDone of the
    /// pop-up that asked for it (by type) run.
    /// </summary>
    public void ShowRewardAds(VIDEOREWARD type, UnityAction onDone = null, bool showOverlay = false, Item item = null)
    {
        // With ads switched off the reward is given at once, with no video.
        if (!RemoteCfg.GetBool(RemoteKey.ActiveAds))
        {
            rewardType = type;
            onRewardDone = onDone;
            GiveReward();
            return;
        }

        AnalyticHelper.VideoAds(Click_Show.click, type);

        if (!IronSource.Agent.isRewardedVideoAvailable())
        {
            UISupport.Instance.ShowNoticeMessage(LocalizationManager.instance.GetString("REWARD_VIDEO_UNAVAILABLE"));
            return;
        }

        rewardType = type;
        onRewardDone = onDone;
        isRewarded = false;
        isOverlay = showOverlay;
        if (isOverlay)
        {
            UISupport.Instance.ShowOverlay();
        }

        IronSource.Agent.showRewardedVideo();
    }

    void RewardedVideoAdOpenedEvent()
    {
        AnalyticHelper.VideoAds(Click_Show.show, rewardType);
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        if (isRewarded) return;
        isRewarded = true;

        AnalyticHelper.VideoAds(Click_Show.finish, rewardType);
        SetNextAdsTime(2);
        GiveReward();
    }

    // onDone, then the OnAdsDone of the pop-up that the reward type belongs to.
    void GiveReward()
    {
        UnityAction done = onRewardDone;
        onRewardDone = null;
        if (done != null) done.Invoke();

        switch (rewardType)
        {
            case VIDEOREWARD.CONTINUE:
                if (ContinuePlay.Instance) ContinuePlay.Instance.OnAdsDone();
                break;
            case VIDEOREWARD.X2_GOLD:
                if (EarnCoin.Instance) EarnCoin.Instance.OnAdsDone();
                break;
            case VIDEOREWARD.BUY_ITEM:
                if (CannonShop.Instance) CannonShop.Instance.OnAdsDone();
                break;
            case VIDEOREWARD.MORE_GOLD:
                // The more-gold pop-up if it is open, else the end-of-level screen.
                if (NotEnoughGold.instance && NotEnoughGold.instance.gameObject.activeInHierarchy)
                {
                    NotEnoughGold.instance.OnAdsDone();
                }
                else if (EndLevel.Instance)
                {
                    EndLevel.Instance.OnAdsDone();
                }
                break;
        }
    }

    void RewardedVideoAdClosedEvent()
    {
        HideOverlay();
        // The reward event may come just after the close one, so the skip is judged a moment later.
        if (!isRewarded)
        {
            StartCoroutine(CheckSkipped());
        }
    }

    IEnumerator CheckSkipped()
    {
        yield return null;
        if (!isRewarded)
        {
            UISupport.Instance.ShowNoticeMessage(LocalizationManager.instance.GetString("REWARD_VIDEO_SKIP"));
        }
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        HideOverlay();
        UISupport.Instance.ShowNoticeMessage("VideoError: " + error.getDescription());
    }

    void HideOverlay()
    {
        if (isOverlay)
        {
            isOverlay = false;
            UISupport.Instance.HideOverlay();
        }
    }

    #endregion
}
