/*
 * Maps a theme id to background, circle, wall and launcher ids, all read from one JSON object.
 */
using UnityEngine;

public class ThemeVariation 
{
    public int ThemeId;
    public int BackgroundId;
    public int CircleId;
    public int WallId;
    public int LauncherId;

    /// <summary>
    /// Each field is read as a float and truncated to int.
    /// </summary>
    public ThemeVariation(JSONObject json)
    {
        ThemeId = (int)json.GetField("id").f;
        BackgroundId = (int)json.GetField("background").f;
        CircleId = (int)json.GetField("circle").f;
        WallId = (int)json.GetField("wall").f;
        LauncherId = (int)json.GetField("launcher").f;
    }
}
