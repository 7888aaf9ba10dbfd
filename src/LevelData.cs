/*
 * Plain holders for one level's parsed data, and for an inspector-editable set of apple and knife
 * angles with an apple probability.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelData
{
    public int level;
    public int theme;
    public List<StageVariation> stages;
    public JSONObject bonusData;
    public float bossTime;
    /// <summary>
    /// These defaults stay in place when optional JSON fields are absent.
    /// </summary>
    public LevelData()
    {
        level = 0;
        theme = 0;
        stages = new List<StageVariation>();
        bonusData = new JSONObject();
        bossTime = 0;
    }
}
[System.Serializable]
public class LevelVariation
{
    [Range(0, 1f)]
    public float applePosibility = 0.5f;
    public List<float> AppleAngles = new List<float>();
    public List<float> KnifeAngles = new List<float>();
}
