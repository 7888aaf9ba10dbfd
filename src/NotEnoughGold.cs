/*
 * Offers extra gold for watching a rewarded video. Init shows the remote-configured amount on the
 * button, a click requests the MORE_GOLD video, and OnAdsDone adds that amount to the stored gold
 * and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughGold : PopupUI
{
    public static NotEnoughGold instance;

    Button btnMoreGold;

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }

        SettingWindow();

        btnMoreGold = window.Find("BtnMoreGold").gameObject.GetComponent<Button>();
        btnMoreGold.transform.Find("Value").gameObject.GetComponent<Text>().text = RemoteCfg.GetInt(RemoteKey.EndGameMoreGold).ToString();

        btnMoreGold.onClick.AddListener(BtnMoreGold_Click);

        ShowPopup();
    }

    void BtnMoreGold_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("more_gold");
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.MORE_GOLD, null, true, null);
    }

    public void OnAdsDone()
    {
        // Reads the remote value again, so the gold given matches the label only if the config is
        // unchanged since Init.
        PlayerData.SetGold(PlayerData.GetGold() + RemoteCfg.GetInt(RemoteKey.EndGameMoreGold));
        Close();
    }
}
