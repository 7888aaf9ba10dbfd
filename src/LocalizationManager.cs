using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key, read from Resources/Localization (a flat JSON object of key and English text).
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    Dictionary<string, object> texts = new Dictionary<string, object>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Load();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null)
        {
            Debug.LogError("Localization file not found");
            return;
        }
        Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
        if (dict != null)
        {
            texts = dict;
        }
    }

    /// <summary>
    /// The text for key, or the key itself when there is none.
    /// </summary>
    public string GetString(string key)
    {
        object value;
        if (key != null && texts.TryGetValue(key, out value) && value != null)
        {
            return value.ToString();
        }
        return key;
    }
}
