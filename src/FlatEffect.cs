/*
 * Animates flying currency icons and screen-shake tilts. The component persists across scene loads
 * and is reached through Instance. ReceiveCurrency runs a coroutine that spawns goldPrefab under
 * this object, moves it along curves from a source point to a target point, then pulses the bar's
 * Value text while setting it to the current gold, and finally destroys the coin. The static
 * converters map screen positions into the local coordinates used for the coins. Shake tilts a
 * transform randomly around z for a set time and tracks one running shake so that restarting it
 * restores the rotation first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlatEffect : MonoBehaviour {
	public static FlatEffect Instance;
	public GameObject goldPrefab;

	private void Awake() {
		// Only the first instance is stored, but every instance's object is kept across scene
		// loads.
		if (Instance == null) {
			Instance = this;
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start() {

	}

	public void ReceiveCurrency(Vector3 targetPos, Vector3 sourcePos, Transform targetBar, Currency currency) {
		StartCoroutine(_ReceiveCurrency(targetPos, sourcePos, targetBar, currency));
	}

	IEnumerator _ReceiveCurrency(Vector3 targetPos, Vector3 sourcePos, Transform targetBar, Currency currency) {
		// targetBar must have children named Icon (with an Image) and Value (with a Text).
		var icon = targetBar.Find("Icon").gameObject.GetComponent<Image>();
		var value = targetBar.Find("Value").gameObject.GetComponent<Text>();

		yield return new WaitForFixedUpdate();

		Vector3 startPos = sourcePos;
		Vector3 endPos = targetPos;

		GameObject item = null;
		float minX = -5f, maxX = 5f, timer = 0.5f;
		// All three listed currencies spawn the same goldPrefab.
		switch (currency) {
			case Currency.LIVE:
				item = (GameObject)Instantiate(goldPrefab.gameObject, Vector3.zero, Quaternion.identity);
				break;
			case Currency.GOLD:
				item = (GameObject)Instantiate(goldPrefab.gameObject, Vector3.zero, Quaternion.identity);
				break;
			case Currency.DIAMOND:
				item = (GameObject)Instantiate(goldPrefab.gameObject, Vector3.zero, Quaternion.identity);
				break;
		}
		// Overrides the initial values: the sideways bulge is at most ±2.5 and the curves end at
		// time 0.1.
		minX = -2.5f; maxX = 2.5f; timer = 0.1f;
		item.transform.parent = transform;
		item.transform.SetScale(2f);
		item.transform.SetLocalPosition(startPos);

		// The curves run from time 0 to 0.1. A middle key at 0.05 shifts x by a random amount in
		// [-2.5, 2.5] from the start x, which bends the path into an arc.
		AnimationCurve curveX = new AnimationCurve(new Keyframe(0, startPos.x), new Keyframe(timer, endPos.x));
		AnimationCurve curveY = new AnimationCurve(new Keyframe(0, startPos.y), new Keyframe(timer, endPos.y));
		curveX.AddKey(timer / 2, item.transform.localPosition.x + Random.Range(minX, maxX));

		if (!targetBar.gameObject.activeSelf) {
			targetBar.gameObject.SetActive(true);
		}

		float startTime = Time.time;
		float speed = 2.0f;
		float distCovered = 0;

		while (distCovered < timer) {
			// Curve time is elapsed seconds divided by 2, so reaching time 0.1 takes about 0.2 s,
			// stepped once per fixed update.
			distCovered = (Time.time - startTime) / speed;

			item.transform.SetLocalPosition(new Vector3(curveX.Evaluate(distCovered), curveY.Evaluate(distCovered), 0));
			yield return new WaitForFixedUpdate();
		}

		float aniTimer = 0.3f;
		value.transform.SetScale(1);
		float t = 0.0f;
		while (t < 1.0f) {
			// t grows by deltaTime / 0.15, so each scale phase lasts about 0.15 s: the text grows
			// to 1.5, its value is updated, then it shrinks back to 1.
			t += Time.deltaTime * (1 / (aniTimer / 2));
			value.transform.SetScale(Mathf.Lerp(1, 1.5f, t));
			yield return null;
		}
		// Every listed currency shows the current gold value.
		switch (currency) {
			case Currency.LIVE:
				value.text = PlayerData.GetGold().ToString();
				break;
			case Currency.GOLD:
				value.text = PlayerData.GetGold().ToString();
				break;
			case Currency.DIAMOND:
				value.text = PlayerData.GetGold().ToString();
				break;
		}

		t = 0.0f;
		while (t < 1.0f) {
			t += Time.deltaTime * (1 / (aniTimer / 2));
			value.transform.SetScale(Mathf.Lerp(1.5f, 1, t));
			yield return null;
		}
		// Forces the exact scale, since the final Lerp step can stop short of 1.
		value.transform.SetScale(1);

		Destroy(item);
	}

	/// <summary>
	/// Centres the point on the screen and scales it so the screen height spans 30 units. On a
	/// 1080×1920 screen, point (540, 1920) becomes (0, 960) and then (0, 15).
	/// </summary>
	public static Vector3 WorldToAnimationPos(Vector3 screenPos) {
		var animPos = Vector3.zero;
		float ratio = 30f / Screen.height;
		var pos = screenPos - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		animPos = new Vector3(pos.x * ratio, pos.y * ratio, 0);
		return animPos;
	}

	/// <summary>
	/// Divides by 64 with no recentring, so (128, 64) becomes (2, 1).
	/// </summary>
	public static Vector3 UIToAnimationPos(Vector3 screenPos) {
		var animPos = Vector3.zero;
		float ratio = 1/64f;
		var pos = screenPos;
		animPos = new Vector3(pos.x * ratio, pos.y * ratio, 0);
		return animPos;
	}

	/// <summary>
	/// Only one running shake is tracked at a time; starting a shake on a different transform
	/// overwrites these fields.
	/// </summary>
	Coroutine shake;
	Transform shakeTransform;
	Quaternion shakeRotation;

	public void Shake(Transform transform, float timer) {
		// A shake still running on this transform is stopped and its rotation put back first, so the
		// new shake starts from the untilted rotation.
		if (shakeTransform == transform) {
			StopCoroutine(shake);
			transform.rotation = shakeRotation;
		}
		shake = StartCoroutine(_Shake(transform, timer));
	}

	IEnumerator _Shake(Transform transform, float timer) {
		// Each frame adds a random z tilt in [-10, 10) degrees to the original angles. A timer of
		// 0 or less just restores the rotation.
		float shakeRange = 20f;
		Quaternion originalRotation = transform.rotation;
		shakeTransform = transform;
		shakeRotation = originalRotation;
		if (timer > 0.0f) {
			float t = 0.0f;
			while (t < 1.0f) {
				t += Time.deltaTime * (1 / timer);
				float z = Random.value * shakeRange - shakeRange / 2;
				transform.eulerAngles = originalRotation.eulerAngles + new Vector3(0, 0, z);
				yield return null;
			}
		}
		transform.rotation = originalRotation;
		shakeTransform = null;
	}
}
