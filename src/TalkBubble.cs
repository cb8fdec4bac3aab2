/*
 * Cycles a child TextMesh named BubbleText through textArray, showing each entry word-wrapped for
 * textDisplayDuration seconds before moving on.
 */
using UnityEngine;


public class TalkBubble : MonoBehaviour {
	
	public string[] textArray = new string[] {"I have nothing to say!"};
	public float textDisplayDuration = 3.0f;
	public int textWrapLimit = 25;
	public Color textColor = Color.black;

	private TextMesh bubbleText;
	private int currentText;
	private float textDisplayStartTime;

	void Awake() {
		bubbleText = transform.FindChild("BubbleText").GetComponent<TextMesh>();
		bubbleText.color = textColor;
		textDisplayStartTime = Time.time;
	}
	
	void Update () {
		// After the last entry the index wraps back to the first.
		if (currentText >= textArray.Length) {
			currentText = 0;
		}
		
		// The text is rewrapped every frame, so changes to textArray show at once.
		bubbleText.text = AltaNix.Utilities.WrapText(textArray[currentText], textWrapLimit);
		
		if (Time.time > textDisplayStartTime + textDisplayDuration) {
			textDisplayStartTime = Time.time;
			currentText++;
		}
	}
}
