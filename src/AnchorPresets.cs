using UnityEngine;

public enum AnchorPresets
{
    TopLeft,
    TopCenter,
    TopRight,

    MiddleLeft,
    MiddleCenter,
    MiddleRight,

    BottomLeft,
    BottomCenter,
    BottomRight,

    VertStretchLeft,
    VertStretchRight,
    VertStretchCenter,

    HorStretchTop,
    HorStretchMiddle,
    HorStretchBottom,

    StretchAll
}

public static class RectTransformExtensions
{
    /// <summary>
    /// Sets anchorMin/anchorMax for the preset and places the rect at the offset from them.
    /// </summary>
    public static void SetAnchor(this RectTransform source, AnchorPresets align, int offsetX = 0, int offsetY = 0)
    {
        source.anchoredPosition = new Vector2(offsetX, offsetY);

        switch (align)
        {
            case AnchorPresets.TopLeft: Set(source, 0, 1, 0, 1); break;
            case AnchorPresets.TopCenter: Set(source, 0.5f, 1, 0.5f, 1); break;
            case AnchorPresets.TopRight: Set(source, 1, 1, 1, 1); break;

            case AnchorPresets.MiddleLeft: Set(source, 0, 0.5f, 0, 0.5f); break;
            case AnchorPresets.MiddleCenter: Set(source, 0.5f, 0.5f, 0.5f, 0.5f); break;
            case AnchorPresets.MiddleRight: Set(source, 1, 0.5f, 1, 0.5f); break;

            case AnchorPresets.BottomLeft: Set(source, 0, 0, 0, 0); break;
            case AnchorPresets.BottomCenter: Set(source, 0.5f, 0, 0.5f, 0); break;
            case AnchorPresets.BottomRight: Set(source, 1, 0, 1, 0); break;

            case AnchorPresets.HorStretchTop: Set(source, 0, 1, 1, 1); break;
            case AnchorPresets.HorStretchMiddle: Set(source, 0, 0.5f, 1, 0.5f); break;
            case AnchorPresets.HorStretchBottom: Set(source, 0, 0, 1, 0); break;

            case AnchorPresets.VertStretchLeft: Set(source, 0, 0, 0, 1); break;
            case AnchorPresets.VertStretchCenter: Set(source, 0.5f, 0, 0.5f, 1); break;
            case AnchorPresets.VertStretchRight: Set(source, 1, 0, 1, 1); break;

            case AnchorPresets.StretchAll: Set(source, 0, 0, 1, 1); break;
        }
    }

    static void Set(RectTransform rt, float minX, float minY, float maxX, float maxY)
    {
        rt.anchorMin = new Vector2(minX, minY);
        rt.anchorMax = new Vector2(maxX, maxY);
    }
}
