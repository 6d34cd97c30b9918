/*
 * Scales the object in or out over duration seconds of unscaled time, so it runs while the game is
 * paused; close starts from the current scale, so it can reverse an unfinished open.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a dialog or toast scaling in from nothing, and hides it scaling out.
/// </summary>
public class UIScaleAnimation : MonoBehaviour
{
	public float duration = 0.2f;

	public void open()
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(Scale(0f, 1f, false));
	}

	public void close()
	{
		// A coroutine cannot start on an inactive object, so a hidden one is only set inactive.
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
			return;
		}
		StopAllCoroutines();
		StartCoroutine(Scale(transform.localScale.x, 0f, true));
	}

	IEnumerator Scale(float from, float to, bool hideAtEnd)
	{
		for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
		{
			float s = Mathf.Lerp(from, to, t / duration);
			transform.localScale = new Vector3(s, s, 1f);
			yield return null;
		}
		// The loop stops before t reaches duration, so the end scale is set exactly here.
		transform.localScale = new Vector3(to, to, 1f);
		if (hideAtEnd)
		{
			gameObject.SetActive(false);
		}
	}
}
