using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
#if UNITY_ADS 
using UnityEngine.Advertisements;
#endif
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    private LevelData levelData;
    [Header("Game Setting")]
    public List<StageVariation> stageDatas = new List<StageVariation>();
    [Header("Circle Setting")]
    public Circle circlePrefab;
    public Transform circleParent;
    [HideInInspector]
    public List<Circle> allCircles;
    public CircleItem circleItemPrefab;
    public CircleItemExplore circleExplorePrefab;
    [Header("Wall Setting")]
    public WallItem wallItemPrefab;
    [HideInInspector]
    public List<WallItem> allWallItems;
    public Image wallShadow_1;
    public Image wallShadow_2;
    [Header("Bullet Setting")]
    public Bullet bulletPrefab;
    public Transform bulletParent;
    public Transform bulletStartPos;
    public Transform bulletFireCannonStartPos;
    [HideInInspector]
    public List<Bullet> allBullets;
    public bool isPlaying;

    private bool isFirstLoad = true;
    private int currStage;
    public Image sprBackground;  

    private float timer;

    private float holdTimer;
    private bool isHold;

    public Text lbScore;
    [HideInInspector]
    public bool isWin;
    private int totalScore;
    private int totalGold;
    private int continueCount;

    public GameObject objStages;
    public Transform parFireParent;
    public ParticleSystem parFireEffect;

    public Color colorDisable;
    public Color colorEnable;

    public Button btnHome;
    public Button btnNextStage;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        imgStages = new List<Image>();
    }

    void Start()
    {
        Application.targetFrameRate = 60;

        LoadLevel(GSetting.CurrLevel);
        AnalyticHelper.GameStart(GSetting.CurrLevel);

        UISupport.Instance.header.SetActive(false);

        bulletPrefab.CreatePool(5);
        circleItemPrefab.CreatePool(20);
        circleExplorePrefab.CreatePool(5);
        wallItemPrefab.CreatePool(3);

        allCircles = new List<Circle>();
        allBullets = new List<Bullet>();
        allWallItems = new List<WallItem>();

        objBom.SetActive(true);
        objCannon.SetActive(true);

        ResetValue();

        btnNextStage.onClick.AddListener(() => {
            NextStage();
        });

        if (GSetting.IsRelease)
        {
            btnNextStage.gameObject.SetActive(false);
        }

        if (SuperpoweredSDK.Instance.IsReady())
        {
            SuperpoweredSDK.Instance.SmoothPlay(0.5f);
        }

        btnHome.onClick.AddListener(() => {
            Application.LoadLevel("Home");
        });

        ChangeCannon(PlayerData.GetCurrentCannon());

        FirstStage();
    }

    private void FixedUpdate()
    {
        if (isPlaying)
        {
            if (timer > 0)
            {
                timer -= Time.fixedDeltaTime;
            }

            if (Input.GetMouseButton(0))
            {
                if (timer <= 0 && EventSystem.current.currentSelectedGameObject != btnHome.gameObject)
                {
                    FireBullet();
                }
            }

            if (Input.GetKeyDown(KeyCode.N))
            {
                if (currStage <= stageDatas.Count - 1)
                {
                    NextStage();
                }
            }

            if (isCountTimer)
            {
                bossTimer += Time.fixedDeltaTime;

                if (bossTimer >= 1)
                {
                    bossTimer = 0;
                    CountTimer--;
                    BossTimeCountDown();
                }
            }
        }
    }

    public void ResetValue()
    {
        isWin = false;
        isBossExplore = false;
        isUseBonusTime = false;
        continueCount = 0;
        totalScore = PlayerData.GetCurrentScore();
        totalGold = 0;
        lbScore.text = totalScore.ToString();
        for (int i = 0; i < imgStages.Count; i++)
        {
            imgStages[i].color = colorDisable;
        }
        lbTimer.gameObject.SetActive(false);
        objFire.SetActive(false);
    }

    public void LoadLevel(int level)
    {
        if (GSetting.IsActiveReplayFromFirstLevel) 
        {
            GSetting.CurrLevel = 0;
            level = 0;
        }

        levelData = DataController.GetLevelDataById(level);
        GSetting.CurrLevelData = levelData;
        GSetting.StartPlayTime = GameTime.GetTime();

        if (levelData == null)
        {
            return;
        }

        GameSupport.Instance.LoadTheme(levelData.theme);
        stageDatas = levelData.stages;
        lbCurrLevel.text = (GSetting.CurrLevel + 1).ToString();
        lbNextLevel.text = (GSetting.CurrLevel + 2).ToString();

        if (GSetting.CurrLevelData.bonusData.Count > 0)
        {
            if (GSetting.CurrLevelData.bonusData.Count == 1 && GSetting.CurrLevelData.bonusData.HasField("gold"))
            {
                objBonus.SetActive(false);
            }
            else
            {
                objBonus.SetActive(true);
            }
            
        }
        else
        {
            objBonus.SetActive(false);
        }

        sprBackground.sprite = GameSupport.Instance.background;
        sprLauncher.sprite = GameSupport.Instance.launcher;

        lbTimer.gameObject.SetActive(false);
        objFire.SetActive(false);

        var particle = circleExplorePrefab.GetComponent<ParticleSystem>();
        for (int i = 0; i < GameSupport.Instance.fragments.Length; i++)
        {
            particle.textureSheetAnimation.SetSprite(i, GameSupport.Instance.fragments[i]);
        }

        for (int i = 0; i < imgStages.Count; i++)
        {
            Destroy(imgStages[i].gameObject);
        }

        imgStages.Clear();

        float step = sprFill.rectTransform.sizeDelta.x / (stageDatas.Count + 1);
        
        Debug.Log(step);

        for (int i = 0; i < stageDatas.Count; i++)
        {
            Image clone = Instantiate(imgStagePrefab, tranStages).GetComponent<Image>();
            clone.color = colorDisable;
            clone.transform.SetLocalPosition(Vector3.right * (-sprFill.rectTransform.sizeDelta.x / 2 + (i + 1) * step));
            if (i == stageDatas.Count - 1)
            {
                clone.transform.SetScale(1.5f);
            }
            else
            {
                clone.transform.SetScale(1f);
            }
            imgStages.Add(clone);
            clone.name = i.ToString();
        }

        currStage = 0;
    }

    private void NextLevel()
    {
        Debug.Log(GSetting.ListLevelData.Count);
        GSetting.CurrLevel++;
        if (GSetting.CurrLevel >= GSetting.ListLevelData.Count)
        {
            GSetting.CurrLevel = 0;
        }

        LoadLevel(GSetting.CurrLevel);
        FirstStage();
    }

    public void FirstStage()
    {
        currStage = 0;

        for (int i = 0; i < currStage; i++)
        {
            imgStages[i].color = colorEnable;
        }
        sprFill.fillAmount = 0;

        StartCoroutine(_NextStageAnimation(0, 0));
        LoadStage(currStage);
    }

    public void NextStage()
    {
        int lastStage = currStage;

        StopRotate(0);

        currStage++;
        if (currStage >= stageDatas.Count)
        {
            currStage = 0;
        }
        int newStage = currStage;

        StartCoroutine(_NextStageAnimation(lastStage, newStage));

        LoadStage(currStage);
    }

    private void BossTimeCountDown()
    {
        lbTimer.text = TimeToString(CountTimer);

        if (CountTimer == 5)
        {
            animatorCountTimer.enabled = true;

            SoundManager.instance.Play(SoundKey.BOMB_TIMER);
        }

        if (CountTimer == 0)
        {
            isCountTimer = false;

            isBossExplore = true;

            GameOver();
        }
    }

    private string TimeToString(int time)
    {
        int mm = time / 60;
        int ss = time % 60;
        string text = string.Empty;
        if (mm < 10)
        {
            text += "0" + mm.ToString();
        }
        else
        {
            text += mm.ToString();
        }
        text += ":";
        if (ss < 10)
        {
            text += "0" + ss.ToString();
        }
        else
        {
            text += ss.ToString();
        }

        return text;
    }

    IEnumerator _NextStageAnimation(int lastStage, int newStage)
    {
        lastStage++;
        newStage++;
        float fillStep = 1f / (stageDatas.Count + 1);
        float startFill = lastStage * fillStep;
        float endFill = newStage * fillStep;

        float timer = 0.3f;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / timer;
            sprFill.fillAmount = Mathf.Lerp(startFill, endFill, t);
            yield return null;
        }

        sprFill.fillAmount = endFill;

        if (newStage <= stageDatas.Count)
        {
            for (int i = 0; i < newStage; i++)
            {
                imgStages[i].color = colorEnable;
            }
        }
    }

    private void LoadStage(int stage)
    {
        isWin = false;
        isPlaying = false;

        objBom.SetActive(true);
        objCannon.SetActive(true);

        if (stage == stageDatas.Count - 1 && GSetting.CurrLevelData.bossTime > 0)
        {
            objBom.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite(BOSS_BOM);
            lbTimer.gameObject.SetActive(true);
            objFire.SetActive(true);
            bossTimer = 0;
            CountTimer = (int)GSetting.CurrLevelData.bossTime;
            lbTimer.text = TimeToString(CountTimer);
            isCountTimer = true;
            animatorCountTimer.Rebind();
            animatorCountTimer.enabled = false;
        }
        else
        {
            lbTimer.gameObject.SetActive(false);
            objFire.SetActive(false);
            objBom.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite(NORMAL_BOM);
        }

        for (int i = 0; i < allCircles.Count; i++)
        {
            allCircles[i].Dispose();
            allCircles[i].Recycle();
        }
        allCircles.Clear();

        //Delete All Wall
        for (int i = 0; i < allWallItems.Count; i++)
        {
            allWallItems[i].Recycle();
        }
        allWallItems.Clear();

        //Spawn New Circle
        for (int i = 0; i < stageDatas[stage].rotation.Length; i++)
        {
            switch (i)
            {
                case 0:
                    //Circle 0
                    if (stageDatas[stage].rotation.Length == 1)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_1);
                    }
                    else if (stageDatas[stage].rotation.Length == 2)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_2[0]);
                    }
                    else if (stageDatas[stage].rotation.Length == 3)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_3[0]);
                    }
                    else if (stageDatas[stage].rotation.Length == 4)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_4[0]);
                    }

                    break;
                case 1:
                    //Circle 1
                    if (stageDatas[stage].rotation.Length == 2)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_2[1]);
                    }
                    else if (stageDatas[stage].rotation.Length == 3)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_3[1]);
                    }
                    else if (stageDatas[stage].rotation.Length == 4)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_4[1]);
                    }
                    break;
                case 2:
                    //Circle 2
                    if (stageDatas[stage].rotation.Length == 3)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_3[2]);
                    }
                    else if (stageDatas[stage].rotation.Length == 4)
                    {
                        SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_4[2]);
                    }
                    break;
                case 3:
                    //Circle 3
                    SpawnCircle(stageDatas[stage], i, GameSupport.Instance.circle_4[3]);
                    break;
                default:
                    break;
            }

        }

        for (int i = 0; i < stageDatas[stage].wall.Count; i++)
        {
            SpawnWall(stageDatas[stage].wall[i]);
        }

        wallShadow_1.gameObject.SetActive(false);
        wallShadow_2.gameObject.SetActive(false);

        if (stageDatas[stage].wall.Count > 0)
        {
            foreach (var wall in stageDatas[stage].wall)
            {
                if (wall.circleOrder == 0)
                {
                    wallShadow_1.sprite = GameSupport.Instance.wall_1;
                    wallShadow_1.SetNativeSize();
                    wallShadow_1.gameObject.SetActive(true);
                    break;
                }
            }

            foreach (var wall in stageDatas[stage].wall)
            {
                if (wall.circleOrder == 1)
                {
                    wallShadow_2.sprite = GameSupport.Instance.wall_2;
                    wallShadow_2.SetNativeSize();
                    wallShadow_2.gameObject.SetActive(true);
                    break;
                }
            }
        }

        StartRotate(1.2f);
    }

    private void FireBullet()
    {
        if (!isPlaying)
        {
            return;
        }

        SoundManager.instance.Play(SoundKey.SHOOT);

        timer = RemoteCfg.GetFloat(RemoteKey.ShootDelay);

        Bullet clone = bulletPrefab.Spawn();
        clone.transform.SetParent(bulletParent);
        clone.transform.SetScale(1f);
        clone.transform.SetLocalPosition(bulletStartPos.localPosition);
        clone.Init();
        parFireEffect.Play();
        clone.Fire(false);

        AddBullet(clone);
    }

    private void FireCannonBullet()
    {
        SoundManager.instance.Play(SoundKey.SHOOT);

        timer = RemoteCfg.GetFloat(RemoteKey.ShootDelay);

        Bullet clone = bulletPrefab.Spawn();
        clone.transform.SetParent(bulletParent);
        clone.transform.SetScale(1f);
        clone.transform.SetLocalPosition(bulletFireCannonStartPos.localPosition);
        clone.Init();
        clone.Fire(true);

        AddBullet(clone);
    }

    public void AddBullet(Bullet bullet)
    {
        allBullets.Add(bullet);
    }

    public void RemoveBullet(Bullet bullet)
    {
        allBullets.Remove(bullet);
    }

    public void ClearBullet()
    {
        for (int i = 0; i < allBullets.Count; i++)
        {
            allBullets[i].Recycle();
        }
        allBullets.Clear();
    }

    public void SpawnCircle(StageVariation stage, int circleId, Sprite spr)
    {
        Circle clone = circlePrefab.Spawn();
        clone.transform.SetParent(circleParent);
        clone.transform.SetScale(0);
        clone.transform.SetLocalPosition(Vector3.zero);

        clone.RandomRotation = new List<RotationVariation>();

        foreach (var random in stage.rotation[circleId].RandomRotation)
        {
            clone.RandomRotation.Add(random);
        }

        clone.Init(stage.rotation[circleId].defaultRotateSpeed, stage.circleChild[circleId], spr);

        allCircles.Add(clone);

        StartCoroutine(ShowCircle(0.5f, clone));
    }

    IEnumerator ShowCircle(float timer, Circle circle)
    {
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                if (circle)
                {
                    circle.transform.SetScale(Mathf.Lerp(0, 1, t));
                }
                yield return null;
            }
        }

        if (circle)
        {
            circle.transform.SetScale(1);
        }
    }

    public void SpawnWall(WallVariation wall)
    {
        WallItem clone = wallItemPrefab.Spawn();
        clone.transform.SetParent(circleParent);
        clone.transform.SetScale(0);
        clone.transform.SetLocalPosition(Vector3.zero);

        clone.Init(wall);

        allWallItems.Add(clone);

        StartCoroutine(ShowWall(0.5f, clone));
    }

    IEnumerator ShowWall(float timer, WallItem wall)
    {
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                if (wall)
                {
                    wall.transform.SetScale(Mathf.Lerp(0, 1, t));
                }
                yield return null;
            }
        }

        if (wall)
        {
            wall.transform.SetScale(1);
        }
    }

    public void StartRotate(float delay)
    {
        StartCoroutine(_StartRotate(delay));
    }

    public void StopRotate(float delay)
    {
        StartCoroutine(_StopRotate(delay));
    }

    IEnumerator _StartRotate(float delay)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < allCircles.Count; i++)
        {
            allCircles[i].StartRotate();
        }

        for (int i = 0; i < allWallItems.Count; i++)
        {
            allWallItems[i].StartRotate();
        }

        isPlaying = true;
    }

    IEnumerator _StopRotate(float delay)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < allCircles.Count; i++)
        {
            allCircles[i].StopRotate();
        }

        for (int i = 0; i < allWallItems.Count; i++)
        {
            allWallItems[i].StopRotate();
        }
    }

    public void ExploreAll()
    {
        Debug.Log("Explore all");

        StopRotate(0);

        for (int i = 0; i < allCircles.Count; i++)
        {
            allCircles[i].ExploreAllItem();
        }
    }

    public void Replay()
    {
        AnalyticHelper.GameReplay(GSetting.CurrLevel);
        ResetValue();
        FirstStage();

        if (SuperpoweredSDK.Instance.IsReady())
        {
            SuperpoweredSDK.Instance.SmoothPlay(0.5f);
        }
    }

    public void Continue()
    {
        AnalyticHelper.GameContinue(GSetting.CurrLevel, currStage, totalScore);

        continueCount++;

        objBom.SetActive(true);
        objCannon.SetActive(true);

        for (int i = 0; i < allCircles.Count; i++)
        {
            allCircles[i].ReviveAllItem();
        }

        isPlaying = true;

        StartRotate(0.5f);

        if (isBossExplore)
        {
            isUseBonusTime = true;
            CountTimer = RemoteCfg.GetInt(RemoteKey.ContinueBonusTime);
            isBossExplore = false;
        }

        if (currStage == stageDatas.Count - 1 && GSetting.CurrLevelData.bossTime > 0)
        {
            bossTimer = 0;
            isCountTimer = true;
        }

        if (SuperpoweredSDK.Instance.IsReady())
        {
            SuperpoweredSDK.Instance.SmoothPlay(0.5f);
        }
    }

    public void GameOverDelay(float delay, bool isCannonDie = false)
    {
        Debug.Log("GameOverDelay");
        isGameOverDelay = true;

        if (isCannonDie) 
        {
            FireCannonBullet();
        }
        StartCoroutine(_GameOverDelay(delay, isCannonDie));
    }

    IEnumerator _GameOverDelay(float delay, bool isCannonDie)
    {
        yield return new WaitForSeconds(delay);
        GameOver(isCannonDie);
    }

    public void GameOver(bool isCannonDie = false)
    {
        isPlaying = false;

        ClearBullet();

        if (PlayerData.IsActiveVibrate())
        {
            Vibration.Vibrate(60);
        }

        SoundManager.instance.Stop();

        isCountTimer = false;

        StopRotate(0);

        SuperpoweredSDK.Instance.SmoothStop(0.5f);

        isHold = false;

        StartCoroutine(ShowGameOver(isCannonDie));
    }

    IEnumerator ShowGameOver(bool isCannonDie)
    {
        if (isCannonDie)
        {
            iTween.ShakePosition(objCannon,
                            iTween.Hash("x", 0.5f,
                                        "y", 0.5f,
                                        "time", 1f));
        }
        else
        {
            iTween.ShakePosition(objBom,
                            iTween.Hash("x", 0.5f,
                                        "y", 0.5f,
                                        "time", 1f));
        }

        yield return new WaitForSeconds(1f);
        if (isCannonDie)
        {
            SoundManager.instance.Play(SoundKey.CANNON_EXPLOSION);

            objCannon.SetActive(false);
            parCannonDie.Play();
            objBom.SetActive(false);
            parPetDie.Play();
        }
        else
        {
            SoundManager.instance.Play(SoundKey.BOMB_EXPLOSION);

            objCannon.SetActive(false);
            parCannonDie.Play();
            objBom.SetActive(false);
            parPetDie.Play();
        }

        ExploreAll();

        if (PlayerData.IsActiveVibrate())
            Vibration.Vibrate(1000);

        yield return new WaitForSeconds(1f);

        isPlaying = false;

        CheckContinue();

        isGameOverDelay = false;
    }

    private void CheckContinue()
    {
        if (continueCount + 1 > RemoteCfg.GetInt(RemoteKey.ContinueCount))
        {
            ShowLose();
        }
        else
        {
            if (RemoteCfg.GetBool(RemoteKey.ActiveAds))
            {
                if (isBossExplore && isUseBonusTime)
                {
                    ShowLose();
                }
                else
                {
                    ContinuePlay.Instance.Init(objStages, objBonus);
                }
            }
            else
            {
                ShowLose();
            }
        }
    }

    public void CheckEndStage()
    {
        bool isEnd = true;
        for (int i = 0; i < allCircles.Count; i++)
        {
            if (allCircles[i].allCircleItems.Count >= 1)
            {
                isEnd = false;
                break;
            }
        }

        if (isEnd)
        {
            isPlaying = false;

            if (currStage == stageDatas.Count - 1)
            {
                isCountTimer = false;
                isHold = false;

                StopRotate(0);

                SuperpoweredSDK.Instance.SmoothStop(0.5f);

                ShowWin();
            }
            else
            {
                ShowNextStage();
            }
        }
    }

    public void ShowNextStage()
    {
        StartCoroutine(_ShowNextStage());
    }

    IEnumerator _ShowNextStage()
    {
        yield return new WaitForSeconds(1f);
        NextStage();
    }

    public void ShowWin()
    {
        StartCoroutine(_ShowWin());
    }

    IEnumerator _ShowWin()
    {
        winAnimation1.Play();
        winAnimation2.Play();

        StartCoroutine(_NextStageAnimation(stageDatas.Count - 1, stageDatas.Count));

        yield return new WaitForSeconds(2f);
        isWin = true;
        EndLevel.Instance.Init();
    }

    public void ShowLose()
    {
        StartCoroutine(_ShowLose());
    }

    IEnumerator _ShowLose()
    {
        yield return new WaitForSeconds(1f);
        isWin = false;
        EndLevel.Instance.Init();
    }

    void BtnStartGame_Click()
    {
        FirstStage();

        objBom.SetActive(true);
        objCannon.SetActive(true);
    }

    void BtnReplay_Click()
    {
        LoadStage(currStage);

        objBom.SetActive(true);
        objCannon.SetActive(true);
    }

    public void Shake(Transform transform, float timer)
    {
        StartCoroutine(_Shake(transform, timer));
    }

    IEnumerator _Shake(Transform transform, float timer)
    {
        float shakeRange = 20f;
        Quaternion originalRotation = transform.rotation;

        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                float _shakeRange = Random.value * shakeRange - shakeRange / 2.0f;
                transform.eulerAngles = originalRotation.eulerAngles + new Vector3(0, 0, _shakeRange);

                yield return null;
            }
        }
        transform.rotation = originalRotation;
    }

    public int GetScore()
    {
        return totalScore;
    }

    public void AddScore(int value)
    {
        totalScore += value;
        lbScore.text = totalScore.ToString();
    }

    public int GetGold()
    {
        return totalGold;
    }

    public void AddGold(int value)
    {
        totalGold += value;
    }

    public int GetCountTimer()
    {
        return CountTimer;
    }

    public bool IsLastStage() 
    {
        if (currStage == stageDatas.Count - 1)
        {
            return true;
        }
        else 
        {
            return false;
        }
    }

    public void ChangeCannon(int id) 
    {
        sprCannon.sprite = UISupport.Instance.uiAtlas.GetSprite("cannon_" + id);

        for (int i = 0; i < allBullets.Count; i++)
        {
            allBullets[i].Recycle();
        }
        allBullets.Clear();
        bulletPrefab.RemovePooled();
        bulletPrefab = GameSupport.Instance.allBulletPrefabs[id];
        bulletPrefab.CreatePool(5);

        if (parFireEffect != null) Destroy(parFireEffect.gameObject);
        parFireEffect = Instantiate(GameSupport.Instance.allFirePrefabs[id], parFireParent).GetComponent<ParticleSystem>();
        parFireEffect.transform.SetLocalPosition(Vector3.zero);
    }

    #region Game Theme

    public Image sprLauncher;
    public Image sprCannon;

    #endregion

    #region Stage Variation

    public bool isCountTimer;

    private float bossTimer;

    public int CountTimer;

    public Image sprBom;
    public Text lbTimer;

    public GameObject objFire;

    const string BOSS_BOM = "boss";
    const string NORMAL_BOM = "bom";

    public Animator animatorCountTimer;

    [HideInInspector]
    public bool isBossExplore;

    #endregion

    #region Particles

    public ParticleSystem parPetDie;
    public ParticleSystem parCannonDie;

    #endregion

    #region Game Component

    private static UnityAction cb;

    #endregion

    #region Stage Component

    public Image sprFill;
    public Text lbCurrLevel;
    public Text lbNextLevel;
    public List<Image> imgStages;

    public Transform tranStages;

    public GameObject imgStagePrefab;

    #endregion

    #region Win Animation

    public ParticleSystem winAnimation1;
    public ParticleSystem winAnimation2;

    #endregion

    #region Game World

    [HideInInspector]
    public bool isGameOverDelay;

    [HideInInspector]
    public bool isUseBonusTime;

    public GameObject objBonus;

    public GameObject objBom;

    public GameObject objCannon;

    #endregion
}
