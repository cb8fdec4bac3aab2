// Stand-in for the CameraFade full-screen fade script: a colour overlay whose alpha really moves on
// the game clock, then calls the caller's callback. It draws nothing.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	static CameraFade theInstance;

	Color overlayColor = Color.clear;
	bool fading;
	float fromAlpha;
	float toAlpha;
	float fadeDuration;
	float fadeDelay;
	float elapsed;
	Action onFinish;

	// The overlay's colour now; its alpha is 1 when the screen is fully covered.
	public static Color currentColor
	{
		get { return theInstance != null ? theInstance.overlayColor : Color.clear; }
	}

	public static bool isFading
	{
		get { return theInstance != null && theInstance.fading; }
	}

	static CameraFade instance
	{
		get
		{
			if (theInstance == null)
			{
				GameObject go = new GameObject("CameraFade");
				DontDestroyOnLoad(go);
				theInstance = go.AddComponent<CameraFade>();
			}
			return theInstance;
		}
	}

	// A fade in goes from the colour to clear, a fade out from clear to the colour. A delay of zero
	// or less starts at once. A new fade replaces the running one, whose callback is then called at
	// once so that it is never lost.
	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinish)
	{
		CameraFade fade = instance;
		while (fade.fading)
			fade.Finish();

		fade.fromAlpha = isFadeIn ? 1f : 0f;
		fade.toAlpha = isFadeIn ? 0f : 1f;
		fade.overlayColor = new Color(color.r, color.g, color.b, fade.fromAlpha);
		fade.fadeDuration = duration;
		fade.fadeDelay = Mathf.Max(delay, 0f);
		fade.elapsed = 0f;
		fade.onFinish = onFinish;
		fade.fading = true;
	}

	void Update()
	{
		if (!fading)
			return;

		elapsed += Time.deltaTime;
		if (elapsed < fadeDelay)
			return;

		float t = fadeDuration > 0f ? Mathf.Clamp((elapsed - fadeDelay) / fadeDuration, 0f, 1f) : 1f;
		overlayColor.a = Mathf.Lerp(fromAlpha, toAlpha, t);
		if (t >= 1f)
			Finish();
	}

	void Finish()
	{
		overlayColor.a = toAlpha;
		fading = false;
		Action callback = onFinish;
		onFinish = null;
		if (callback != null)
			callback();
	}
}
