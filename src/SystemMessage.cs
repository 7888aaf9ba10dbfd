/*
 * Popup that shows the text passed to Init, with close and copy buttons; ShowMessage replaces the
 * text later and also logs it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemMessage : PopupUI
{
    public static SystemMessage instance;

    Text lbMessage;

    Button btnCopy;
    Button btnCloseSub;

    public void Init(string message)
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        Debug.Log("Vao day ko?");
        lbMessage = window.Find("Message").gameObject.GetComponent<Text>();
        lbMessage.text = message;

        btnCloseSub = window.Find("BtnClose").gameObject.GetComponent<Button>();
        btnCloseSub.onClick.AddListener(BtnCloseSub_Click);

        btnCopy = window.Find("BtnCopy").gameObject.GetComponent<Button>();
        btnCopy.onClick.AddListener(BtnCopy_Click);

        ShowPopup();
    }

    public void ShowMessage(string mess)
    {
        Debug.Log(mess);
        lbMessage.text = mess;
    }

    void BtnCloseSub_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        Close();
    }

    void BtnCopy_Click()
    {
        // Puts the label's current text on the system clipboard, then hides the copy button so it
        // works once for this popup.
        GUIUtility.systemCopyBuffer = lbMessage.text;
        btnCopy.gameObject.SetActive(false);
    }
}
