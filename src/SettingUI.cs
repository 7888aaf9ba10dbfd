/*
 * Base class for sliding or fading popup windows. SettingWindow, which subclasses call in Awake,
 * finds the Window child, sizes its background to the screen when needSetAnchor is set, parks the
 * window at the chosen off-screen start position, adds an AniFade for FADE and wires the close
 * button. ShowUI animates the window to the local origin, and HideUI returns it to startPos or
 * fades it out, each according to windowAnimation. The move-out and fade-out coroutines are kept
 * in fields so ShowUI can cancel a close still in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
    [HideInInspector]
    public Image background;
    [HideInInspector]
    public Transform window;

    public WAnimation windowAnimation;
    public WStartPos windowStartPos;
    public bool hasBtnClose;
    public bool needSetAnchor;

    /// <summary>
    /// Where the window rests while hidden and where _MoveOut returns it.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    private Coroutine moveOut;
    private Coroutine fadeOut;

    [HideInInspector]
    public Button btnClose;
    [HideInInspector]
    public Button btnCloseGround;
    public bool isLoaded;
    /// <summary>
    /// Duration in seconds used by every show and hide animation.
    /// </summary>
    public float moveTime = 0.2f;
    [HideInInspector]
    public AniFade aniFade;

    public void SettingWindow()
    {
        // Requires a child named Window whose Image becomes background.
        window = transform.Find("Window");
        background = window.gameObject.GetComponent<Image>();

        if (needSetAnchor)
        {
            Debug.Log("ScreenRatio: " + GSetting.ScreenRatio);
            if (background.type == Image.Type.Simple)
            {
                // Below a 16:9 ratio the background stretches across the width and takes height
                // WidthRatio * ScreenHeight; at or above it, the background stretches vertically
                // and takes width ScreenWidth / WidthRatio.
                if (GSetting.ScreenRatio < 16f / 9f)
                {
                    background.rectTransform.SetAnchor(AnchorPresets.HorStretchMiddle);
                    background.rectTransform.sizeDelta = new Vector2(0, GSetting.WidthRatio * GSetting.ScreenHeight);
                }
                else
                {
                    background.rectTransform.SetAnchor(AnchorPresets.VertStretchCenter);
                    background.rectTransform.sizeDelta = new Vector2(1 / GSetting.WidthRatio * GSetting.ScreenWidth, 0);
                }
            }
            else if (background.type == Image.Type.Filled)
            {
                // Filled images are sized to the full screen on both axes instead.
                Debug.Log("W: " + GSetting.ScreenWidth);
                Debug.Log("H: " + GSetting.ScreenHeight);
                background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GSetting.ScreenWidth);
                background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GSetting.ScreenHeight);
            }
        }

        // animation
        switch (windowStartPos)
        {
            // Each case starts the window off-screen on that side; any other value leaves startPos
            // at zero.
            case WStartPos.TOP:
                window.localPosition = GSetting.TopPos;
                startPos = GSetting.TopPos;
                endPos = GSetting.BottomPos;
                break;
            case WStartPos.BOTTOM:
                window.localPosition = GSetting.BottomPos;
                startPos = GSetting.BottomPos;
                endPos = GSetting.TopPos;
                break;
            case WStartPos.LEFT:
                window.localPosition = GSetting.LeftPos;
                startPos = GSetting.LeftPos;
                endPos = GSetting.RightPos;
                break;
            case WStartPos.RIGHT:
                window.localPosition = GSetting.RightPos;
                startPos = GSetting.RightPos;
                endPos = GSetting.LeftPos;
                break;
        }

        // The AniFade is added only once, even if SettingWindow runs again.
        if (windowAnimation == WAnimation.FADE)
        {
            if (aniFade == null)
                aniFade = window.gameObject.AddComponent<AniFade>().Init();
        }

        // close button
        if (hasBtnClose)
        {
            // Expects a BtnClose child under Window when hasBtnClose is set.
            btnClose = window.Find("BtnClose").gameObject.GetComponent<Button>();
            btnClose.onClick.AddListener(BtnClose_Click);
        }
    }

    public void BtnClose_Click()
    {
        // The button path plays the click sound, while Close hides without it.
        SoundManager.instance.Play(SoundKey.CLICK);
        HideUI();
    }

    public void Close()
    {
        HideUI();
    }

    public void ShowUI()
    {
        // A close still sliding or fading out is stopped first, so it can't hide the window again.
        if (moveOut != null)
            StopCoroutine(moveOut);
        if (fadeOut != null)
            StopCoroutine(fadeOut);
        // Activated before animating because the hide paths deactivate the window.
        window.gameObject.SetActive(true);
        switch (windowAnimation)
        {
            case WAnimation.MOVE:
                StartCoroutine(_MoveIn(moveTime));
                break;
            case WAnimation.FADE_MOVE:
                StartCoroutine(_MoveIn(moveTime));
                // FADE_MOVE forces the background alpha to 0, so the fade always starts from
                // transparent.
                Color bgColor = background.color;
                bgColor.a = 0;
                background.color = bgColor;
                StartCoroutine(_FadeIn(moveTime));
                break;
            case WAnimation.FADE:
                FadeInAll();
                break;
            // Any other value just activates the window where it stands.
            default:
                break;
        }
    }

    private void HideUI()
    {
        switch (windowAnimation)
        {
            case WAnimation.MOVE:
                // The handles are stored so a later ShowUI can stop them.
                moveOut = StartCoroutine(_MoveOut(moveTime));
                break;
            case WAnimation.FADE_MOVE:
                moveOut = StartCoroutine(_MoveOut(moveTime));
                fadeOut = StartCoroutine(_FadeOut(moveTime));
                break;
            case WAnimation.FADE:
                // FADE hands the work to AniFade with DISABLE_OBJECT and GSetting.RightPos as the
                // final position.
                FadeOutAll();
                break;
            default:
                break;
        }
    }


    #region Action
    private void FadeInAll()
    {
        // Resets alpha and puts the window at the origin before fading everything to 1.
        aniFade.SetAlpha(0);
        window.SetLocalPosition(Vector3.zero);
        aniFade.Fade(0, 1, moveTime, ActionAfterFade.NONE, Vector3.zero);
    }

    private void FadeOutAll()
    {
        aniFade.Fade(1, 0, moveTime, ActionAfterFade.DISABLE_OBJECT, GSetting.RightPos);
    }

    IEnumerator _MoveIn(float timer)
    {
        // Starts from wherever the window is now, so a show that interrupts a hide continues from
        // that point. With moveTime 0.2 at 60 fps, t reaches 1 in about 12 frames.
        Vector3 currPos = window.transform.localPosition;
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                window.transform.localPosition = Vector3.Lerp(currPos, Vector3.zero, t);
                yield return null;
            }
        }
        // Guarantees the exact origin, and a timer of 0 or less jumps there at once.
        window.transform.localPosition = Vector3.zero;
    }

    IEnumerator _MoveOut(float timer)
    {
        Vector3 currPos = window.transform.localPosition;
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                window.transform.localPosition = Vector3.Lerp(currPos, startPos, t);
                yield return null;
            }
        }
        // The window is deactivated only after it reaches startPos.
        window.transform.localPosition = startPos;
        window.gameObject.SetActive(false);
    }

    IEnumerator _FadeIn(float timer)
    {
        Color currColor = background.color;
        // Fades from the current alpha rather than from 0.
        float currApha = background.color.a;
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                float alpha = Mathf.Lerp(currApha, 1, t);
                currColor.a = alpha;
                background.color = currColor;
                yield return null;
            }
        }
        currColor.a = 1;
        background.color = currColor;
    }

    IEnumerator _FadeOut(float timer)
    {
        Color currColor = background.color;
        float currApha = background.color.a;
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                float alpha = Mathf.Lerp(currApha, 0, t);
                currColor.a = alpha;
                background.color = currColor;
                yield return null;
            }
        }
        currColor.a = 0;
        background.color = currColor;
        // Under FADE_MOVE, both this and _MoveOut deactivate the window, and both run for the same
        // time.
        window.gameObject.SetActive(false);
    }
    #endregion
}
