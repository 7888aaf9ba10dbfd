/*
 * Parses the game's JSON tables into shared lists of rotation profiles, levels, shop items and
 * themes. Each loader rebuilds its list from scratch; if parsing throws, it calls itself again
 * with the text asset of the matching name from Resources. LoadRotateData has to run before
 * LoadLevelData, because level stages and walls look up rotation profiles by id and fall back to
 * id 0 when no match is found. The lookups are linear searches that return the first match or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataController : MonoBehaviour
{
    public static DataController Instance;

    /// <summary>
    /// Only the first instance to wake becomes the shared Instance.
    /// </summary>
    void Awake()
    {
        if (Instance == null) Instance = this;
    }

    #region Load Json

    /// <summary>
    /// Expects a JSON array of objects with id, defaultRotateSpeed and a rotateData array of time
    /// and a pairs. Numbers are read as floats, and ids are truncated to int.
    /// </summary>
    public static void LoadRotateData(string jsonData) 
    {
        try
        {
            // Init List
            GSetting.ListRotationData = new List<RotationData>();

            JSONObject rawData = new JSONObject(jsonData);
            Debug.Log(RemoteCfg.GetString(RemoteKey.RotationDatas));
            for (int i = 0; i < rawData.Count; i++)
            {
                RotationData rotationData = new RotationData();
                rotationData.id = (int)rawData[i].GetField("id").f;
                rotationData.defaultRotateSpeed = rawData[i].GetField("defaultRotateSpeed").f;

                JSONObject listValue = rawData[i].GetField("rotateData");
                for (int ii = 0; ii < listValue.Count; ii++)
                {
                    RotationVariation rotateData = new RotationVariation();
                    rotateData.time = listValue[ii].GetField("time").f;
                    rotateData.a = listValue[ii].GetField("a").f;
                    rotationData.RandomRotation.Add(rotateData);
                }

                GSetting.ListRotationData.Add(rotationData);
            }
            Debug.Log("Loaded " + GSetting.ListRotationData.Count + " rotation");
        }
        catch (System.Exception e)
        {
            // Any exception, including one from a missing field, discards the partial list and
            // parses the bundled copy instead.
            LoadRotateData((Resources.Load("RotationDatas", typeof(TextAsset)) as TextAsset).text);
        }
    }

    /// <summary>
    /// Returns null when no profile has the id; callers then substitute profile 0.
    /// </summary>
    public static RotationData GetRotationDataById(int id)
    {
        RotationData rotationData = null;
        foreach (RotationData item in GSetting.ListRotationData)
        {
            if (item.id == id)
            {
                rotationData = item;
                break;
            }
        }
        return rotationData;
    }

    /// <summary>
    /// Each stage lists circleChild values and a rotation id array read at the same index. The
    /// rotation array therefore needs at least as many entries as circleChild.
    /// </summary>
    public static void LoadLevelData(string text)
    {
        try
        {
            GSetting.ListLevelData = new List<LevelData>();

            JSONObject jsonData = new JSONObject(text);
            for (int i = 0; i < jsonData.Count; i++)
            {
                LevelData levelData = new LevelData();
                levelData.level = (int)jsonData[i].GetField("level").f;
                levelData.theme = (int)jsonData[i].GetField("theme").f;
                levelData.stages = new List<StageVariation>();

                JSONObject stages = jsonData[i].GetField("stages");
                for (int ii = 0; ii < stages.Count; ii++)
                {
                    StageVariation stageData = new StageVariation();
                    JSONObject circleChildCount = stages[ii].GetField("circleChild");
                    stageData.circleChild = new int[circleChildCount.Count];
                    stageData.rotation = new RotationData[circleChildCount.Count];
                    // Load circle child;
                    for (int j = 0; j < circleChildCount.Count; j++)
                    {
                        stageData.circleChild[j] = (int)circleChildCount[j].f;
                        // Example: circleChild [12, 8] with rotation [3, 99] gives the two circles
                        // profile 3 and, if no profile 99 exists, profile 0.
                        stageData.rotation[j] = GetRotationDataById((int)stages[ii].GetField("rotation")[j].f);
                        if(stageData.rotation[j] ==null)
                        {
                            stageData.rotation[j] = DataController.GetRotationDataById(0);
                        }
                        
                    }

                    // Load Walls
                    stageData.wall = new List<WallVariation>();
                    // wallData is optional; without it the stage keeps an empty wall list.
                    if (stages[ii].HasField("wallData"))
                    {
                        JSONObject wall = stages[ii].GetField("wallData");

                        for (int j = 0; j < wall.Count; j++)
                        {
                            WallVariation wallVariation = new WallVariation();
                            wallVariation.circleOrder = (int)wall[j].GetField("circleOrder").f;
                            wallVariation.spawnAngle = wall[j].GetField("spawnAngle").f;
                            wallVariation.wallLength = wall[j].GetField("length").f;

                            wallVariation.rotationData = GetRotationDataById((int)wall[j].GetField("rotation").f);
                            if (wallVariation.rotationData == null)
                            {
                                wallVariation.rotationData = DataController.GetRotationDataById(0);
                            }
                            stageData.wall.Add(wallVariation);
                        }
                    }
                    levelData.stages.Add(stageData);
                }

                // bonusData and bossTime are optional. When absent they keep the constructor
                // defaults: an empty JSONObject and 0.
                if (jsonData[i].HasField("bonusData"))
                {
                    levelData.bonusData = jsonData[i].GetField("bonusData");
                }

                if (jsonData[i].HasField("bossTime"))
                {
                    levelData.bossTime = jsonData[i].GetField("bossTime").f;
                }

                GSetting.ListLevelData.Add(levelData);
            }

            Debug.Log("Loaded " + GSetting.ListLevelData.Count + " level");
        }
        catch (System.Exception e)
        {
            LoadLevelData((Resources.Load("LevelDatas", typeof(TextAsset)) as TextAsset).text);
        }
    }

    /// <summary>
    /// Matches on the level field, not on the position in the list.
    /// </summary>
    public static LevelData GetLevelDataById(int id)
    {
        LevelData levelData = null;
        foreach (LevelData item in GSetting.ListLevelData)
        {
            if (item.level == id)
            {
                levelData = item;
                break;
            }
        }
        return levelData;
    }

    /// <summary>
    /// Each array element is passed whole to the ShopItem constructor.
    /// </summary>
    public static void LoadShopItem(string jsonData)
    {
        try
        {
            // Init List
            GSetting.ListShopItem = new List<ShopItem>();

            JSONObject rawData = new JSONObject(jsonData);
            for (int i = 0; i < rawData.Count; i++)
            {
                ShopItem shopItem = new ShopItem(rawData[i]);
                GSetting.ListShopItem.Add(shopItem);
            }
            Debug.Log("Loaded " + GSetting.ListShopItem.Count + " shop item");
        }
        catch (System.Exception e)
        {
            LoadShopItem((Resources.Load("ShopDatas", typeof(TextAsset)) as TextAsset).text);
        }
    }

    /// <summary>
    /// Fills GameSupport.Instance's list, so GameSupport must exist before this runs.
    /// </summary>
    public static void LoadThemeData(string jsonData)
    {
        try
        {
            // Init List
            GameSupport.Instance.listThemeVariation = new List<ThemeVariation>();

            JSONObject rawData = new JSONObject(jsonData);
            for (int i = 0; i < rawData.Count; i++)
            {
                ThemeVariation shopItem = new ThemeVariation(rawData[i]);
                GameSupport.Instance.listThemeVariation.Add(shopItem);
            }
            Debug.Log("Loaded " + GameSupport.Instance.listThemeVariation.Count + " theme");
        }
        catch (System.Exception e)
        {
            LoadThemeData((Resources.Load("ThemeDatas", typeof(TextAsset)) as TextAsset).text);
        }
    }
    #endregion
}
