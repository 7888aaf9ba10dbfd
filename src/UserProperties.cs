/*
 * Holds per-user analytics counters and snapshot values, stored as JSON in PlayerPrefs and pushed
 * to Firebase as user properties. AnalyticHelper loads one copy in Awake, increments its ad and
 * IAP counters as events fire, calls OnStartSession at each session start and calls Save on every
 * pause. Save reads the session fields from the live AnalyticHelper instance, so it only works
 * after that instance exists.
 */
using System;
using UnityEngine;

/// <summary>
/// JsonUtility writes and reads these public fields because the class is Serializable; a field
/// added here is saved and loaded automatically but only reaches Firebase if Save sends it too.
/// </summary>
[Serializable]
public class UserProperties
{
    public string ab;
    public int bannerads_click;
    public int bannerads_show;
    public int ccol_gold;
    public int ccol_diamond;
    public int cown_gold;
    public int cown_diamond;
    public int fullads_click;
    public int fullads_finish;
    public int fullads_show;
    public int iapltv;
    public int lvl; //player lvl
    public int play_time;
    public int scol;
    public string screen;
    public int session;
    public int session_duration;
    public int song_buy;
    public int song_end;
    public int song_start;
    public int sown;
    public int total_time;
    public string uid;
    public int videoads_click;
    public int videoads_finish;
    public int videoads_show;

    public UserProperties()
    {
        // The uid falls back to the device identifier when the advertising id comes back null or
        // empty.
        Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
        {
            uid = advertisingId;
            if (string.IsNullOrEmpty(uid))
            {
                uid = SystemInfo.deviceUniqueIdentifier;
            }
        });
    }
 
    public void OnStartSession()
    {
        // Only ccol_gold is refreshed at session start.
        ccol_gold = PlayerData.GetGold();
    }

    /// <summary>
    /// Falls back to a fresh instance when nothing is stored or the JSON fails to parse, so corrupt
    /// data resets every counter to zero instead of failing.
    /// </summary>
    public static UserProperties Load()
    {
        UserProperties p = new UserProperties();
        string json = PlayerPrefs.GetString("user_properties", null);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                p = JsonUtility.FromJson<UserProperties>(json);
            }
            catch { }
        }
        return p;
    }

    /// <summary>
    /// Writes the JSON first, then queues each field as a Firebase user property, numbers as
    /// decimal strings. The properties wait in AnalyticHelper's queue until Firebase is ready.
    /// </summary>
    public void Save()
    {
        // These four values are taken fresh at save time, overwriting whatever was loaded from
        // storage.
        this.session = AnalyticHelper.instance.sessionID;
        this.session_duration = AnalyticHelper.instance.sessionDuration;
        this.screen = AnalyticHelper.instance.GetCurrentLocation();
        this.total_time = GameTime.GetTime();
        PlayerPrefs.SetString("user_properties", JsonUtility.ToJson(this));
        AnalyticHelper.SetUserProperty("ab", this.ab);
        AnalyticHelper.SetUserProperty("bannerads_click", this.bannerads_click.ToString());
        AnalyticHelper.SetUserProperty("bannerads_show", this.bannerads_show.ToString());
        AnalyticHelper.SetUserProperty("ccol_gold", this.ccol_gold.ToString());
        AnalyticHelper.SetUserProperty("ccol_diamond", this.ccol_diamond.ToString());
        AnalyticHelper.SetUserProperty("cown_gold", this.cown_gold.ToString());
        AnalyticHelper.SetUserProperty("cown_diamond", this.cown_diamond.ToString());
        AnalyticHelper.SetUserProperty("fullads_click", this.fullads_click.ToString());
        AnalyticHelper.SetUserProperty("fullads_finish", this.fullads_finish.ToString());
        AnalyticHelper.SetUserProperty("fullads_show", this.fullads_show.ToString());
        AnalyticHelper.SetUserProperty("iapltv", this.iapltv.ToString());
        AnalyticHelper.SetUserProperty("lvl", this.lvl.ToString());
        AnalyticHelper.SetUserProperty("play_time", this.play_time.ToString());
        AnalyticHelper.SetUserProperty("scol", this.scol.ToString());
        AnalyticHelper.SetUserProperty("screen", this.screen);
        AnalyticHelper.SetUserProperty("session", this.session.ToString());
        AnalyticHelper.SetUserProperty("session_duration", this.session_duration.ToString());
        AnalyticHelper.SetUserProperty("song_buy", this.song_buy.ToString());
        AnalyticHelper.SetUserProperty("song_end", this.song_end.ToString());
        AnalyticHelper.SetUserProperty("song_start", this.song_start.ToString());
        AnalyticHelper.SetUserProperty("scol", this.scol.ToString());
        AnalyticHelper.SetUserProperty("sown", this.sown.ToString());
        AnalyticHelper.SetUserProperty("total_time", this.total_time.ToString());
        AnalyticHelper.SetUserProperty("uid", this.uid);
        AnalyticHelper.SetUserProperty("videoads_click", this.videoads_click.ToString());
        AnalyticHelper.SetUserProperty("videoads_finish", this.videoads_finish.ToString());
        AnalyticHelper.SetUserProperty("videoads_show", this.videoads_show.ToString());
    }
}
