/*
 * Boot-scene setup. Awake copies the inspector flags into GSetting, works out a virtual screen
 * width for a fixed height of 1280, sets the off-screen positions that popups animate from, and
 * makes sure a Songs folder exists in persistent storage. Update then waits for remote config to
 * load, giving up after 10 seconds. OnLoadRemoteConfigDone then parses the shop, rotation, level
 * and theme data, starts ads, loads player data and opens the Home scene.
 */
using UnityEngine;
using System.IO;

public class InitController : MonoBehaviour
{
    public static InitController Instance;

    public bool isRelease;
    public bool isTest;

    public bool isActiveReplayFromFirstLevel;

    bool isCheckRemoteConfig;
    float timerToSkip;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        GSetting.Init();

        GSetting.IsRelease = isRelease;
        GSetting.IsTest = isTest;
        GSetting.IsActiveReplayFromFirstLevel = isActiveReplayFromFirstLevel;


        GSetting.ScreenHeight = 1280f;
        // Keeps the aspect ratio at a height of 1280: a 1080x1920 screen gives 720, and 1080x2340
        // gives 590 after truncation.
        GSetting.ScreenWidth = (int)((float)Screen.width / (float)Screen.height * GSetting.ScreenHeight);

        Debug.Log("ScreenWidth: " + GSetting.ScreenWidth);

        // Compares that width with a 9:16 width at the same height (720): a width of 720 gives 1.0
        // and 590 gives about 0.82.
        GSetting.WidthRatio = GSetting.ScreenWidth / (0.5625f * GSetting.ScreenHeight);
        Debug.Log("WidthRatio: " + GSetting.WidthRatio);

        GSetting.ScreenRatio = (float)Screen.height / (float)Screen.width;
        Debug.Log("Screen Ratio: " + GSetting.ScreenRatio);

        // Side positions are at least 720 units out, so narrow screens still use ±720.
        if (GSetting.ScreenWidth > 720)
        {
            GSetting.LeftPos = new Vector3(-GSetting.ScreenWidth, 0, 0);
            GSetting.RightPos = new Vector3(GSetting.ScreenWidth, 0, 0);
        }
        else
        {
            GSetting.LeftPos = new Vector3(-720, 0, 0);
            GSetting.RightPos = new Vector3(720, 0, 0);
        }

        GSetting.TopPos = new Vector3(0, GSetting.ScreenHeight, 0);
        GSetting.BottomPos = new Vector3(0, -GSetting.ScreenHeight, 0);

        Debug.Log(Application.persistentDataPath);

        if (!Directory.Exists(UISupport.GetPersistentPath() + "Songs"))
        {
            Directory.CreateDirectory(UISupport.GetPersistentPath() + "Songs");
        }
        
        isCheckRemoteConfig = true;
    }

    void Update()
    {
        if(isCheckRemoteConfig)
        {
            // The wait runs only while isCheckRemoteConfig is set; OnLoadRemoteConfigDone clears
            // it, so the loading and the scene change happen once.
            timerToSkip += Time.deltaTime;

            // After 10 seconds the game goes on with whatever RemoteCfg returns, even if loading
            // has not finished.
            if(timerToSkip >= 10)
            {
                OnLoadRemoteConfigDone();
                return;
            }

            if (RemoteCfg.loaded)
            {
                Debug.Log("RemoteCfg.loaded");
                OnLoadRemoteConfigDone();
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        GameTime.StartTimer();
    }

    void OnLoadRemoteConfigDone()
    {
        isCheckRemoteConfig = false;

        // Shop, rotation, level and theme data are parsed before ads start and player data loads;
        // then GameLoaded runs and the Home scene is opened.
        DataController.LoadShopItem(RemoteCfg.GetString(RemoteKey.ShopDatas));
        DataController.LoadRotateData(RemoteCfg.GetString(RemoteKey.RotationDatas));
        DataController.LoadLevelData(RemoteCfg.GetString(RemoteKey.LevelDatas));
        DataController.LoadThemeData(RemoteCfg.GetString(RemoteKey.ThemeDatas));

        AdsManager.instance.Init();

        PlayerData.Instance.LoadAllValue();

        Configuration.instance.GameLoaded();
        StartGame();
    }

    public void StartGame()
    {
        Application.LoadLevel("Home");
    }
}
