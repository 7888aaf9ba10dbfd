/*
 * Rate-us popup whose three buttons record the answer in PlayerPrefs under RATE_US_IS_DONE: rating
 * or "don't ask" store 99, and "later" adds one. CheckAndOpenRate opens the popup only while that
 * value is 0 or 1, so choosing "later" each time lets it appear at most twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUs : PopupUI
{
    public static RateUs instance;

    Button btnRateNow;

    Button btnRateLater;

    Button btnDontAsk;

    Text lbMessage;

    void Start()
    {

    }

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        lbMessage = window.Find("Message").gameObject.GetComponent<Text>();
        // Two localized lines are joined with a newline.
        lbMessage.text = LocalizationManager.instance.GetString("RATE_US_TEXT_1") + "\n" + LocalizationManager.instance.GetString("RATE_US_TEXT_2");

        btnRateNow = window.Find("BtnYes").gameObject.GetComponent<Button>();
        btnRateLater = window.Find("BtnNo").gameObject.GetComponent<Button>();
        btnDontAsk = window.Find("DontAsk").gameObject.GetComponent<Button>();

        btnRateNow.onClick.AddListener(Rate);
        btnRateLater.onClick.AddListener(RateLater);
        btnDontAsk.onClick.AddListener(DontAsk);

        // The header is hidden while the popup is open, and each button handler turns it back on.
        UISupport.Instance.header.gameObject.SetActive(false);

        ShowPopup();
    }

    public void DontAsk()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
            
        UISupport.Instance.header.gameObject.SetActive(true);
        PlayerPrefs.SetInt(Constants.RATE_US_IS_DONE, 99);
        Close();
    }

    public void Rate()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.header.gameObject.SetActive(true);
        Open_RateUs();
        Close();
    }

    public void RateLater()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.header.gameObject.SetActive(true);
        // For example, 0 becomes 1, which CheckAndOpenRate still accepts; a second "later" makes
        // 2, which it rejects.
        PlayerPrefs.SetInt(Constants.RATE_US_IS_DONE, PlayerPrefs.GetInt(Constants.RATE_US_IS_DONE, 0)+ 1);
        Close();
    }

    public void Open_RateUs()
    {
        string url = GetAppUrl();

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
        // Stores 99 after opening the store page, so CheckAndOpenRate never shows the popup again.
        PlayerPrefs.SetInt(Constants.RATE_US_IS_DONE, 99);
        AnalyticHelper.Button_Click("rate_us");
    }

    public static void CheckAndOpenRate()
    {
        bool case0 = (PlayerPrefs.GetInt(Constants.RATE_US_IS_DONE, 0)==0);
        bool case1 = (PlayerPrefs.GetInt(Constants.RATE_US_IS_DONE, 0) == 1);
        if (case0 || case1)
        {
            UISupport.Instance.ShowPopup(UISupport.POPUP_RATE_US, 0);
        }
    }

    public static string GetAppUrl()
    {
        string result = string.Empty;
        const string url = "http://play.google.com/store/apps/details?id={0}";
        result = url.Replace("{0}", Application.identifier);
        return result;
    }
}
