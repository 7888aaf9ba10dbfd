/*
 * Collects gameplay, ad and purchase events, adds a shared set of parameters and sends each one to
 * Unity Analytics and Firebase Analytics, or only to the debug log when GSetting.IsTest is set.
 * One persistent instance, kept by Awake, tracks the current screen and popup, the session number
 * and foreground time. The static event methods read that instance through GetDefaultParam, so
 * Awake must run before them. Firebase events and user properties wait in static lists and are
 * sent in order once FirebaseSDK reports READY. A new session starts in GameLoaded or on resuming
 * after a long pause, and it updates the loaded UserProperties and AppsFlyerInit.
 */
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lower-case member names become event-name suffixes through ToString, e.g.
/// FullAds(Click_Show.show) logs "fullads_show", so renaming a member renames the event.
/// </summary>
public enum Click_Show
{
    none,
    show,
    click,
    finish
}

public class AnalyticHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; static methods such as GetDefaultParam and Start_Session dereference
    /// it, so they throw if called before any instance exists.
    /// </summary>
    public static AnalyticHelper instance;
    /// <summary>
    /// Loaded once in Awake; the ad and IAP event methods increment its counters directly, and
    /// OnApplicationPause saves it.
    /// </summary>
    public static UserProperties userProperties;
    LOCATION_NAME current_location;
    /// <summary>
    /// The open popup, or LOCATION_NAME.POPUP_CLOSE when none is open; until first set it holds the
    /// enum's default (zero) value.
    /// </summary>
    LOCATION_NAME current_popup;
    /// <summary>
    /// Firebase events waiting for the SDK to be ready; each entry is an event name with its
    /// parameters already converted to strings. Shared by all callers and drained in insertion
    /// order by LogEvent.
    /// </summary>
    public static List<KeyValuePair<string, Parameter[]>> queueAnaData = new List<KeyValuePair<string, Parameter[]>>();
    /// <summary>
    /// User property name/value pairs waiting for the SDK, drained by SetUserProperty in the same
    /// way as queueAnaData.
    /// </summary>
    public static List<KeyValuePair<string, string>> queueUserData = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// Seconds of foreground time in the current session, added on each pause and reset to zero by
    /// IncreaseSession.
    /// </summary>
    [HideInInspector]
    public int sessionDuration;
    /// <summary>
    /// Reset by IncreaseSession and saved on pause; nothing in this class adds to it.
    /// </summary>
    [HideInInspector]
    public int playDuration;
    /// <summary>
    /// Set on each resume and subtracted on the next pause to get the foreground span.
    /// </summary>
    public DateTime startActiveTime;
    /// <summary>
    /// Set in Awake and on each pause; a resume compares the clock against it to decide whether a
    /// new session starts.
    /// </summary>
    public DateTime lastActiveTime;
    /// <summary>
    /// Persisted under the "Session_ID" PlayerPrefs key and first read in GameLoaded.
    /// </summary>
    public int sessionID { get; private set; }

    /// <summary>
    /// Background gap, in minutes, after which a resume counts as a new session.
    /// </summary>
    public float sessionTimeMinutes = 30;

    /// <summary>
    /// Keeps one instance across scene loads: the first becomes instance and loads UserProperties,
    /// and any later copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            lastActiveTime = DateTime.Now;
            userProperties = UserProperties.Load();
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Reads the stored session number and advances it, e.g. a stored 4 becomes session 5 and is
    /// written back. On the first game it also sends AppsFlyerInit's new_firstopen event.
    /// </summary>
    public void GameLoaded(bool isFirstGame = false)
    {
        sessionID = PlayerPrefs.GetInt("Session_ID", 0);
        IncreaseSession();
        if (isFirstGame)
        {
            AppsFlyerInit.TrackEvent(AppsFlyerInit.KEY.new_firstopen);
        }
    }

    /// <summary>
    /// Starts a new session by clearing both duration counters and bumping and persisting the
    /// number. Start_Session is skipped for session 1, so the first launch sends no session event
    /// and the second launch reports session 2.
    /// </summary>
    void IncreaseSession()
    {
        sessionDuration = 0;
        playDuration = 0;
        sessionID++;
        PlayerPrefs.SetInt("Session_ID", sessionID);
        if (sessionID > 1) Start_Session();
    }

    /// <summary>
    /// An open popup takes precedence over the screen under it. LOCATION_NAME.POPUP_CLOSE means no
    /// popup is open.
    /// </summary>
    public string GetCurrentLocation()
    {
        if (current_popup == LOCATION_NAME.POPUP_CLOSE)
        {
            return current_location.ToString();
        }

        return current_popup.ToString();
    }

    /// <summary>
    /// Screen and popup are kept separately. Passing LOCATION_NAME.POPUP_CLOSE with isPopup = true
    /// clears the popup, so the screen is reported again; with no popup open, each new screen is
    /// reported.
    /// </summary>
    public void SetCurrentLocation(LOCATION_NAME location, bool isPopup = false)
    {
        if (isPopup)
        {
            current_popup = location;
        }
        else
        {
            current_location = location;
        }

        // With a popup open, the argument itself is reported, so a screen changed under an open
        // popup is logged as that screen, although GetCurrentLocation still returns the popup.
        if (current_popup != LOCATION_NAME.POPUP_CLOSE)
        {
            Screen(location);
        }
        else
        {
            Screen(current_location);
        }
    }

    /// <summary>
    /// Pausing banks the foreground time and saves the user properties; resuming starts a new
    /// session when the gap exceeds sessionTimeMinutes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            lastActiveTime = DateTime.Now;
            // Adds this foreground span, e.g. a pause 150 seconds after startActiveTime adds 150
            // to the running total.
            sessionDuration += (int)(DateTime.Now - startActiveTime).TotalSeconds;
            PlayerPrefs.SetFloat("Session_Duration", sessionDuration);
            PlayerPrefs.SetFloat("Session_Play", playDuration);
            if (userProperties != null) userProperties.Save();
        }
        else
        {
            // With the default of 30, a 45-minute background gap starts a new session and a
            // 20-minute gap continues the current one.
            float m = (float)(DateTime.Now - lastActiveTime).TotalMinutes;
            if (m > sessionTimeMinutes)
            {
                IncreaseSession();
                lastActiveTime = DateTime.Now;
            }
            // Runs on every resume, so the next pause measures only the time since now.
            startActiveTime = DateTime.Now;
        }
    }

 
    /// <summary>
    /// Sends no location; count goes out as retry_times.
    /// </summary>
    public static void DownloadFailed(string downloadUrl, string error, int count)
    {
        Dictionary<string, object> param = GetDefaultParam(false);
        param.Add("url", downloadUrl);
        param.Add("error", error);
        param.Add("retry_times", count);
        LogEvent("download_failed_new", param);
    }

    public static void NeedMore(string type)
    {
        Dictionary<string, object> param = GetDefaultParam(false);
        param.Add("name", type);
        LogEvent("needmore", param);
    }

    public static void ScreenResult(string type)
    {
        Dictionary<string, object> param = GetDefaultParam(false);
        param.Add("name", type);
        LogEvent("screen_result", param);
    }

    /// <summary>
    /// Logs a parameterless event under the given name; AppsFlyerInit also forwards its own event
    /// names through here.
    /// </summary>
    public static void FireString(string data)
    {
        LogEvent(data);
    }

    #region Events

    #region ads

    /// <summary>
    /// Logs videoads_&lt;state&gt; with location and reward type, bumps the matching UserProperties
    /// counter and, for show or click only, sends an AppsFlyerInit ad event. Click_Show.none logs
    /// "videoads_none" and touches no counter.
    /// </summary>
    public static void VideoAds(Click_Show ci, VIDEOREWARD type)
    {
        Dictionary<string, object> param = GetDefaultParam(true);
        param.Add("reward", type.ToString());
        LogEvent("videoads_" + ci.ToString(), param);

        switch (ci)
        {
            case Click_Show.click: userProperties.videoads_click++; break;
            case Click_Show.show: userProperties.videoads_show++; break;
            case Click_Show.finish: userProperties.videoads_finish++; break;
        }

        if (ci == Click_Show.show)
        {
            AppsFlyerInit.TrackAd(AppsFlyerInit.KEY.video_ads);
        }
        else if (ci == Click_Show.click)
        {
            AppsFlyerInit.TrackAd(AppsFlyerInit.KEY.video_ads_click);
        }
    }

    /// <summary>
    /// Same pattern as VideoAds without a reward parameter; show and click map to the interstitial
    /// keys.
    /// </summary>
    public static void FullAds(Click_Show ci)
    {
        Dictionary<string, object> param = GetDefaultParam(true);
        LogEvent("fullads_" + ci.ToString(), param);

  
        switch (ci)
        {
            case Click_Show.click: userProperties.fullads_click++; break;
            case Click_Show.show: userProperties.fullads_show++; break;
            case Click_Show.finish: userProperties.fullads_finish++; break;
        }

        if (ci == Click_Show.show)
        {
            AppsFlyerInit.TrackAd(AppsFlyerInit.KEY.interstitial_ads);
        }
        else if (ci == Click_Show.click)
        {
            AppsFlyerInit.TrackAd(AppsFlyerInit.KEY.interstitial_ads_click);
        }
    }

    /// <summary>
    /// Banners count only show and click. finish and none are still logged as events but change no
    /// counter, and only a click reaches AppsFlyerInit.
    /// </summary>
    public static void BannerAds(Click_Show ci)
    {
        Dictionary<string, object> param = GetDefaultParam(true);
        LogEvent("bannerads_" + ci.ToString(), param);

        switch (ci)
        {
            case Click_Show.show: userProperties.bannerads_show++; break;
            case Click_Show.click: userProperties.bannerads_click++; break;
        }

        if (ci == Click_Show.click)
        {
            AppsFlyerInit.TrackAdBanner(AppsFlyerInit.KEY.banner_ad_click);
        }
    }
    #endregion

    #region IAP
    /// <summary>
    /// The event name resolves to "iap_show" through the enum member name.
    /// </summary>
    public static void IAP_Impression()
    {
        Dictionary<string, object> param = GetDefaultParam(false);
        LogEvent("iap_" + Click_Show.show.ToString(), param);
    }
    public static void IAP_Click(string pack_id, string pack_name, string price)
    {
        Dictionary<string, object> param = GetDefaultParam(false);
        param.Add("item_id", pack_id);
        param.Add("item_name", pack_name);
        param.Add("item_price", price);
        LogEvent("iap_" + Click_Show.click.ToString(), param);

        // Each pack click adds one to iapltv, whatever the price.
        userProperties.iapltv++;
    }
    #endregion

    /// <summary>
    /// The event name is the SONG_STATUS member name, and no location is sent. song_time is added
    /// only when positive; count and cost go out as strings, and only for song_retry or
    /// song_revival, under keys matching that status.
    /// </summary>
    public static void Song(SONG_STATUS st, Item song, float song_time = 0, int count = 0, SONG_PLAY_COST cost = SONG_PLAY_COST.None)
    {
        Dictionary<string, object> param = GetDefaultParam(false);
        param.Add("song_id", song.path);
        param.Add("item_name", song.name);
        param.Add("song_unlock", song.type);
        if (song_time > 0) param.Add("song_time", song_time);
        if (st == SONG_STATUS.song_retry)
        {
            param.Add("retry_times", count.ToString());
            param.Add("retry_cost", cost.ToString());
        }
        if (st == SONG_STATUS.song_revival)
        {
            param.Add("revival_times", count.ToString());
            param.Add("revival_cost", cost.ToString());
        }
        LogEvent(st.ToString(), param);
    }

    /// <summary>
    /// Only "tutorial_finish" carries the score fields; any other name is logged with an empty
    /// parameter set and no location. Tutorial_Finish below goes through FireString and sends none
    /// of these fields.
    /// </summary>
    public static void Tutorial(string name, float total_time = 0, int score = 0, int stars = 0, int revival_times = 0, int retry_times = 0)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (name == "tutorial_finish")
        {
            param.Add("total_time", total_time);
            param.Add("score", score);
            param.Add("stars", stars);
            param.Add("revival_times", revival_times);
            param.Add("retry_times", retry_times);
        }

        LogEvent(name, param);
    }

    /// <summary>
    /// Passes the enum value itself, which LogEvent turns into its name through ToString; no
    /// location is added because the screen is the payload.
    /// </summary>
    public static void Screen(LOCATION_NAME name)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        param.Add("item_name", name);

        LogEvent("screen", param);
    }

    /// <summary>
    /// Same song fields as Song, but with location included.
    /// </summary>
    public static void Share(Item song)
    {
        Dictionary<string, object> param = GetDefaultParam(true);
        param.Add("song_id", song.path);
        param.Add("item_name", song.name);
        param.Add("song_unlock", song.type);
        
        LogEvent("share", param);
    }

    /// <summary>
    /// GetDefaultParam() defaults to includeScreen true, so this and the game events after it carry
    /// location.
    /// </summary>
    public static void GameStart(int level)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("level", level);
        LogEvent("game_start", param);
    }

    public static void GameContinue(int level, int stage, int score)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("level", level);
        param.Add("stage", stage);
        param.Add("score", score);
        LogEvent("game_continue", param);
    }

    public static void GameReplay(int level)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("level", level);
        LogEvent("game_replay", param);
    }

    public static void GameResult(int level, int score, int gold)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("level", level);
        param.Add("score", score);
        param.Add("gold", gold);
        param.Add("playtime", GameTime.GetTime() - GSetting.StartPlayTime);
        param.Add("currency", gold);
        LogEvent("game_result", param);
    }

    public static void DownloadFail()
    {
        FireString("download_fail");
    }
    public static void Tutorial()
    {
        FireString("tutorial");
    }
    public static void Tutorial_Start()
    {
        FireString("tutorial_start");
    }
    public static void Tutorial_Finish()
    {
        FireString("tutorial_finish");
    }
    public static void Share(int level, int score)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("level", level);
        param.Add("score", score);
        param.Add("app", string.Empty);
        LogEvent("share", param);

    }
    /// <summary>
    /// value is logged as a spend: negated for paid currencies, e.g. 50 becomes -50, and 0 when the
    /// item came through Currency.ADS.
    /// </summary>
    public static void Item_Buy(string name, string type, float value, Currency getType)
    {
        Dictionary<string, object> param = GetDefaultParam();
        if (getType == Currency.ADS)
        {
            value = 0;
        }
        else { value = -value; }
        param.Add("name", name);
        param.Add("type", type);
        param.Add("value", value);
        param.Add("get_type", getType.ToString());
        Debug.Log(value + " " + getType.ToString());
        LogEvent("item_buy", param);
    }

    public static void Currency_Income(Currency currency, string source, int value)
    {
        Dictionary<string, object> param = GetDefaultParam();
        // The currency is sent by its lower-cased member name.
        param.Add("type", currency.ToString().ToLower());
        param.Add("source", source);
        param.Add("value", value);
        LogEvent("currency_income", param);
    }

    public static void Item_Usage(string name, string type)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", name);
        param.Add("type", type);
        LogEvent("item_usage", param);
    }
    public static void Level_Up(string value)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("value", value);
        LogEvent("level_up", param);
    }
    public static void Button_Click(string name)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", name);
        LogEvent("button_click", param);
    }
    public static void BtnGlobalSale()
    {
        FireString("btn_global_sale");
    }
    public static void BuyGlobalSale(string package)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", package);
        LogEvent("buy_global_sale", param);
    }
    public static void BtnSpecialOffer()
    {
        FireString("btn_special_offer");
    }
    public static void BuySpecialOffer(string package)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", package);
        LogEvent("buy_special_offer", param);
    }
    public static void PurchasePackage(string name, string package)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", name);
        param.Add("package", package);
        LogEvent("purchase_package", param);
    }

    public static void PurchaseSale(string name, string package)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", name);
        param.Add("package", package);
        LogEvent("purchase_sale", param);
    }
    public static void PurchaseOffer(string name, string package)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", name);
        param.Add("package", package);
        LogEvent("purchase_offer", param);
    }
    public static void ChallengeClick()
    {
        FireString("challenge_click");
    }
    public static void ChallengePlayClick()
    {
        FireString("challenge_play_click");
    }
    public static void ChallengeDoubleClick()
    {
        FireString("challenge_double_click");
    }
    public static void WrongTouchPlay()
    {
        FireString("wrong_touch_play");
    }
    public static void ChallengeResult(string name, int stage)
    {
        Dictionary<string, object> param = GetDefaultParam();
        param.Add("name", name);
        param.Add("stage", stage);
        LogEvent("challenge_result", param);
    }

    #endregion

    #region Session
    /// <summary>
    /// Refreshes the session snapshot in UserProperties and reports the session number to
    /// AppsFlyerInit; it needs both instance and userProperties, so it only works after Awake.
    /// </summary>
    public static void Start_Session()
    {
        userProperties.OnStartSession();
        AppsFlyerInit.TrackSession(instance.sessionID);
    }

    public static void End_Session()
    {
        if (PlayerPrefs.HasKey("Session_Duration"))
        {
        }
    }
    #endregion

    /// <summary>
    /// Returns a new dictionary on each call, so callers can add keys freely. With includeScreen,
    /// "location" is already present, and a caller adding that key again would make Dictionary.Add
    /// throw.
    /// </summary>
    public static Dictionary<string, object> GetDefaultParam(bool includeScreen = true)
    {
        Dictionary<string, object> p = new Dictionary<string, object>();
        if (includeScreen)
            p.Add("location", instance.GetCurrentLocation());
        return p;
    }

    /// <summary>
    /// In test mode it only prints a readable line and sends or queues nothing. Otherwise the event
    /// goes straight to Unity Analytics and is also converted for Firebase with each value
    /// stringified and queued. When Firebase is READY, the whole queue is flushed. Before that,
    /// events collect in queueAnaData until one arrives after the SDK is ready.
    /// </summary>
    static void LogEvent(string name, Dictionary<string, object> param = null)
    {
        if (GSetting.IsTest)
        {
            string m = "FirebaseEvent: " + name;
            if (param != null && param.Count > 0)
            {
                m += "{ ";
                foreach (KeyValuePair<string, object> p in param)
                {
                    m += " " + p.Key + " : \"" + p.Value.ToString() + "\";";
                }
                m += " }";
            }
            Debug.Log(m);
        }
        else
        {
            UnityEngine.Analytics.Analytics.CustomEvent(name, param);

            // A null param yields an empty array, so the event is still queued and sent without
            // parameters.
            Parameter[] ps = new Parameter[param != null ? param.Count : 0];
            if (param != null && param.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, object> p in param)
                {
                    ps[i] = new Parameter(p.Key, p.Value.ToString());
                    i++;
                }
            }

            // Queued even when the SDK is ready, so events already waiting are sent before this
            // one and order is kept.
            queueAnaData.Add(new KeyValuePair<string, Parameter[]>(name, ps));
            if (FirebaseSDK.firebaseStatus == FirebaseSDK.FirebaseStatus.READY)
            {
                foreach (var item in queueAnaData)
                {
                    FirebaseAnalytics.LogEvent(item.Key, item.Value);
                }

                queueAnaData.Clear();
            }
        }
    }

    /// <summary>
    /// Same queue-then-flush scheme as LogEvent, but test mode does not stop sending here: once
    /// Firebase is ready the values are sent and also logged.
    /// </summary>
    public static void SetUserProperty(string name, string value)
    {
        queueUserData.Add(new KeyValuePair<string, string>(name, value));

        if (FirebaseSDK.firebaseStatus == FirebaseSDK.FirebaseStatus.READY)
        {
            foreach (var item in queueUserData)
            {
                FirebaseAnalytics.SetUserProperty(item.Key, item.Value);
                if (GSetting.IsTest) Debug.Log("SetUserProperty: " + item.Key + ":" + item.Value);
            }
            queueUserData.Clear();
        }
    }

}
