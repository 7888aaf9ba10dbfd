/*
 * End-of-level screen. Init reads the round's score and gold from GameController, logs the result
 * and branches. On a win it grants the level's bonus rewards (song, theme, cannon, gold), staggers
 * the unlock popups, advances the level index (clamped to the last level) and saves progress. On a
 * loss it updates the max score and shows exactly one offer: buy a cannon if the player can afford
 * a locked one, otherwise more gold or remove ads. The buttons reload or replay the level, go
 * home, or start ad and purchase flows, whose results come back through OnAdsDone and OnIAPDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class EndLevel : SettingUI
{
	public static EndLevel Instance;
    public GameObject objWin;
    public GameObject objLose;

    public Text lbLevel;
    public Text lbScore;
    public Text lbWinLevel;
    public Text lbWinGold;
    public Text lbScoreLose;
    public Text lbBestScoreLose;
    public Button btnNextLevel;
    public Button btnBuyCannon;
    public Button btnMoreGold;
    public Button btnNoAds;
    public Button btnReplay;
    public Button btnShare;
    public Button btnForceNextLevel;
    public Button btnHome;

    /// <summary>
    /// Kept from Init so BtnForceNextLevel can save the same score later; it is 0 if Init never
    /// found a GameController.
    /// </summary>
    int score;
    int gold;
    int goldBonus;

    // Use this for initialization
    void Awake()
    {
		if (Instance == null) {
			Instance = this;
		}
        SettingWindow();

        btnNextLevel.onClick.AddListener(BtnNextLevel_Click);
        btnBuyCannon.onClick.AddListener(BtnBuyCannon_Click);
        btnReplay.onClick.AddListener(BtnReplay_Click);
        btnShare.onClick.AddListener(BtnShare_Click);
        btnNoAds.onClick.AddListener(BtnNoAds_Click);
        btnMoreGold.onClick.AddListener(BtnMoreGold_Click);
        btnForceNextLevel.onClick.AddListener(BtnForceNextLevel_Click);
        btnHome.onClick.AddListener(BtnHome_Click);
    }

    public void Init()
    {
        // All result handling is skipped without a GameController; the header, debug button and
        // ShowUI still run below.
        if (GameController.Instance) {
            GameController.Instance.isPlaying = false;

			// Starts a coroutine that requests an interstitial 0.5 s after the screen opens.
			StartCoroutine(CheckShowAds());

			score = GameController.Instance.GetScore();
			gold = GameController.Instance.GetGold();

			AnalyticHelper.GameResult(GSetting.CurrLevel, score, gold);

			lbScoreLose.text = score.ToString();

			if (GameController.Instance.isWin) {
				SoundManager.instance.Play(SoundKey.LEVEL_UP);

				// Counts the unlock popups queued so far so each one gets 0.25 s more delay. With
				// a new theme and a new cannon, the theme shows at 1.0 s and the cannon at 1.25 s;
				// if the theme was already owned, the cannon shows at 1.0 s.
				int i = 0;

				var bonusData = GSetting.CurrLevelData.bonusData;
				// The song is unlocked without a popup and without checking whether it is already
				// owned.
				if (bonusData.HasField("song")) {
					string song = bonusData.GetField("song").str;
                    PlayerData.UnlockSong(song);
				}
				if (bonusData.HasField("theme")) {
					// Numeric JSON fields are read as floats and truncated to int ids.
					int theme = (int)bonusData.GetField("theme").f;
					if (!PlayerData.GetUnlockedTheme().Contains(theme)) {
						PlayerData.UnlockTheme(theme);
						Unlock(Currency.THEME, theme, 1f + i * 0.25f);
						i++;
					}
				}
				if (bonusData.HasField("cannon")) {
					int cannon = (int)bonusData.GetField("cannon").f;
					if (!PlayerData.GetUnlockedCannon().Contains(cannon)) {
						PlayerData.UnlockCannon(cannon);
						Unlock(Currency.CANNON, cannon, 1f + i * 0.25f);
						i++;
					}
				}
				// The bonus gold is credited at once; the label shows it, or "0" when the level
				// has no gold bonus.
				if (bonusData.HasField("gold")) {
					goldBonus = (int)bonusData.GetField("gold").f;
					lbWinGold.text = goldBonus.ToString();
                    PlayerData.SetGold(PlayerData.GetGold() + goldBonus);
                } else {
					lbWinGold.text = "0";
				}

				// The index is clamped to the last level. With 10 levels, winning level index 9
				// gives 10, which is clamped back to 9, so the last level repeats.
				GSetting.CurrLevel++;
				if (GSetting.CurrLevel > GSetting.ListLevelData.Count - 1) {
					GSetting.CurrLevel = GSetting.ListLevelData.Count - 1;
				}

				// Progress is saved only when the new index passes the stored one. Winning an
				// earlier level again leaves the stored level, score and max score untouched.
				if (GSetting.CurrLevel > PlayerData.GetInt(DataType.CurrentLevel)) {
					PlayerData.SetCurrentLevel(GSetting.CurrLevel);
					PlayerData.SetCurrentScore(score);	
					if (score > PlayerData.GetMaxScore()) {
						PlayerData.SetMaxScore(score);
					}
				}

                // The stored index is zero-based, so level index 4 is shown as 5.
                lbWinLevel.text = (GSetting.CurrLevel + 1).ToString();
				Debug.Log(GSetting.CurrLevel);

				objWin.SetActive(true);
				objLose.SetActive(false);

				RateUs.CheckAndOpenRate();
			} else {
				SoundManager.instance.Play(SoundKey.DEFEAT);
				if (score > PlayerData.GetMaxScore()) {
					PlayerData.SetMaxScore(score);
				}

				objWin.SetActive(false);
				objLose.SetActive(true);

				// The lose labels show the saved level and the saved best score, not this round's
				// values.
				lbLevel.text = "LEVEL " + (PlayerData.GetCurrentLevel() + 1);
				lbScore.text = "SCORE " + PlayerData.GetMaxScore();

				// All three offers are hidden first. The branches below then turn exactly one back
				// on.
				btnBuyCannon.gameObject.SetActive(false);
				btnMoreGold.gameObject.SetActive(false);
				btnNoAds.gameObject.SetActive(false);

				bool isHaveBuyCannon = false;
				// Stops at the first shop item that gives a not-yet-unlocked cannon and has a GOLD
				// price the player can pay. Enum.Parse throws if a priceType string is not a
				// Currency name.
				for (int i = 0; i < GSetting.ListShopItem.Count; i++) {
					if ((GSetting.ListShopItem[i].EarnType == Currency.CANNON) && 
                        !PlayerData.GetUnlockedCannon().Contains((int)GSetting.ListShopItem[i].Earn)) {
						for (int j = 0; j < GSetting.ListShopItem[i].Price.Count; j++) {
							var priceType = (Currency)System.Enum.Parse(typeof(Currency), GSetting.ListShopItem[i].Price[j].GetField("priceType").str);
							int price = (int)GSetting.ListShopItem[i].Price[j].GetField("price").f;

							if (priceType == Currency.GOLD && PlayerData.GetGold() >= price) {
								isHaveBuyCannon = true;
								break;
							}
						}

						if (isHaveBuyCannon) {
							break;
						}
					}
				}

				if (isHaveBuyCannon) {
					btnBuyCannon.gameObject.SetActive(true);
				} else {
					// The more-gold amount label is filled before the choice below, because more
					// gold is the fallback in most branches.
					btnMoreGold.transform.Find("Value").gameObject.GetComponent<Text>().text = RemoteCfg.GetInt(RemoteKey.EndGameMoreGold).ToString();

                    // The remote percentage is passed to RandomByPercent. Its result decides
                    // between more gold and remove ads, but only while ads are on.
                    var showMoreGold = UISupport.Instance.RandomByPercent(RemoteCfg.GetInt(RemoteKey.RandomShowMoreGold));
                    if (PlayerData.GetAdsOn()) {
                        if (showMoreGold) {
                            btnMoreGold.gameObject.SetActive(true);
                        } else {
                            // show No Ads
                            ShopItem removeAds = null;
                            // Takes the first shop item that removes ads.
                            foreach (var item in GSetting.ListShopItem) {
                                if (item.EarnType == Currency.NOADS) {
                                    removeAds = item;
                                    break;
                                }
                            }

                            if (removeAds != null) {
                                // The product id is a fixed prefix plus the shop item Id. If the
                                // purchaser has no product for it, more gold is shown instead of
                                // an offer without a price.
                                var product = InAppPurchaser.instance.GetProduct("com.example.game.pk" + removeAds.Id);
                                if (product != null) {
                                    // Shows the store's localized price from the Unity IAP product
                                    // metadata.
                                    btnNoAds.transform.Find("Value").gameObject.GetComponent<Text>().text = product.metadata.localizedPriceString;
                                    btnNoAds.gameObject.SetActive(true);
                                } else {
                                    // must show No Ads but IAP not response data
                                    btnMoreGold.gameObject.SetActive(true);
                                }
                            } else {
                                btnMoreGold.gameObject.SetActive(true);
                            }
                        }
                    } else {
                        btnMoreGold.gameObject.SetActive(true);
                    }
				}
			}
			// Set on both the win and the lose path, after any max-score update.
			lbBestScoreLose.text = "Max Score : " + PlayerData.GetMaxScore().ToString();
		}

        UISupport.Instance.header.SetActive(true);
        
        // The force-next-level button appears only when GSetting.IsRelease is false.
        if (GSetting.IsRelease) {
            btnForceNextLevel.gameObject.SetActive(false);
        } else {
            btnForceNextLevel.gameObject.SetActive(true);
        }

        ShowUI();
    }

	IEnumerator CheckShowAds() {
		yield return new WaitForSeconds(0.5f);
		AdsManager.instance.RequestInterstitialVideo();
	}

	/// <summary>
	/// Queues an unlock popup to appear after the given delay.
	/// </summary>
	void Unlock(Currency currency, int id, float delay) {
		StartCoroutine(_Unlock(currency, id, delay));
	}

	IEnumerator _Unlock(Currency currency, int id, float delay) {
		yield return new WaitForSeconds(delay);
		// Only THEME and CANNON open a popup; any other currency does nothing.
		switch (currency) {
			case Currency.THEME:
				UnlockItem.Instance.Init(Currency.THEME, id);
				break;
			case Currency.CANNON:
				UnlockItem.Instance.Init(Currency.CANNON, id);
				break;
		}
	}

	void BtnNextLevel_Click()
	{
        UISupport.Instance.header.SetActive(false);
		if (GameController.Instance) {
			// Loads GSetting.CurrLevel, which Init has already advanced (and clamped) on a win.
			GameController.Instance.LoadLevel(GSetting.CurrLevel);
			GameController.Instance.FirstStage();
		}
		AnalyticHelper.Button_Click("endgame_nextlevel");
		if (SuperpoweredSDK.Instance.IsReady()) {
			SuperpoweredSDK.Instance.SmoothPlay();
		}
		BtnClose_Click();
	}

	void BtnBuyCannon_Click()
	{
		SoundManager.instance.Play(SoundKey.CLICK);
		AnalyticHelper.Button_Click("endgame_buy_cannon");
        
		CannonShop.Instance.Init();
	}

    void BtnMoreGold_Click()
	{
        SoundManager.instance.Play(SoundKey.CLICK);
		AnalyticHelper.Button_Click("endgame_more_gold");

		// No gold is added here; OnAdsDone credits it when the reward video completes.
		AdsManager.instance.ShowRewardAds(VIDEOREWARD.MORE_GOLD);
	}

	public void OnAdsDone() {
		// Adds the EndGameMoreGold amount read from remote config at payout time.
		PlayerData.SetGold(PlayerData.GetGold() + RemoteCfg.GetInt(RemoteKey.EndGameMoreGold));
	}

	void BtnNoAds_Click()
	{
        SoundManager.instance.Play(SoundKey.CLICK);
		AnalyticHelper.Button_Click("endgame_no_ads");

		// Buys the first shop item whose reward is NOADS.
		for (int i = 0; i < GSetting.ListShopItem.Count; i++) {
			if (GSetting.ListShopItem[i].EarnType == Currency.NOADS) {
				InAppPurchaser.instance.BuyItem(GSetting.ListShopItem[i]);
				break;
			}
		}
	}

    /// <summary>
    /// Called after the remove-ads purchase: it turns ads off in PlayerData and hides the button
    /// that offered the purchase.
    /// </summary>
    public void OnIAPDone() {
        Debug.Log("EndGame - Remove Ads!!!");

        PlayerData.SetAdsOn(false);
        btnNoAds.gameObject.SetActive(false);
    }

	void BtnReplay_Click()
	{
        SoundManager.instance.Play(SoundKey.CLICK);
		UISupport.Instance.header.SetActive(false);
		if (GameController.Instance) {
			GameController.Instance.Replay();
		}
		AnalyticHelper.Button_Click("endgame_replay");
		BtnClose_Click();
	}

	void BtnShare_Click()
	{
		SoundManager.instance.Play(SoundKey.CLICK);
		AnalyticHelper.Button_Click("endgame_share");
	}

	void BtnHome_Click()
	{
		AnalyticHelper.Button_Click("endgame_home");

		BtnClose_Click();
		// Closes the popup first, then loads the Home scene by name.
		Application.LoadLevel("Home");
	}

	/// <summary>
	/// Repeats the win path's advance-and-save logic without granting any level bonuses. It saves
	/// the score captured in Init, then loads and starts the new level.
	/// </summary>
	void BtnForceNextLevel_Click() {
		GSetting.CurrLevel++;
		if (GSetting.CurrLevel > GSetting.ListLevelData.Count - 1) {
			GSetting.CurrLevel = GSetting.ListLevelData.Count - 1;
		}

		if (GSetting.CurrLevel > PlayerData.GetInt(DataType.CurrentLevel)) {
			PlayerData.SetCurrentLevel(GSetting.CurrLevel);
			PlayerData.SetCurrentScore(score);	
			if (score > PlayerData.GetMaxScore()) {
				PlayerData.SetMaxScore(score);
			}
		}

        UISupport.Instance.header.SetActive(false);
		if (GameController.Instance) {
			GameController.Instance.LoadLevel(GSetting.CurrLevel);
			GameController.Instance.FirstStage();
		}

		if (SuperpoweredSDK.Instance.IsReady()) {
			SuperpoweredSDK.Instance.SmoothPlay();
		}

		BtnClose_Click();
	}
}
