/*
 * Popup that sets up its window through the PopupUI base, finds the "4.BtnBuyNow" button, attaches
 * BtnBuyNow_Click to it and plays the opening animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveADS : PopupUI
{
    public static RemoveADS instance;

    Button btnBuyNow;

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        btnBuyNow = window.Find("4.BtnBuyNow").gameObject.GetComponent<Button>();

        btnBuyNow.onClick.AddListener(BtnBuyNow_Click);

        ShowPopup();
    }

    void BtnBuyNow_Click()
    {
    }
}
