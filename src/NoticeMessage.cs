/*
 * Message popup that shows either a localized string, looked up by a NoticeMessageId name, or raw
 * text. The close handler chooses any extra action by comparing the shown text with known
 * messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeMessage : PopupUI
{
    public static NoticeMessage instance;

    Text lbMessage;

    Button btnCloseSub;

    NoticeMessageId messageId;

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        lbMessage = window.Find("Message").gameObject.GetComponent<Text>();
        // Init leaves the label empty; a ShowMessage overload fills it afterwards.
        lbMessage.text = string.Empty;

        btnCloseSub = window.Find("BtnClose").gameObject.GetComponent<Button>();
        btnCloseSub.onClick.AddListener(BtnCloseSub_Click);

        ShowPopup();
    }

    public void ShowMessage(NoticeMessageId Id)
    {
        messageId = Id;
        // The enum member's name is the localization key; for example, NOT_ENOUGH_LIVE looks up
        // "NOT_ENOUGH_LIVE".
        lbMessage.text = LocalizationManager.instance.GetString(messageId.ToString());
    }

    public void ShowMessage(string mess)
    {
        // Raw text sets NONE, which sends the close handler to the text comparisons below.
        messageId = NoticeMessageId.NONE;
        lbMessage.text = mess;
    }

    void BtnCloseSub_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);

        // Texts are compared with the strings localized now, and "VideoError:" is matched anywhere
        // in the text.
        if (messageId == NoticeMessageId.NONE)
        {
            if (lbMessage.text == "IMPORT FILE DONE!")
            {
                Close();
            }
            else if (lbMessage.text == LocalizationManager.instance.GetString("REWARD_VIDEO_UNAVAILABLE") || lbMessage.text == LocalizationManager.instance.GetString("REWARD_VIDEO_SKIP") || lbMessage.text.Contains("VideoError:"))
            {
                // After a failed or skipped rewarded video, the continue-play countdown is
                // restarted if that window is open (there is none outside a game).
                if (ContinuePlay.Instance && ContinuePlay.Instance.window.gameObject.activeSelf)
                {
                    ContinuePlay.Instance.objBomFire.SetActive(true);
                    ContinuePlay.Instance.isCount = true;
                }
                Close();
            }
            else if (lbMessage.text == LocalizationManager.instance.GetString("DOWNLOAD_ERROR") || lbMessage.text == LocalizationManager.instance.GetString("DISK_FULL") || lbMessage.text == LocalizationManager.instance.GetString("READ_ERROR"))
            {
                // Download, disk-full and read errors send the player back to the Home scene as
                // well as closing the popup.
                Application.LoadLevel("Home");
                Close();
            }
            else
            {
                Close();
            }
        }
        else
        {
            // Every id, listed or not, currently just closes the popup.
            switch (messageId)
            {
                case NoticeMessageId.NOT_ENOUGH_LIVE:
                    Close();
                    break;
                default:
                    Close();
                    break;
            }
        }
    }
}
