/*
 * Shows a gold reward popup and pays out the reward. Init stores the amount and whether the reward
 * is time-based, then picks which buttons appear. Claim adds the gold at once. The x2 button only
 * requests a reward video; OnAdsDone, called from outside, adds double. Both payout paths end in
 * RunEarnAnimation, which locks the buttons, launches one flying coin per 50 gold and closes the
 * popup afterwards. earnGold and earnCoinByTime are shared between Init and the payout paths, so
 * Init must run before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EarnCoin : SettingUI
{
	/// <summary>
	/// Only the first Awake sets this, so later instances keep pointing at the first popup.
	/// </summary>
	public static EarnCoin Instance;

    public Button btnX2Gold;
    public Button btnClaim;
    public Button btnClaimSolo;
    public Text lbGold;
    public Image sprBigGold;
    /// <summary>
    /// Set by Init and read by both payout paths; OnAdsDone doubles it.
    /// </summary>
    int earnGold;

    public Button btnHome;
    bool earnCoinByTime;

    // Use this for initialization
    void Awake()
    {
		if (Instance == null) {
			Instance = this;
		}
        SettingWindow();

        btnHome.onClick.AddListener(BtnHome_Click);
        btnX2Gold.onClick.AddListener(BtnX2Gold_Click);
        btnClaim.onClick.AddListener(BtnClaim_Click);
        btnClaimSolo.onClick.AddListener(BtnClaim_Click);
    }

    public void Init(int gold, bool isEarnCoinByTime = false)
    {
        earnCoinByTime = isEarnCoinByTime;
        earnGold = gold;
        lbGold.text = gold.ToString();
        // Re-enables the buttons that RunEarnAnimation disabled when this popup was last used.
        btnX2Gold.interactable = btnClaim.interactable = btnClaimSolo.interactable = true;

        // Time-based rewards offer Home, Claim and, only when the remote ActiveAds flag is true,
        // x2. Other rewards offer only the solo claim button.
        if (isEarnCoinByTime) {
            btnHome.gameObject.SetActive(true);
            if (RemoteCfg.GetBool(RemoteKey.ActiveAds)) {
                btnX2Gold.gameObject.SetActive(true);
            } else {
                btnX2Gold.gameObject.SetActive(false);
            }
            btnClaim.gameObject.SetActive(true);
			btnClaimSolo.gameObject.SetActive(false);
        } else {
            btnHome.gameObject.SetActive(false);
            btnX2Gold.gameObject.SetActive(false);
            btnClaim.gameObject.SetActive(false);

            btnClaimSolo.gameObject.SetActive(true);
        }

        ShowUI();
    }

    void BtnHome_Click()
    {
        BtnClose_Click();
    }

	void BtnX2Gold_Click() {
		SoundManager.instance.Play(SoundKey.CLICK);
		AnalyticHelper.Button_Click("earn_gold_x2");
        
		// No gold is added here; the payout happens in OnAdsDone once the ad reports completion.
		AdsManager.instance.ShowRewardAds(VIDEOREWARD.X2_GOLD, null, true);
	}

	/// <summary>
	/// Pays twice the stored amount, so Init(120) followed by a finished ad adds 240 gold and
	/// animates 240 / 50 = 4 coins.
	/// </summary>
	public void OnAdsDone() {
		UISupport.Instance.isSkipUpdateValue = true;
        PlayerData.SetGold(PlayerData.GetGold() + earnGold * 2);
        if (earnCoinByTime) {
            PlayerData.UpdateEarnCoinByTime();
        }
		SoundManager.instance.Play(SoundKey.COINS);

        RunEarnAnimation(earnGold * 2);
	}

	void BtnClaim_Click()
	{
		SoundManager.instance.Play(SoundKey.CLICK);
		AnalyticHelper.Button_Click("earn_gold_claim");
        
        UISupport.Instance.isSkipUpdateValue = true;
        PlayerData.SetGold(PlayerData.GetGold() + earnGold);
        if (earnCoinByTime) {
			PlayerData.UpdateEarnCoinByTime();
		}
		SoundManager.instance.Play(SoundKey.COINS);

		RunEarnAnimation(earnGold);
	}

	/// <summary>
	/// The reward buttons stay disabled until the next Init, so a second tap can't add the reward
	/// again. Any exception is swallowed. If one is thrown before AutoClose is started, the popup
	/// stays open.
	/// </summary>
	void RunEarnAnimation(int gold) {
        btnX2Gold.interactable = btnClaim.interactable = btnClaimSolo.interactable = false;
        try {
            var sourcePosStar = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.goldBar.position));
            Vector3 targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(sprBigGold.transform.position));

            // Integer division sets the coin count: 120 gold gives 2 coins, and 40 gold gives
            // none, so only the 0.5 s close delay remains.
            int count = gold / 50;
            for (int i = 0; i < count; i++) {
                // Coin i starts after i * 0.25 s. The gold-bar position goes in first and the
                // big-gold sprite second, and FlatEffect starts each coin at its second argument,
                // so coins fly from the sprite to the gold bar.
                StartCoroutine(_RunEarnAnimation(sourcePosStar, targetPos, UISupport.Instance.goldBar, Currency.GOLD, i * 0.25f));
            }

            // Closes 0.5 s after the last coin starts; with 2 coins that is at 2 * 0.25 + 0.5 =
            // 1.0 s.
            StartCoroutine(AutoClose(count * 0.25f + 0.5f));
        } catch (System.Exception) {
            
        }
    }

    /// <summary>
    /// Waits for the stagger delay, then hands the flight to FlatEffect with the gold bar as the
    /// bar to update.
    /// </summary>
    IEnumerator _RunEarnAnimation(Vector3 targetPos, Vector3 sourcePos, Transform targetBar, Currency currency, float delay) {
		yield return new WaitForSeconds(delay);
		FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.goldBar, Currency.GOLD);
	}

	/// <summary>
	/// Closes the popup once the whole animation sequence has had time to run.
	/// </summary>
	IEnumerator AutoClose(float delay) {
		yield return new WaitForSeconds(delay);

		Close();
	}
}
