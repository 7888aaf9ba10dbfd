/*
 * Resizes this object's RectTransform once at Start, based on rectType: it copies the parent's
 * size, fits an area computed from the GSetting screen values, or stretches one axis to the screen
 * width or height.
 */
using UnityEngine;

public class SetScreenRect : MonoBehaviour
{
    public RectType rectType;
    private RectTransform rect;
    // Start is called before the first frame update
    void Start()
    {
        rect = gameObject.GetComponent<RectTransform>();
        switch (rectType)
        {
            case RectType.FILL:
                // The parent's sizeDelta equals its real size only when the parent's anchors meet
                // at one point; with stretched anchors it is only the offset from the anchor box.
                RectTransform parentRect = this.transform.parent.gameObject.GetComponent<RectTransform>();
                if (parentRect)
                {
                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentRect.sizeDelta.x);
                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentRect.sizeDelta.y);
                }
                break;
            case RectType.FIT:
                // Ratios up to 1.7777778 take the full ScreenWidth and a height scaled by
                // WidthRatio; wider ratios use the else branch.
                if (GSetting.ScreenRatio <= 1.7777778f) {
                    rect.SetAnchor(AnchorPresets.MiddleCenter);
                    rect.sizeDelta = new Vector2(GSetting.ScreenWidth, GSetting.ScreenHeight * GSetting.WidthRatio);
                }
                else {
                    rect.SetAnchor(AnchorPresets.MiddleCenter);
                    // Example: WidthRatio 0.5 gives a rate of 2, so the width becomes 720 * 2 =
                    // 1440 and the height becomes twice ScreenHeight.
                    float standardSizeRate = (1f / GSetting.WidthRatio);
                    rect.sizeDelta = new Vector2(720f * standardSizeRate, GSetting.ScreenHeight * standardSizeRate);
                }
                break;
            case RectType.FILL_X:
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GSetting.ScreenWidth);
                break;
            case RectType.FILL_Y:
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GSetting.ScreenHeight);
                break;
            default:
                break;
        }
    }
}
