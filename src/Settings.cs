/*
 * Settings popup that binds the sound, music and vibrate sliders to PlayerData and the god-mode
 * toggle to GSetting.IsGodMode. Init shows the toggle only in non-release builds, loads the stored
 * values, hides the header, shows the version and opens the popup. The close button shows the
 * header again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : SettingUI
{
	public static Settings Instance;

	public Slider sliderSound;
	public Slider sliderMusic;
	public Slider sliderVibrate;
	public Button btnPolicy;
	public Toggle godMode;
    public Button btnCloseSub;
    public Text lbVersion;

	/// <summary>
	/// Listeners are attached only on the first LoadData, so repeated Init calls do not stack
	/// handlers.
	/// </summary>
	bool isFirstLoad = true;

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
		SettingWindow();

        btnCloseSub.onClick.AddListener(BtnCloseSub_Click);
    }

	public void Init()
	{
		if (!GSetting.IsRelease) {
			godMode.gameObject.SetActive(true);
		} else 
		{
			godMode.gameObject.SetActive(false);
		}

		LoadData();
        UISupport.Instance.header.SetActive(false);
        lbVersion.text = "V" + Application.version;
        ShowUI();
	}

	void LoadData()
	{
		// Values are assigned before the listeners exist on the first open. On later opens the
		// attached handlers fire and write the same values back.
		godMode.isOn = GSetting.IsGodMode;
		sliderSound.value = PlayerData.GetSoundVolume();
		sliderMusic.value = PlayerData.GetMusicVolume();
		sliderVibrate.value = PlayerData.GetVibrate();
		if (isFirstLoad) {
			isFirstLoad = false;

			sliderSound.onValueChanged.AddListener(SetSoundVolume);
			sliderMusic.onValueChanged.AddListener(SetMusicVolume);
			sliderVibrate.onValueChanged.AddListener(SetVibrate);
			godMode.onValueChanged.AddListener(SetGodMode);

			btnPolicy.onClick.AddListener(BtnPolicy_Click);
		}
	}

    /// <summary>
    /// Shows the header again, undoing the hide done in Init.
    /// </summary>
    void BtnCloseSub_Click() {
        UISupport.Instance.header.SetActive(true);
        BtnClose_Click();
    }

	void SetSoundVolume(float value) {
		PlayerData.SetSoundVolume(value);
	}

	void SetMusicVolume(float value){
		PlayerData.SetMusicVolume(value);
	}

	void SetVibrate(float value) {
		PlayerData.SetVibrate(value);
	}

	void SetGodMode(bool value) {
		GSetting.IsGodMode = value;
	}

	void BtnPolicy_Click()
	{
        var url = "https://studio.example/privacy-policy/";
		if (!string.IsNullOrEmpty(url)) {
			Application.OpenURL(url);
		}
	}
}
