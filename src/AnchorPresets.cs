/*
 * Snaps a RectTransform's anchors to one of four presets, where 0.5 on an axis pins it to the
 * parent's centre and 0 to 1 stretches it across the parent.
 */
using UnityEngine;

public enum AnchorPresets
{
    MiddleCenter,

    VertStretchCenter,

    HorStretchMiddle,

    StretchAll
}

public static class RectTransformExtensions
{
    /// <summary>
    /// Sets anchorMin/anchorMax for the preset and places the rect on them.
    /// </summary>
    public static void SetAnchor(this RectTransform source, AnchorPresets align)
    {
        // Zeroed before the anchors change, so the pivot lands on the new anchor point; sizeDelta
        // is kept, and an unhandled preset only zeroes the position.
        source.anchoredPosition = Vector2.zero;

        switch (align)
        {
            case AnchorPresets.MiddleCenter: Set(source, 0.5f, 0.5f, 0.5f, 0.5f); break;

            case AnchorPresets.HorStretchMiddle: Set(source, 0, 0.5f, 1, 0.5f); break;

            case AnchorPresets.VertStretchCenter: Set(source, 0.5f, 0, 0.5f, 1); break;

            case AnchorPresets.StretchAll: Set(source, 0, 0, 1, 1); break;
        }
    }

    static void Set(RectTransform rt, float minX, float minY, float maxX, float maxY)
    {
        rt.anchorMin = new Vector2(minX, minY);
        rt.anchorMax = new Vector2(maxX, maxY);
    }
}
