/*
 * Kept-alive UI singleton that holds the sprite atlases, the popup parent and the gold label. It
 * also opens popups by name. ShowPopup loads a prefab from Resources/Prefabs/Popup after a delay,
 * places it under popupParent stretched to fill it, and then calls the Init of the matching popup
 * component. The Escape key goes through this same path to open the pause popup. The rest are
 * helpers: gold refresh, overlay toggle, file copy, store URL, colour conversion and random
 * values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using System.IO;

public class UISupport : MonoBehaviour
{
    public static UISupport Instance;

    [SerializeField]
    public SpriteAtlas uiAtlas;
    [SerializeField]
    public SpriteAtlas fragAtlas;
    public Transform popupParent;
    public const string POPUP_PAUSE = "PauseGame";
    public const string POPUP_NOTICE_MESSAGE = "NoticeMessage";
    public const string POPUP_SYSTEM_MESSAGE = "SystemMessage";
    public const string POPUP_NOT_ENOUGH_GOLD = "NotEnoughGold";
    public const string POPUP_FORCE_UPDATE = "ForceUpdate";
    public const string POPUP_RATE_US = "RateUs";
    public Camera uiCamera;

    public GameObject header;
    public Transform goldBar;
    public Text lbGold;

    [HideInInspector]
    public bool isSkipUpdateValue = false;

    public bool isPausePopupShow = false;
    public bool isNeedGameResume = false;

    public GameObject objAdsSupport;


    private void Awake()
    {
        // Only the first instance is kept across scene loads; a later copy destroys itself.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }

    private void Update()
    {
        // The back key opens the pause popup.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowPopup(POPUP_PAUSE, 0);
        }
    }

    public void UpdateCurrency()
    {
        // The flag skips exactly one refresh: it is cleared and the label keeps its old text until
        // the next call.
        if (isSkipUpdateValue == true)
        {
            isSkipUpdateValue = false;
            return;
        }
        lbGold.text = PlayerData.GetInt(DataType.Gold).ToString();
    }

    public void ShowNoticeMessage(string message)
    {
        GameObject clone = Instantiate(Resources.Load<GameObject>("Prefabs/Popup/NoticeMessage"), Vector3.zero, Quaternion.identity);
        // SetParent keeps the world transform by default, so local scale and position are reset
        // afterwards. StretchAll with a zero sizeDelta then makes the message fill popupParent.
        clone.transform.SetParent(popupParent);
        clone.transform.localScale = Vector3.one;
        clone.transform.localPosition = Vector3.zero;
        clone.GetComponent<RectTransform>().SetAnchor(AnchorPresets.StretchAll);
        clone.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);

        NoticeMessage noticeMessage = clone.GetComponent<NoticeMessage>();
        noticeMessage.Init();
        noticeMessage.ShowMessage(message);
    }

    public void ShowPopup(string name, float delay)
    {
        StartCoroutine(_ShowPopup(name, delay));
    }

    private IEnumerator _ShowPopup(string name, float delay)
    {
        // WaitForSeconds counts scaled time, so a positive delay does not elapse while
        // Time.timeScale is 0.
        yield return new WaitForSeconds(delay);
        // Resources.Load returns null for an unknown name, and Instantiate then throws.
        GameObject clone = Instantiate(Resources.Load<GameObject>("Prefabs/Popup/" + name), Vector3.zero, Quaternion.identity);
        clone.transform.SetParent(popupParent);
        // The popup is parented at scale 0. Names with no case below (NoticeMessage,
        // SystemMessage) get no Init call here.
        clone.transform.SetScale(0);
        clone.transform.localPosition = Vector3.zero;
        clone.GetComponent<RectTransform>().SetAnchor(AnchorPresets.StretchAll);
        clone.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
        // The prefab must have a direct child named "Window"; otherwise Find returns null and this
        // line throws.
        clone.transform.Find("Window").localPosition = Vector3.zero;
        switch (name)
        {
            case POPUP_PAUSE:
                // The pause popup is always instantiated, but it is initialized only while
                // isPausePopupShow is false; otherwise the copy is destroyed.
                if (isPausePopupShow == false)
                {
                    PauseGame pause = clone.GetComponent<PauseGame>();
                    pause.Init();
                }
                else
                {
                    Destroy(clone);
                }
                yield break;
            case POPUP_NOT_ENOUGH_GOLD:
                NotEnoughGold notEnoughGold = clone.GetComponent<NotEnoughGold>();
                notEnoughGold.Init();
                break;
            case POPUP_FORCE_UPDATE:
                clone.GetComponent<ForceUpdate>().Init();
                break;
            case POPUP_RATE_US:
                clone.GetComponent<RateUs>().Init();
                break;
        }
    }

    public void ShowOverlay()
    {
        objAdsSupport.gameObject.SetActive(true);
    }

    public void HideOverlay()
    {
        objAdsSupport.gameObject.SetActive(false);
    }

    public void OnPayItemFinish(ShopItem item)
    {

    }

    static public string GetStreamingPath()
    {
        string path = Application.streamingAssetsPath + "/";

        path = "jar:file://" + Application.dataPath + "!/assets/";
        return path;
    }

    static public string GetPersistentPath()
    {
        string path = Application.persistentDataPath + "/";
        path = Application.persistentDataPath + "/";
        return path;
    }

    public void CopyFile(string sourcePath, string desPath)
    {
        StartCoroutine(_CopyFile(sourcePath, desPath));
    }

    IEnumerator _CopyFile(string sourcePath, string desPath)
    {
        Debug.Log(sourcePath);
        // sourcePath must be absolute, because a relative path makes new Uri throw
        // UriFormatException.
        System.Uri uri = new System.Uri(sourcePath);
        WWW www = new WWW(uri.AbsoluteUri);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Copy file from " + sourcePath + " to " + desPath);
            // Creates or overwrites desPath. Failures are only logged, and the caller gets no
            // signal when the copy finishes.
            System.IO.File.WriteAllBytes(desPath, www.bytes);
        }
    }

    static public string GetAppUrl()
    {
        string appUrl = string.Empty;

        string appUrlFormat = "http://play.google.com/store/apps/details?id={0}";

        // With an identifier of a.b.c, the result ends in "?id=a.b.c".
        appUrl = appUrlFormat.Replace("{0}", Application.identifier);

        return appUrl;
    }

    public void DestroyGOByTag(string tag)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
        if (objs.Length >= 1)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Destroy(objs[i]);
            }
        }
    }

    public Color GetRGBColor(float R, float G, float B, float A)
    {
        // Converts 0 to 255 channel values to Unity's 0 to 1 range. For example (255, 128, 0, 255)
        // gives (1, about 0.502, 0, 1).
        return new Color(R / 255, G / 255, B / 255, A / 255);
    }

    public bool RandomByPercent(int percent)
    {
        // The int overload excludes 100, so ran is between 0 and 99. A percent of 30 is true for
        // 30 of those 100 values; 0 or less is never true, and 100 or more is always true.
        int ran = Random.RandomRange(0, 100);
        if (ran < percent)
        {
            return true;
        }
        return false;
    }

    public float FloadRandom(float min, float max)
    {
        // The arguments are floats, so the float overload is used and the result is any float
        // between min and max, not a multiple of 0.01.
        return (((float)Random.RandomRange(min * 100, max * 100)) / 100.0f);
    }
}
