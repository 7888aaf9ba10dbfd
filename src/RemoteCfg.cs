/*
 * Holds game settings keyed by RemoteKey. Each setting has a built-in default, and the runtime
 * type of that default (string, float or int) fixes how it is saved, merged and read. In Awake,
 * the first instance fills in the defaults and overlays values saved in PlayerPrefs by an earlier
 * fetch. FirebaseSDK then calls LoadRemoteConfig, and a successful fetch merges Firebase values
 * over the dictionary and saves them back. loaded becomes true once FetchComplete ends the
 * attempt, whatever its outcome, and the static getters cast stored values to the type they were
 * given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.RemoteConfig;
using System;
using System.Threading.Tasks;
using Firebase;

public class RemoteCfg : MonoBehaviour
{
	public static RemoteCfg instance;

	/// <summary>
	/// Values are boxed, so a getter of the wrong type, such as GetFloat on an int key, throws
	/// InvalidCastException.
	/// </summary>
	public Dictionary<RemoteKey, object> RemoteDict;

	public static bool loaded = false;

	public static string DataVersion_Local = "1.0";
	public static string LanguageVersion_Local = "1.0";

	public static int ThemePrice = 100;

    /// <summary>
    /// Prefixed to each key name in PlayerPrefs; for example, ShootDelay is saved as rc_ShootDelay.
    /// </summary>
    private string prefix = "rc_";

	private void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			InitRemoteConfig();
		} else if (instance != null) {
			Destroy(gameObject);
		}
	}


	public void InitRemoteConfig()
	{
		// Every key read later must appear here, because the getters, LoadFromPrefs and both
		// merges index this dictionary. A literal's form sets its type: 30 stores an int and 30f a
		// float.
		RemoteDict = new Dictionary<RemoteKey, object>() {
			{ RemoteKey.ConfigPath, "http://cdn.example/upload/DancingRoad/" },
			{ RemoteKey.DataPath, "http://cdn.example/upload/DancingRoad/Songs/" },
			{ RemoteKey.SongPath, "{\"1\":\"https://songs.example/Song/\",\"2\":\"http://storage.example/prototype0014/Song/\",\"3\":\"https://storage.example/prototype0014/Song/\"}" },
			{ RemoteKey.LevelConfigPath, "https://songs.example/songconfig.csv" },
			{ RemoteKey.ShopConfigPath, "http://cdn.example/upload/DancingRoad/shopconfig.csv" },
			{ RemoteKey.AchievementConfigPath, "http://cdn.example/upload/DancingRoad/achievementconfig.csv" },

			{ RemoteKey.Ad_DelayBeforeFirstFS, 30 },
			{ RemoteKey.Ad_DelayBetweenFS, 30 },
			{ RemoteKey.Ad_MaxGamesBetweenFS, 10 },
			{ RemoteKey.Ad_DelayBetweenRVAndFS, 30 },
			{ RemoteKey.RotationDatas, (Resources.Load("RotationDatas", typeof(TextAsset)) as TextAsset).text },
			{ RemoteKey.LevelDatas, (Resources.Load("LevelDatas", typeof(TextAsset)) as TextAsset).text },
			{ RemoteKey.ShopDatas, (Resources.Load("ShopDatas", typeof(TextAsset)) as TextAsset).text },
			{ RemoteKey.ThemeDatas, (Resources.Load("ThemeDatas", typeof(TextAsset)) as TextAsset).text },
            { RemoteKey.ShootDelay, 0.2f },
            { RemoteKey.ContinueCount, 3 },
            { RemoteKey.ContinueTimer, 3 },
            { RemoteKey.EarnCoinCount, 400 },
            { RemoteKey.EarnCoinByTime, 4f },
			{ RemoteKey.ActiveVibrate, 1 },
            { RemoteKey.RandomShowMoreGold, 50 },
            { RemoteKey.EndGameMoreGold, 250 },
            { RemoteKey.NoAdsPrice, string.Empty },
            { RemoteKey.DefaultSoundVolume, 1f },
			{ RemoteKey.DefaultMusicVolume, 0.25f },
			{ RemoteKey.DefaultVibrate, 0.8f },
			{ RemoteKey.ActiveAds, 1 },
			{ RemoteKey.ContinueBonusTime, 10 },
			{ RemoteKey.ForceUpdate, 0 },
            { RemoteKey.BulletSpeed, 30f },
		};

		// Saved values replace defaults only for keys listed above, read with the getter for the
		// default's type.
		LoadFromPrefs();
	}



	public void LoadRemoteConfig() {
		FetchDataAsync();
	}

	public void EndLoad() {
		loaded = true;
	}


	Task FetchDataAsync()
	{
		Debug.Log("Fetching data...");
		// A zero cache expiration asks the server for fresh values instead of reusing cached ones;
		// throttling is reported below.
		System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
		// FetchComplete runs on the main thread, in a later frame, since it writes PlayerPrefs.
		return fetchTask.ContinueWith(FetchComplete, TaskScheduler.FromCurrentSynchronizationContext());
	}

	void FetchComplete(Task fetchTask)
	{
		// The task state is only logged; what happens next depends on LastFetchStatus.
		if (fetchTask.IsCanceled)
		{
			Debug.Log("Fetch canceled.");
		}
		else if (fetchTask.IsFaulted)
		{
			Debug.Log("Fetch encountered an error.");
		}
		else if (fetchTask.IsCompleted)
		{
			Debug.Log("Fetch completed successfully!");
		}

		var info = FirebaseRemoteConfig.Info;
		switch (info.LastFetchStatus)
		{
			case LastFetchStatus.Success:
				// Fetched values must be activated before MergeAllKeys reads them through
				// GetValue.
				FirebaseRemoteConfig.ActivateFetched();
				MergeAllKeys();

				// In test builds, two paths are replaced after the merge, so remote values cannot
				// override them, and they are saved like the rest.
				if (GSetting.IsTest) {
					RemoteDict[RemoteKey.DataPath] = "http://cdn.example/upload/DancingRoad/Songs/";
					RemoteDict[RemoteKey.LevelConfigPath] = "http://cdn.example/upload/DancingRoad/songconfig.csv";
				}
					
				SaveToPrefs();
				Debug.Log(String.Format("Remote data loaded and ready (last fetch time {0}).",
						info.FetchTime));
				break;
			case LastFetchStatus.Failure:
				switch (info.LastFetchFailureReason)
				{
					case FetchFailureReason.Error:
						Debug.Log("Fetch failed for unknown reason");
						break;
					case FetchFailureReason.Throttled:
						Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
						break;
				}
				break;
			case LastFetchStatus.Pending:
				Debug.Log("Latest Fetch call still pending.");
				break;
		}

		// Reached for every fetch status, so loaded becomes true whether or not any values
		// changed.
		EndLoad();
	}




	private void SaveToPrefs()
	{
		foreach (KeyValuePair<RemoteKey, object> p in RemoteDict) {
			// The type checks match LoadFromPrefs; values of any other type are neither saved nor
			// restored.
			if (p.Value is string) {
				PlayerPrefs.SetString(prefix + p.Key.ToString(), p.Value as string);
			} else if (p.Value is float) {
				PlayerPrefs.SetFloat(prefix + p.Key.ToString(), (float) p.Value);
			} else if (p.Value is int) {
				PlayerPrefs.SetInt(prefix + p.Key.ToString(), (int) p.Value);
			}
		}
		PlayerPrefs.Save();
	}

	private void LoadFromPrefs()
	{
		// The keys are copied first because assigning into RemoteDict while enumerating its own
		// key collection would throw.
		List<RemoteKey> keys = new List<RemoteKey>(RemoteDict.Keys);
		foreach (RemoteKey k in keys) {
			if (RemoteDict[k] is string) {
				RemoteDict[k] = PlayerPrefs.GetString(prefix + k.ToString(), RemoteDict[k] as string);
			} else if (RemoteDict[k] is float) {
				RemoteDict[k] = PlayerPrefs.GetFloat(prefix + k.ToString(), (float) RemoteDict[k]);
			} else if (RemoteDict[k] is int) {
				RemoteDict[k] = PlayerPrefs.GetInt(prefix + k.ToString(), (int) RemoteDict[k]);
			}
		}
	}


	public void MergeAllKeys()
	{
		IEnumerable<string> keys = FirebaseRemoteConfig.Keys;
		foreach (string key in keys) {
			// A key containing Settings holds a JSON object. Each entry is merged under the key
			// with Settings removed plus the entry's name; for example, Ad_Settings with entry
			// DelayBetweenFS sets Ad_DelayBetweenFS.
			if (key.Contains("Settings")) {
				Dictionary<string, object> jsonDict = Facebook.MiniJSON.Json.Deserialize(FirebaseRemoteConfig.GetValue(key).StringValue) as Dictionary<string, object>;
				MergePreKeys(jsonDict, key.Replace("Settings", string.Empty));
			} else {
				try {
					// Unknown names make Enum.Parse throw, and names with no default make the
					// lookup throw. Both are caught and logged for that key only, so the remaining
					// keys still merge.
					RemoteKey rk = (RemoteKey)System.Enum.Parse(typeof(RemoteKey), key);
					if (RemoteDict[rk] is string) {
						if (!GSetting.IsRelease) {
							Debug.Log(rk.ToString() + " " + FirebaseRemoteConfig.GetValue(key).StringValue);	
						}
						RemoteDict[rk] = FirebaseRemoteConfig.GetValue(key).StringValue;
					} else if (RemoteDict[rk] is float) {
						if (!GSetting.IsRelease) {
							Debug.Log(rk.ToString() + " " + FirebaseRemoteConfig.GetValue(key).DoubleValue);	
						}
						// Remote numbers come back as double or long and are narrowed to the type
						// already stored.
						RemoteDict[rk] = (float)FirebaseRemoteConfig.GetValue(key).DoubleValue;
					} else if (RemoteDict[rk] is int) {
						if (!GSetting.IsRelease) {
							Debug.Log(rk.ToString() + " " + FirebaseRemoteConfig.GetValue(key).LongValue);	
						}
						RemoteDict[rk] = (int)FirebaseRemoteConfig.GetValue(key).LongValue;
					}
				} catch (Exception) {
					Debug.Log("Invalid key: " + key);
				}
			}
		}
	}

	public void MergePreKeys(Dictionary<string, object> jsonDict, string pre) {
		foreach (KeyValuePair<string, object> p in jsonDict) {
			try {
				RemoteKey rk = (RemoteKey)System.Enum.Parse(typeof(RemoteKey), pre + p.Key);
				if (RemoteDict[rk] is string) {
					// Each JSON value is turned into text and parsed into the stored type, so 3
					// can fill an int key and 0.5 a float key.
					RemoteDict[rk] = p.Value.ToString();
				} else if (RemoteDict[rk] is float) {
					RemoteDict[rk] = float.Parse(p.Value.ToString());
				} else if (RemoteDict[rk] is int) {
					RemoteDict[rk] = int.Parse(p.Value.ToString());
				}
			} catch (Exception e) {
				Debug.Log("Invalid key: " + pre + p.Key);
				Debug.Log("ex: " + e);
			}
		}
	}

	public static string GetString(RemoteKey key)
	{
		return instance.RemoteDict[key] as string;
	}

	public static float GetFloat(RemoteKey key)
	{
		return (float)instance.RemoteDict[key];
	}

	public static int GetInt(RemoteKey key)
	{
		return (int)instance.RemoteDict[key];
	}

	public static bool GetBool(RemoteKey key)
	{
		// Only exactly 1 counts as true; 0, 2 or -1 all read as false.
		return GetInt(key) == 1;
	}

	public static JSONObject GetJson(RemoteKey key)
	{
		return new JSONObject(instance.RemoteDict[key] as string);
	}

	public static int[] GetIntArray(RemoteKey key, char separator = ',', int[] def = null)
	{
		// Any piece that fails to parse returns def instead of a partial array; "1,2,3" gives
		// {1,2,3}, while "1,,3" returns def.
		try {
			string[] strs = GetString(key).Split(separator);
			int[] results = new int[strs.Length];
			for (int i = 0; i < strs.Length; i++) {
				results[i] = int.Parse(strs[i]);
			}
			return results;
		} catch (Exception e) {
			Debug.Log("ex: " + e);
			return def;
		}
	}

	public static float[] GetFloatArray(RemoteKey key, char separator = ',', float[] def = null)
	{
		try {
			string[] strs = GetString(key).Split(separator);
			float[] results = new float[strs.Length];
			for (int i = 0; i < strs.Length; i++) {
				results[i] = float.Parse(strs[i]);
			}
			return results;
		} catch (Exception e) {
			Debug.Log("ex: " + e);
			return def;
		}
	}

	public static string[] GetStringArray(RemoteKey key)
	{
		string str = GetString(key);
		Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;
		// Returns the JSON object's values in the dictionary's enumeration order, dropping the
		// keys.
		string[] results = new string[dict.Count];
		int i = 0;
		foreach (KeyValuePair<string, object> p in dict) {
			results[i] = p.Value.ToString();
			i++;
		}
		return results;
	}
}
