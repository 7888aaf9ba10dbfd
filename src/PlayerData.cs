/*
 * Wraps PlayerPrefs with a typed getter and setter for each saved value, keyed by the name of its
 * DataType member, and every setter writes to disk at once. Lists of ids are kept as one
 * comma-joined string, and the timed gift as a string of whole seconds since 1970 UTC. Volume and
 * vibration defaults come from RemoteCfg while nothing is saved, and setting gold also refreshes
 * the currency display when UISupport exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's saved progress and settings, kept in PlayerPrefs under the DataType names.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs once the data is loaded: the first cannon and theme are owned from the start.
    /// </summary>
    public void LoadAllValue()
    {
        // AddToList skips ids already stored, so running this on every load keeps 0 only once in
        // each list.
        UnlockCannon(0);
        UnlockTheme(0);
        Debug.Log("Player data: gold " + GetGold() + ", level " + GetCurrentLevel() + ", cannon " + GetCurrentCannon());
    }

    #region Raw values

    public static int GetInt(DataType type, int def = 0)
    {
        return PlayerPrefs.GetInt(type.ToString(), def);
    }

    public static void SetInt(DataType type, int value)
    {
        PlayerPrefs.SetInt(type.ToString(), value);
        // Each setter writes to disk straight away instead of waiting for the app to quit.
        PlayerPrefs.Save();
    }

    static float GetFloat(DataType type, float def)
    {
        return PlayerPrefs.GetFloat(type.ToString(), def);
    }

    static void SetFloat(DataType type, float value)
    {
        PlayerPrefs.SetFloat(type.ToString(), value);
        PlayerPrefs.Save();
    }

    // Lists are stored as "0,2,3".
    static List<string> GetList(DataType type)
    {
        List<string> list = new List<string>();
        // A missing key splits into one empty piece that the length check drops, so a new player
        // gets an empty list; "0,,2" gives 0 and 2.
        foreach (string s in PlayerPrefs.GetString(type.ToString(), string.Empty).Split(','))
        {
            if (s.Length > 0) list.Add(s);
        }
        return list;
    }

    static void AddToList(DataType type, string value)
    {
        List<string> list = GetList(type);
        // Adding an id already present leaves the string unchanged; otherwise adding "0" and then
        // "2" stores "0,2".
        if (list.Contains(value)) return;
        list.Add(value);
        PlayerPrefs.SetString(type.ToString(), string.Join(",", list));
        PlayerPrefs.Save();
    }

    static List<int> GetIntList(DataType type)
    {
        List<int> list = new List<int>();
        foreach (string s in GetList(type))
        {
            int v;
            // Pieces that are not whole numbers are dropped.
            if (int.TryParse(s, out v)) list.Add(v);
        }
        return list;
    }

    #endregion

    #region Gold

    public static int GetGold()
    {
        return GetInt(DataType.Gold);
    }

    public static void SetGold(int value)
    {
        SetInt(DataType.Gold, value);
        if (UISupport.Instance)
        {
            UISupport.Instance.UpdateCurrency();
        }
    }

    #endregion

    #region Settings

    public static float GetSoundVolume()
    {
        // The remote default applies only until a volume is saved; after that, changes to the
        // remote value no longer reach this player.
        return GetFloat(DataType.SoundVolume, RemoteCfg.GetFloat(RemoteKey.DefaultSoundVolume));
    }

    public static void SetSoundVolume(float value)
    {
        SetFloat(DataType.SoundVolume, value);
    }

    public static float GetMusicVolume()
    {
        return GetFloat(DataType.MusicVolume, RemoteCfg.GetFloat(RemoteKey.DefaultMusicVolume));
    }

    public static void SetMusicVolume(float value)
    {
        SetFloat(DataType.MusicVolume, value);
    }

    public static float GetVibrate()
    {
        return GetFloat(DataType.Vibrate, RemoteCfg.GetFloat(RemoteKey.DefaultVibrate));
    }

    public static void SetVibrate(float value)
    {
        SetFloat(DataType.Vibrate, value);
    }

    public static bool IsActiveVibrate()
    {
        // Any positive stored value means on, so 0.5 is on and 0 is off.
        return GetVibrate() > 0;
    }

    public static bool GetAdsOn()
    {
        // Ads are on until 0 is stored; any stored value other than 1 also reads as off.
        return GetInt(DataType.IsAdsOn, 1) == 1;
    }

    public static void SetAdsOn(bool value)
    {
        SetInt(DataType.IsAdsOn, value ? 1 : 0);
    }

    #endregion

    #region Progress

    public static int GetCurrentLevel()
    {
        return GetInt(DataType.CurrentLevel);
    }

    public static void SetCurrentLevel(int value)
    {
        SetInt(DataType.CurrentLevel, value);
    }

    public static int GetCurrentScore()
    {
        return GetInt(DataType.CurrentScore);
    }

    public static void SetCurrentScore(int value)
    {
        SetInt(DataType.CurrentScore, value);
    }

    public static int GetMaxScore()
    {
        return GetInt(DataType.MaxScore);
    }

    public static void SetMaxScore(int value)
    {
        SetInt(DataType.MaxScore, value);
    }

    public static int GetCurrentCannon()
    {
        return GetInt(DataType.CurrentCannon);
    }

    public static void SetCurrentCannon(int value)
    {
        SetInt(DataType.CurrentCannon, value);
    }

    #endregion

    #region Unlocks

    public static List<int> GetUnlockedCannon()
    {
        return GetIntList(DataType.UnlockedCannon);
    }

    public static void UnlockCannon(int id)
    {
        AddToList(DataType.UnlockedCannon, id.ToString());
    }

    public static List<int> GetUnlockedTheme()
    {
        return GetIntList(DataType.UnlockedTheme);
    }

    public static void UnlockTheme(int id)
    {
        AddToList(DataType.UnlockedTheme, id.ToString());
    }

    public static void UnlockSong(string id)
    {
        AddToList(DataType.UnlockedSong, id);
    }

    #endregion

    #region Timed gift

    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static double DTimeToUTime(DateTime time)
    {
        // ToUniversalTime treats a DateTime of Unspecified kind as local time; one day after the
        // epoch gives 86400.
        return (time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    /// <summary>
    /// When the timed gift unlocks (DTimeToUTime seconds); 0, due at once, until first claimed.
    /// </summary>
    public static double GetEarnCoinByTime()
    {
        double value;
        string s = PlayerPrefs.GetString(DataType.EarnCoinByTime.ToString(), "0");
        // A missing key reads "0" and an unparsable one gives 0, so the gift is due at once in
        // both cases.
        return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    /// <summary>
    /// The next gift unlocks EarnCoinByTime hours from now.
    /// </summary>
    public static void UpdateEarnCoinByTime()
    {
        // Hours become seconds, so a remote value of 4 adds 14400; the sum is cut to whole seconds
        // and kept as a string, since PlayerPrefs has no double and a float would lose the
        // seconds.
        double next = DTimeToUTime(DateTime.Now) + RemoteCfg.GetFloat(RemoteKey.EarnCoinByTime) * 3600.0;
        PlayerPrefs.SetString(DataType.EarnCoinByTime.ToString(), ((long)next).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    #endregion
}
