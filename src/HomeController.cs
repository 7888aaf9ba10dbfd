/*
 * Drives the home screen. Start wires the menu buttons, fills the level and score labels, stops
 * any playing music and loads a default track, and opens the force-update popup when remote config
 * asks for it. Update runs two timers against the stored gift time. Once a second it refreshes the
 * countdown label, and every two seconds, once the gift time has passed, it shows the ready marker
 * and shakes the gift button. The shop, settings, gift and no-ads buttons hand off to other
 * singletons, and Shake runs a coroutine that jitters a transform's z rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class HomeController : MonoBehaviour
{
    public static HomeController Instance;

    public Button btnPlay;
    public Button btnShop;
    public Button btnNoAds;
    public Button btnGift;
    public Button btnSettings;

    public Text lbLevel;
    public Text lbScore;

    public Text lbGiftTimer;
    public GameObject objGiftReady;

    /// <summary>
    /// Both counters add frame time on their own: checkEarnTimer resets at 2 seconds and timer at 1
    /// second.
    /// </summary>
    float checkEarnTimer;
    float timer;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        GSetting.CurrLevel = PlayerData.GetCurrentLevel();

        btnPlay.onClick.AddListener(BtnPlay_Click);
        btnShop.onClick.AddListener(BtnShop_Click);
        btnNoAds.onClick.AddListener(BtnNoAds_Click);
        btnGift.onClick.AddListener(BtnGift_Click);
        btnSettings.onClick.AddListener(BtnSettings_Click);

        UISupport.Instance.header.SetActive(true);
        UISupport.Instance.UpdateCurrency();

        // The stored level is shown one-based, so a stored 0 reads "LEVEL 1".
        lbLevel.text = "LEVEL " + (PlayerData.GetCurrentLevel() + 1);
        lbScore.text = "SCORE " + PlayerData.GetMaxScore();
        
        if (SuperpoweredSDK.Instance.IsPlaying())
        {
            SuperpoweredSDK.Instance.SmoothStop(0.5f);
        }

        if (!SuperpoweredSDK.Instance.IsReady())
        {
            // Loads "Songs/0.mp3" from the streaming path only when nothing is ready to play yet.
            SuperpoweredSDK.Instance.LoadMusic(UISupport.GetStreamingPath() + "Songs/" + "0" + ".mp3", false, true);
        }

        // Both 1 and 2 open the popup; ForceUpdate then uses the same value to decide whether it
        // can be closed.
        if (RemoteCfg.GetInt(RemoteKey.ForceUpdate) == 1 || RemoteCfg.GetInt(RemoteKey.ForceUpdate) == 2)
        {
            UISupport.Instance.ShowPopup(UISupport.POPUP_FORCE_UPDATE, 0);
        }

        // GetEarnCoinByTime is compared with the current time in DTimeToUTime units, so it holds
        // the moment the next gift is ready; before that moment the ready marker starts hidden.
        if (PlayerData.DTimeToUTime(DateTime.Now) < PlayerData.GetEarnCoinByTime())
        {
            objGiftReady.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        checkEarnTimer += Time.deltaTime;
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer = 0f;
            // Once the gift time has passed, the label reads "00:00"; showing the ready marker is
            // left to the two-second check below.
            if (PlayerData.DTimeToUTime(DateTime.Now) > PlayerData.GetEarnCoinByTime())
            {
                lbGiftTimer.text = "00:00";
            }
            else
            {
                // Remaining time, truncated to whole units; for example, a gift 125 seconds away
                // shows "02:05".
                int time = (int)(PlayerData.GetEarnCoinByTime() - PlayerData.DTimeToUTime(DateTime.Now));
                lbGiftTimer.text = TimeToString(time);

                objGiftReady.SetActive(false);
                // Puts the gift button back to zero rotation, so it is not left tilted by a shake
                // while the gift is not ready.
                btnGift.transform.SetRotation(Vector3.zero, Space.Self);
            }
        }

        // A ready gift shows the marker again and starts a new 0.75-second shake every two
        // seconds, so the button shakes in bursts while the gift stays ready.
        if (checkEarnTimer >= 2F)
        {
            checkEarnTimer = 0F;

            if (PlayerData.DTimeToUTime(DateTime.Now) > PlayerData.GetEarnCoinByTime())
            {
                objGiftReady.SetActive(true);
                Shake(btnGift.transform, 0.75f);
            }
        }
    }

    /// <summary>
    /// Expects a non-negative count of seconds; the only caller passes the time left before the
    /// gift.
    /// </summary>
    string TimeToString(int time)
    {
        // Example: 3725 seconds gives h=1, m=2, s=5 and shows "01:02"; under an hour, 125 seconds
        // gives h=0 and shows minutes and seconds, "02:05".
        int h = time / 3600;                     // Int division
        int m = (time - h * 3600) / 60;          // Int division
        int s = time - h * 3600 - m * 60;

        string result = string.Empty;

        // Hours and minutes while an hour or more is left; minutes and seconds under an hour.
        if (h <= 0)
        {
            if (m < 10)
                result += "0" + m.ToString();
            else
                result += m.ToString();

            result += ":";

            if (s < 10)
                result += "0" + s.ToString();
            else
                result += s.ToString();
        }
        else
        {
            if (h < 10)
                result += "0" + h.ToString();
            else
                result += h.ToString();

            result += ":";

            if (m < 10)
                result += "0" + m.ToString();
            else
                result += m.ToString();
        }

        return result;
    }

    public void OnNoAdsIAPDone()
    {
        Debug.Log("Home - Remove Ads!!!");
        // Clears the stored ads flag; BtnNoAds_Click checks this flag and only plays the click
        // sound once it is off.
        PlayerData.SetAdsOn(false);
    }

    void ShowCanEarnCoin()
    {
        objGiftReady.SetActive(true);
        Shake(btnGift.transform, 0.75f);
    }

    void BtnPlay_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_play");

        Application.LoadLevel("Game");
    }

    void BtnShop_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_shop");

        CannonShop.Instance.Init(false);
    }

    void BtnNoAds_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);

        if(!PlayerData.GetAdsOn())
        {
            return;
        }

        AnalyticHelper.Button_Click("home_no_ads");

        // Buys the first shop item whose EarnType is NOADS and stops searching; if there is no
        // such item, nothing is bought.
        for (int i = 0; i < GSetting.ListShopItem.Count; i++)
        {
            if (GSetting.ListShopItem[i].EarnType == Currency.NOADS)
            {
                InAppPurchaser.instance.BuyItem(GSetting.ListShopItem[i]);
                break;
            }
        }
    }

    void BtnGift_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_gift");

        // The gift popup opens only after the gift time, with the coin count taken from remote
        // config; earlier clicks only play the sound and log the click.
        if (PlayerData.DTimeToUTime(DateTime.Now) > PlayerData.GetEarnCoinByTime())
        {
            EarnCoin.Instance.Init(RemoteCfg.GetInt(RemoteKey.EarnCoinCount), true);
        }
    }


    void BtnSettings_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_setting");
        Settings.Instance.Init();
    }

    public void Shake(Transform transform, float timer)
    {
        StartCoroutine(_Shake(transform, timer));
    }

    IEnumerator _Shake(Transform transform, float timer)
    {
        float shakeRange = 20f;
        // Each frame sets z to the saved rotation plus a new random offset between -10 and 10
        // degrees, so the offsets never add up; the saved rotation is restored at the end.
        Quaternion originalRotation = transform.rotation;
        if (timer > 0f)
        {
            float t = 0f;
            while (t < 1f)
            {
                // t reaches 1 after about timer seconds, so 0.75 shakes for roughly 0.75 s; a
                // timer of zero or less skips the loop and only restores the rotation.
                t += Time.deltaTime / timer;
                float z = UnityEngine.Random.value * shakeRange - shakeRange / 2;
                transform.eulerAngles = originalRotation.eulerAngles + new Vector3(0, 0, z);
                yield return null;
            }
        }
        transform.rotation = originalRotation;
    }
}
