using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the art of every theme and cannon (filled in the Inspector) and picks the current theme's
/// sprites in LoadTheme.
/// </summary>
public class GameSupport : MonoBehaviour
{
    public static GameSupport Instance;

    [HideInInspector]
    public List<ThemeVariation> listThemeVariation = new List<ThemeVariation>();

    [Header("Theme art")]
    public Sprite[] allBackgrounds;     // by BackgroundId
    public Sprite[] allLaunchers;       // by LauncherId
    public Sprite[] allCircles;         // 4 per CircleId, ring sizes 1..4, smallest first
    public Sprite[] allWalls;           // 2 per WallId: wall_1, wall_2

    [Header("Cannons")]
    public List<Bullet> allBulletPrefabs = new List<Bullet>();      // by cannon id
    public List<GameObject> allFirePrefabs = new List<GameObject>(); // by cannon id

    // Current theme.
    [HideInInspector]
    public Sprite background;
    [HideInInspector]
    public Sprite launcher;
    [HideInInspector]
    public Sprite circle_1;
    [HideInInspector]
    public Sprite[] circle_2;
    [HideInInspector]
    public Sprite[] circle_3;
    [HideInInspector]
    public Sprite[] circle_4;
    [HideInInspector]
    public Sprite wall_1;
    [HideInInspector]
    public Sprite wall_2;
    [HideInInspector]
    public Sprite[] fragments;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Picks the theme with this id (the first theme if none has it). A stage of n rings uses the
    /// n largest ring sprites, innermost first.
    /// </summary>
    public void LoadTheme(int id)
    {
        ThemeVariation theme = listThemeVariation.Find(t => t.ThemeId == id);
        if (theme == null)
        {
            theme = listThemeVariation[0];
        }

        background = allBackgrounds[theme.BackgroundId];
        launcher = allLaunchers[theme.LauncherId];

        int c = theme.CircleId * 4;
        circle_1 = allCircles[c + 3];
        circle_2 = new Sprite[] { allCircles[c + 2], allCircles[c + 3] };
        circle_3 = new Sprite[] { allCircles[c + 1], allCircles[c + 2], allCircles[c + 3] };
        circle_4 = new Sprite[] { allCircles[c], allCircles[c + 1], allCircles[c + 2], allCircles[c + 3] };

        wall_1 = allWalls[theme.WallId * 2];
        wall_2 = allWalls[theme.WallId * 2 + 1];

        fragments = new Sprite[4];
        for (int k = 0; k < fragments.Length; k++)
        {
            fragments[k] = UISupport.Instance.fragAtlas.GetSprite("frag_" + theme.CircleId + "_" + k);
        }
    }
}
