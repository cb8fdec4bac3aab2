/*
 * Awake copies the inspector colours as the start colours and makes this object the static
 * instance, so UpdateColors changes only the most recently woken object while RevertToStartColors
 * restores the copies.
 */
using UnityEngine;

/// <summary>
/// Holds the top, middle and bottom colours of the camera's gradient background.
/// </summary>
public class GradientBackground : MonoBehaviour {

	public Color topColor = Color.white;
	public Color middleColor = Color.white;
	public Color bottomColor = Color.white;

	private Color startTopColor;
	private Color startMiddleColor;
	private Color startBottomColor;

	/// <summary>
	/// Null until an Awake runs, and until then UpdateColors does nothing.
	/// </summary>
	private static GradientBackground instance;

	void Awake() {
		instance = this;
		startTopColor = topColor;
		startMiddleColor = middleColor;
		startBottomColor = bottomColor;
	}

	public static void UpdateColors(Color top, Color middle, Color bottom) {
		if (instance) {
			instance.topColor = top;
			instance.middleColor = middle;
			instance.bottomColor = bottom;
		}
	}

	public void RevertToStartColors() {
		topColor = startTopColor;
		middleColor = startMiddleColor;
		bottomColor = startBottomColor;
	}
}
