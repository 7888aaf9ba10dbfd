/*
 * Shows a timed continue offer after a run. Init resets the countdown from remote config, clones
 * the stage and bonus prefabs under stageParent and shows the window. Update fills bgFill and
 * counts the label down, reveals No Thanks after 3 seconds, and when time runs out opens EndLevel
 * and closes. The continue button pauses the countdown and requests a reward ad, and OnAdsDone
 * resumes play through GameController; the timeout, No Thanks and OnAdsDone exits each destroy the
 * two clones and call Close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContinuePlay : SettingUI
{
    public static ContinuePlay Instance;
    public Transform stageParent;
    private GameObject objStages;
    private GameObject objBonus;
    private float timer = 0;
    public bool isCount = false;
    /// <summary>
    /// Cleared when an ad is requested and set once OnAdsDone runs.
    /// </summary>
    public bool isAdsDone = false;
    /// <summary>
    /// Replaced from remote config on each Init; 3 only applies before the first Init.
    /// </summary>
    private float continueTime = 3f;
    public Image bgFill;
    public Button btnContinue;
    public Button btnNoThanks;
    public Text lbScore;
    public GameObject objNormalContinue;
    public GameObject objBonusContinue;
    private Text lbNormalContinue;
    private Text lbBonusContinue;
    public GameObject objBomFire;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        SettingWindow();
        if (windowAnimation == WAnimation.FADE)
        {
            // Under FADE the window's own Image is dropped from the fade list, so aniFade fades
            // only the rest of the window.
            int index = aniFade.listImage.IndexOf(window.gameObject.GetComponent<Image>());
            aniFade.listImage.RemoveAt(index);
        }

        // Expects a child named Timer that holds the Text.
        lbNormalContinue = objNormalContinue.transform.Find("Timer").gameObject.GetComponent<Text>();
        lbBonusContinue = objBonusContinue.GetComponent<Text>();

        btnContinue.onClick.AddListener(BtnContinue_Click);
        btnNoThanks.onClick.AddListener(BtnNoThanks_Click);
    }

    public void Init(GameObject stage, GameObject bonus)
    {
        timer = 0;
        continueTime = RemoteCfg.GetInt(RemoteKey.ContinueTimer);
        lbNormalContinue.text = RemoteCfg.GetInt(RemoteKey.ContinueTimer).ToString();
        lbBonusContinue.text = "+" + RemoteCfg.GetInt(RemoteKey.ContinueBonusTime).ToString();
        btnNoThanks.gameObject.SetActive(false);
        if (GameController.Instance)
        {
            lbScore.text = GameController.Instance.GetScore().ToString();
            // The boss flag shows the bonus-time label instead of the normal timer.
            if (GameController.Instance.isBossExplore)
            {
                objNormalContinue.SetActive(false);
                objBonusContinue.SetActive(true);
            }
            else
            {
                objNormalContinue.SetActive(true);
                objBonusContinue.SetActive(false);
            }
        }

        isCount = true;
        SoundManager.instance.Play(SoundKey.CONTINUE_TIMER);
        // Clones from an earlier Init are removed before new ones are made.
        if (objStages != null)
        {
            Destroy(objStages);
        }

        if (objBonus != null)
        {
            Destroy(objBonus);
        }
        objStages = Instantiate(stage, stageParent);
        objStages.transform.SetScale(1);

        objBonus = Instantiate(bonus, stageParent);
        objBonus.transform.SetScale(1);

        ShowUI();
    }

    private void Update()
    {
        if (isCount)
        {
            timer += Time.deltaTime;

            // The 3-second delay is fixed and does not depend on continueTime.
            if (timer >= 3f && !btnNoThanks.gameObject.activeSelf)
            {
                btnNoThanks.gameObject.SetActive(true);
            }

            // For example, continueTime 5 and timer 2.5 fill bgFill halfway; the clamp holds the
            // fill at 1 past the deadline.
            float degree = timer / continueTime;
            if(degree > 1)
            {
                degree = 1;
            }
            bgFill.fillAmount = degree;
            // Shows the remaining whole seconds: with ContinueTimer 5 and timer 1.3 this is 5 - 1
            // = 4, shown as 00:04.
            lbNormalContinue.text = TimeToString(RemoteCfg.GetInt(RemoteKey.ContinueTimer) - (int)timer);

            // Timeout takes the same path as No Thanks, without the analytics event.
            if (timer > continueTime)
            {
                isCount = false;
                timer = 0;
                btnNoThanks.gameObject.SetActive(false);

                SoundManager.instance.Stop();
                
                EndLevel.Instance.Init();
                
                if (objStages != null)
                {
                    Destroy(objStages);
                }
                if (objBonus != null)
                {
                    Destroy(objBonus);
                }
                Close();
            }
        }
    }

    private string TimeToString(int time)
    {
        // Splits seconds into zero-padded minutes and seconds; 75 becomes 01:15.
        int min = time / 60;
        int seconds = time - min * 60;
        string timestr = string.Empty;

        if (min < 10)
        {
            timestr += "0" + min.ToString();
        }
        else
        {
            timestr += min.ToString();
        }

        timestr += ":";

        if (seconds < 10)
        {
            timestr += "0" + seconds.ToString();
        }
        else
        {
            timestr += seconds.ToString();
        }

        return timestr;
    }

    private void BtnContinue_Click()
    {
        timer = 0;
        continueTime = RemoteCfg.GetInt(RemoteKey.ContinueTimer);
        lbNormalContinue.text = TimeToString(RemoteCfg.GetInt(RemoteKey.ContinueTimer));
        lbBonusContinue.text = "+" + RemoteCfg.GetInt(RemoteKey.ContinueBonusTime).ToString();
        objBomFire.SetActive(false);
        SoundManager.instance.Stop();
        // Counting stops here, and only a later Init sets isCount again, so the countdown stays
        // halted while the ad runs.
        isCount = false;

        isAdsDone = false;
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.CONTINUE, null, true);
    }

    public void OnAdsDone()
    {
        AnalyticHelper.Button_Click("continue_play");
        isAdsDone = true;
        isCount = false;
        timer = 0;
        btnNoThanks.gameObject.SetActive(false);
        if (GameController.Instance)
        {
            // Control goes back to the game before the overlay's clones are destroyed and it
            // closes.
            GameController.Instance.Continue();
        }
        SoundManager.instance.Stop();
        if (objStages != null)
        {
            Destroy(objStages);
        }
        if (objBonus != null)
        {
            Destroy(objBonus);
        }
        Close();
    }

    private void BtnNoThanks_Click()
    {
        isCount = false;
        timer = 0;
        btnNoThanks.gameObject.SetActive(false);
        EndLevel.Instance.Init();
        AnalyticHelper.Button_Click("continue_nothanks");
        SoundManager.instance.Stop();
        if (objStages != null)
        {
            Destroy(objStages);
        }
        if (objBonus != null)
        {
            Destroy(objBonus);
        }
        Close();
    }
}
