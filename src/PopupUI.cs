/*
 * Base class for popups. SettingWindow finds the "Window" child, its Image used as the background
 * and an optional close button, and adds an AniFade component to fade popups; ShowPopup then plays
 * the opening animation. SLIDEDOWN moves the window from GSetting.TopPos to the center while
 * fading the background in, and FADEIN fades the whole window through AniFade. The close methods
 * play the reverse, then after moveTime either destroy the popup or deactivate it. SettingWindow
 * must run before ShowPopup or any close, since those use the fields it sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupUI : MonoBehaviour
{
    public PopUpAnimate animate;

    [HideInInspector]
    public Transform window;

    [HideInInspector]
    public Image background;

    [HideInInspector]
    public Button btnClose;

    [HideInInspector]
    public AniFade aniFade;

    /// <summary>
    /// When false, "BtnClose" is not looked up and btnClose stays null.
    /// </summary>
    public bool hasBtnClose = true;

    /// <summary>
    /// When false the popup is only deactivated after closing, so the object stays around for
    /// reuse.
    /// </summary>
    public bool destroyOnClose = true;

    /// <summary>
    /// Length in seconds of the open and close animations, and also the delay before the popup is
    /// destroyed or deactivated.
    /// </summary>
    public float moveTime = 0.3f;

    float moveY = 820f;

    public void SettingWindow()
    {
        window = transform.Find("Window");
        background = window.gameObject.GetComponent<Image>();

        if (hasBtnClose)
        {
            btnClose = window.Find("BtnClose").gameObject.GetComponent<Button>();
            // Wired to Close, which plays no click sound, unlike BtnClose_Click.
            btnClose.onClick.AddListener(Close);
        }

        if (animate == PopUpAnimate.FADEIN)
        {
            // Init returns the AniFade, which is kept for FadeInAll and FadeOutAll.
            aniFade = window.gameObject.AddComponent<AniFade>().Init();
        }
    }

    public void ShowPopup()
    {
        switch (animate)
        {
            case PopUpAnimate.SLIDEDOWN:
                // The window is placed at its start position before the coroutines begin.
                window.SetLocalPosition(GSetting.TopPos);
                break;
            case PopUpAnimate.FADEIN:
                window.SetLocalPosition(Vector3.zero);
                break;
        }

        transform.SetScale(1f);

        switch (animate)
        {
            case PopUpAnimate.SLIDEDOWN:
                StartCoroutine(Fade(background, 0f, 1f, moveTime));
                StartCoroutine(Move(window, GSetting.TopPos, Vector3.zero, moveTime));
                break;
            case PopUpAnimate.FADEIN:
                FadeInAll();
                break;
        }
    }

    void FadeInAll()
    {
        // Alpha is set to zero first, so the popup starts invisible before fading in.
        aniFade.SetAlpha(0f);
        aniFade.Fade(0f, 1f, moveTime, ActionAfterFade.NONE, Vector3.zero);
    }

    void FadeOutAll()
    {
        aniFade.Fade(1f, 0f, moveTime, ActionAfterFade.NONE, Vector3.zero);
    }

    /// <summary>
    /// BtnClose_Click, Close and CloseWithoutDisableBackground run the same animation and destroy
    /// steps; only BtnClose_Click plays the click sound.
    /// </summary>
    public void BtnClose_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);

        switch (animate)
        {
            case PopUpAnimate.SLIDEDOWN:
                // The background fades from its current alpha, so closing during the opening fade
                // has no jump.
                StartCoroutine(Fade(background, background.color.a, 0f, moveTime));
                StartCoroutine(Move(window, Vector3.zero, GSetting.TopPos, moveTime));
                break;
            case PopUpAnimate.FADEIN:
                FadeOutAll();
                break;
        }

        StartCoroutine(CheckDestroy(moveTime));
    }

    public void Close()
    {
        switch (animate)
        {
            case PopUpAnimate.SLIDEDOWN:
                StartCoroutine(Fade(background, background.color.a, 0f, moveTime));
                StartCoroutine(Move(window, Vector3.zero, GSetting.TopPos, moveTime));
                break;
            case PopUpAnimate.FADEIN:
                FadeOutAll();
                break;
        }

        StartCoroutine(CheckDestroy(moveTime));
    }

    public void CloseWithoutDisableBackground()
    {
        switch (animate)
        {
            case PopUpAnimate.SLIDEDOWN:
                StartCoroutine(Fade(background, background.color.a, 0f, moveTime));
                StartCoroutine(Move(window, Vector3.zero, GSetting.TopPos, moveTime));
                break;
            case PopUpAnimate.FADEIN:
                FadeOutAll();
                break;
        }

        StartCoroutine(CheckDestroy(moveTime));
    }

    IEnumerator CheckDestroy(float delay)
    {
        // The wait equals the animation length, so the object is removed or hidden just as the
        // animation ends.
        yield return new WaitForSeconds(delay);

        if (destroyOnClose)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator Fade(Image image, float startAlpha, float endAlpha, float timer)
    {
        Color color = image.color;
        color.a = startAlpha;
        image.color = color;

        if (timer > 0f)
        {
            float t = 0f;
            while (t < 1f)
            {
                // With moveTime 0.3 at 60 fps, t grows by about 0.056 a frame, so the fade takes
                // about 18 frames.
                t += Time.deltaTime / timer;
                color.a = Mathf.Lerp(startAlpha, endAlpha, t);
                image.color = color;
                yield return null;
            }
        }

        // Setting endAlpha after the loop gives an exact final value, and with a timer of zero or
        // less it is the only change.
        color.a = endAlpha;
        image.color = color;
    }

    /// <summary>
    /// Uses the same frame-stepped lerp as Fade, on local position instead of alpha.
    /// </summary>
    IEnumerator Move(Transform transform, Vector3 startPos, Vector3 endPos, float timer)
    {
        transform.SetLocalPosition(startPos);

        if (timer > 0f)
        {
            float t = 0f;
            while (t < 1f)
            {
                t += Time.deltaTime / timer;
                transform.SetLocalPosition(Vector3.Lerp(startPos, endPos, t));
                yield return null;
            }
        }

        transform.SetLocalPosition(endPos);
    }
}
