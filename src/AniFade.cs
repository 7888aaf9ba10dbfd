/*
 * Fades every Image and Text found under this object together, then runs a follow-up action. Init
 * takes a one-time snapshot of those children into the public lists, so it must run before
 * SetAlpha or Fade, and graphics added afterwards are left out until Init runs again. Fade sets
 * the start alpha at once and leaves the timed ramp and the final ActionAfterFade to a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AniFade : MonoBehaviour
{
	private Image[] sprList;
	private Text[] lbList;

	public List<Image> listImage;
	public List<Text> listText;

	public AniFade Init()
	{
		sprList = gameObject.GetComponentsInChildren<Image>();
		lbList = gameObject.GetComponentsInChildren<Text>();

		listImage = new List<Image>();
		listText = new List<Text>();

		for (int i = 0; i < sprList.Length; i++) {
			listImage.Add(sprList[i]);
		}

		for (int i = 0; i < lbList.Length; i++) {
			listText.Add(lbList[i]);
		}
		return this;
	}

	public void SetAlpha(float alpha)
	{
		for (int i = 0; i < listImage.Count; i++) {
			// Only the alpha channel changes; each graphic keeps its own red, green and blue.
			listImage[i].color = new Color(listImage[i].color.r, listImage[i].color.g, listImage[i].color.b, alpha);
		}
		for (int i = 0; i < listText.Count; i++) {
			listText[i].color = new Color(listText[i].color.r, listText[i].color.g, listText[i].color.b, alpha);
		}
	}

	public void Fade(float start, float end, float timer, ActionAfterFade action, Vector3 newPos)
	{
		// An inactive object cannot run a coroutine, so nothing happens: no fade and no follow-up
		// action.
		if (!gameObject.activeSelf) {
			return;
		}
		SetAlpha(start);
		StartCoroutine(_Fade(start, end, timer, action, newPos));
	}

	private IEnumerator _Fade(float start, float end, float timer, ActionAfterFade action, Vector3 newPos)
	{
		if (timer > 0) {
			float t = 0.0f;
			while (t < 1.0f) {
				// t grows by the fraction of timer that has passed. With timer 0.5 at 60 fps it
				// gains about 0.033 per frame, so the fade takes about 30 frames.
				t += Time.deltaTime / timer;
				SetAlpha(Mathf.Lerp(start, end, t));
				yield return null;
			}
		}

		// t can pass 1 on the last step, so the exact end alpha is set here.
		SetAlpha(end);

		if (action == ActionAfterFade.REMOVE_COMPONENT) {
		} else if (action == ActionAfterFade.DISABLE_OBJECT) {
			gameObject.SetActive(false);
		} else if (action == ActionAfterFade.REMOVE_OBJECT) {
			Destroy(gameObject);
		} else if (action == ActionAfterFade.SET_POSITION) {
			transform.SetLocalPosition(newPos);
		} else if (action == ActionAfterFade.REMOVE_PARENT) {
			Destroy(transform.parent.gameObject);
		}
	}
}
