/*
 * Pause popup that sets UISupport.isPausePopupShow while open; either button clears it. Exit quits
 * the application on the home screen, or resets the game and returns to Home while a game is
 * running, then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseGame : PopupUI
{
    public static PauseGame instance;

    Button btnResume;

    Button btnExit;

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        btnResume = window.Find("BtnResume").gameObject.GetComponent<Button>();
        btnExit = window.Find("BtnExit").gameObject.GetComponent<Button>();

        btnResume.onClick.AddListener(BtnResume_Click);
        btnExit.onClick.AddListener(BtnExit_Click);

        ShowPopup();

        UISupport.Instance.isPausePopupShow = true;
    }

    public void BtnResume_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);

        UISupport.Instance.isPausePopupShow = false;

        if (HomeController.Instance)
        {

        }
        else if (GameController.Instance)
        {
            if (UISupport.Instance.isNeedGameResume)
            {
            }
        }

        Close();
    }

    void BtnExit_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);

        UISupport.Instance.isPausePopupShow = false;

        // Unity's null check is false for a destroyed object, so once the home scene is gone this
        // falls through to the game check.
        if (HomeController.Instance)
        {
            Debug.Log("Quit App");

            Application.Quit();
        }
        else if (GameController.Instance)
        {
            // The game values are reset before the Home scene is loaded.
            GameController.Instance.ResetValue();
            Application.LoadLevel("Home");
        }

        Close();
    }
}
