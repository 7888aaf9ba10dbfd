using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global game state shared across scenes: loaded data, screen metrics and build flags.
/// </summary>
public static class GSetting
{
    // Max ring/wall speed in degrees per second.
    public const float maxV = 300f;
    // Collider thickness in the ring's canvas units.
    public const float circleColliderHeight = 20f;
    public const float wallColliderHeight = 20f;

    public static int CurrLevel;
    public static LevelData CurrLevelData;

    public static List<LevelData> ListLevelData;
    public static List<RotationData> ListRotationData;
    public static List<ShopItem> ListShopItem;

    public static bool IsRelease;
    public static bool IsTest;
    public static bool IsGodMode;
    public static bool IsActiveReplayFromFirstLevel;

    public static float ScreenWidth;
    public static float ScreenHeight;
    public static float WidthRatio;
    public static float ScreenRatio;

    public static Vector3 LeftPos;
    public static Vector3 RightPos;
    public static Vector3 TopPos;
    public static Vector3 BottomPos;

    // GameTime seconds when the current level started.
    public static int StartPlayTime;

    /// <summary>
    /// Called once at start-up: empty data lists.
    /// </summary>
    public static void Init()
    {
        ListLevelData = new List<LevelData>();
        ListRotationData = new List<RotationData>();
        ListShopItem = new List<ShopItem>();
    }
}
