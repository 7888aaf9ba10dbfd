/*
 * Popup that announces an unlocked theme or cannon, opened by EndLevel after a win. Init stores
 * the id, picks the sprite from the UI atlas by a type prefix plus the id, and closes itself after
 * 2.5 s for a theme or 4 s for a cannon. Any currency other than THEME is shown as a cannon, and
 * only cannons offer the Equip button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockItem : SettingUI
{
	public static UnlockItem Instance;
	public Currency UnlockItemType;
	public string UnlockItemid;
	public Text lbTitle;
	public GameObject objTheme;
	public Image sprTheme;
	public Image sprCannon;
	public Button btnEquip;

	/// <summary>
	/// The id from the last Init; Equip uses it.
	/// </summary>
	int currId;

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
		SettingWindow();

		btnEquip.onClick.AddListener(BtnEquip_Click);
	}
    
	public void Init(Currency currency, int id)
	{
        currId = id;

        if (currency == Currency.THEME) {
            lbTitle.text = "UNLOCKED THEME";
            objTheme.SetActive(true);
            // Atlas sprite names are "theme_" or "cannon_" followed by the numeric id.
            sprTheme.sprite = UISupport.Instance.uiAtlas.GetSprite("theme_" + id);
            sprCannon.gameObject.SetActive(false);
            btnEquip.gameObject.SetActive(false);

            StartCoroutine(AutoClose(2.5f));
        } else {
            lbTitle.text = "UNLOCKED CANNON";
            objTheme.SetActive(false);
            sprCannon.gameObject.SetActive(true);
            sprCannon.sprite = UISupport.Instance.uiAtlas.GetSprite("cannon_" + id);
            btnEquip.gameObject.SetActive(true);

            StartCoroutine(AutoClose(4.0f));
        }

        ShowUI();
	}

	/// <summary>
	/// Saves the cannon as current and applies it in the running game if there is one. The button
	/// then hides, and the popup still closes on its timer.
	/// </summary>
	void BtnEquip_Click()
	{
		PlayerData.SetCurrentCannon(currId);
		if (GameController.Instance) {
			GameController.Instance.ChangeCannon(currId);
		}

        btnEquip.gameObject.SetActive(false);
    }

	IEnumerator AutoClose(float delay)
	{
		yield return new WaitForSeconds(delay);

		Close();
	}
}
