using UnityEngine;

/// <summary>
/// While enabled, fades the alpha of every renderer on this object and its children from 1 to 0
/// over fadeTime, then disables itself. Enabling it again or ResetAndStart restarts the fade.
/// </summary>
public class Fade : MonoBehaviour {

	public float fadeTime = 1.0f;
	private float elapsedTime;

	void OnEnable() {
		elapsedTime = 0;
		SetAlpha(1);
	}

	public void ResetAndStart() {
		OnEnable();
		enabled = true;
	}

	void Update() {
		elapsedTime += Time.deltaTime;
		float alpha = Mathf.Clamp01(1 - elapsedTime / fadeTime);
		SetAlpha(alpha);
		if (alpha == 0) {
			enabled = false;
		}
	}

	void SetAlpha(float alpha) {
		foreach (Renderer childRenderer in GetComponentsInChildren<Renderer>()) {
			Color color = childRenderer.material.color;
			color.a = alpha;
			childRenderer.material.color = color;
		}
	}
}
