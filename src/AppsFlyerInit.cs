using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


public class AppsFlyerInit : MonoBehaviour
{
    public string iosAppId;

    public string appsFlyerKey;

    public static AppsFlyerInit instance;

    public enum KEY
    {
        new_lvup,
        video_ads, interstitial_ads,
        video_ads_click, interstitial_ads_click, banner_ad_click,
        new_firstopen, new_session
    }

    private static Dictionary<string, string> param = new Dictionary<string, string>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        AppsFlyer.setAppsFlyerKey(appsFlyerKey);
        AppsFlyer.setIsDebug(true);

#if UNITY_IOS
        AppsFlyer.setAppID (iosAppId);
        AppsFlyer.init (appsFlyerKey, "AppsFlyerTrackerCallbacks");      
      
#elif UNITY_ANDROID
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(appsFlyerKey, "AppsFlyerTrackerCallbacks");
#endif
    }

    public static void TrackEvent(KEY k)
    {
        LogEvent(k.ToString());
    }
    public static void TrackLvl()
    {
    }

    public static void TrackAd(KEY k)
    {
        LogEvent(k.ToString());
        LogEvent(k.ToString() + "_" + GetCountNumber(k.ToString(), 5, 15));
    }
    public static void TrackAdBanner(KEY k)
    {
        LogEvent(k.ToString());
        LogEvent(k.ToString() + "_" + GetCountNumber(k.ToString(), 5, 5));
    }

    public static void TrackSession(int session)
    {
        if (session <= 10)
            LogEvent(KEY.new_session.ToString() + "_" + session.ToString());
        else LogEvent(KEY.new_session.ToString() + "_N");
    }

    private static string GetCountNumber(string k, int N = 5, int max = 15)
    {
        int videoAds = PlayerPrefs.GetInt("COUNT_" + k, 0) + 1;
        PlayerPrefs.SetInt("COUNT_" + k, videoAds);
        if (videoAds > 1)
        {
            if (k == KEY.new_session.ToString())
            {
                if (videoAds > max) return "N";
            }
            else
            {
                if (videoAds > max) return "N";

                videoAds = (videoAds + N - 1) / N * N;
            }

        }
        return videoAds.ToString();
    }

    private static void LogEvent(string eventName)
    {

        if (GSetting.IsTest)
        {
            Debug.Log("AppflyerEvent: " + eventName);
        }
        else
        {
            AnalyticHelper.FireString(eventName);
            AppsFlyer.trackRichEvent(eventName, param);
        }
    }
}
