/*
 * Shows an update prompt. Its Update button opens the app's store page, built from the application
 * identifier, and the remote ForceUpdate value decides whether its close button is visible. Init
 * must run first: it sets up the window through the PopupUI base, wires both buttons, hides the
 * shared header and starts the opening animation. Both click handlers turn the header back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceUpdate : PopupUI
{
    public static ForceUpdate instance;

    Button btnUpdate;

    Button btnCloseSub;

    Text lbMessage;

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        btnUpdate = window.Find("BtnUpdate").gameObject.GetComponent<Button>();
        btnCloseSub = window.Find("BtnClose").gameObject.GetComponent<Button>();

        btnUpdate.onClick.AddListener(BtnUpdate_Click);
        btnCloseSub.onClick.AddListener(BtnCloseSub_Click);

        UISupport.Instance.header.gameObject.SetActive(false);

        // A value of 1 shows the close button and 2 hides it; any other value leaves the button as
        // the scene set it.
        int forceUpdate = RemoteCfg.GetInt(RemoteKey.ForceUpdate);

        if(forceUpdate == 1) // Hien thi nut close
        {
            btnCloseSub.gameObject.SetActive(true);
        }
        else if(forceUpdate == 2)
        {
            btnCloseSub.gameObject.SetActive(false);
        }

        ShowPopup();
    }

    void BtnUpdate_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);

        UISupport.Instance.header.gameObject.SetActive(true);
        string url = GetAppUrl();

        // The popup stays open after the store page is opened, so the player can press Update
        // again.
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    void BtnCloseSub_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.header.gameObject.SetActive(true);
        Close();
    }

    public static string GetAppUrl()
    {
        string result = string.Empty;
        const string url = "http://play.google.com/store/apps/details?id={0}";
        // The app's identifier replaces the "{0}" placeholder, giving the store details page for
        // this app.
        result = url.Replace("{0}", Application.identifier);
        return result;
    }
}
