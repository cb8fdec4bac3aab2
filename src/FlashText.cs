/*
 * Pulses alpha like Flash but peaks at full opacity rather than the starting alpha. It only
 * handles a GUI texture, GUI text or TextMesh material, in that order, and writes nothing if none
 * is present.
 */
using UnityEngine;

public class FlashText : MonoBehaviour {
	
	public bool flashWhilePaused = false;
	public bool softFade = true;
	public float flashInterval = 2.0f;

	// Update is called once per frame
	void Update () {
		
		float val = Time.time % flashInterval;
		
		if(flashWhilePaused){
			val = Time.realtimeSinceStartup % flashInterval;
		}
		
		TextMesh textMesh = GetComponent<TextMesh>();
		
		// The second half of the cycle fades out: with an interval of 2 and val 1.5, soft fade
		// gives alpha (0.5/2)*2 = 0.5.
		if(val > flashInterval/2.0f){
			Color color = Color.white;
			if(guiTexture){
				color = guiTexture.color;
			}else if(guiText){
				color = guiText.color;
			}else if(textMesh){
				color = textMesh.renderer.material.color;
			}
			if(softFade){
				color.a = ((flashInterval - val)/flashInterval) * 2.0f;
			}else{
				color.a = 0.0f;
			}
			
			if(guiTexture){
				guiTexture.color = color;
			}else if(guiText){
				guiText.color = color;
			}else if(textMesh){
				textMesh.renderer.material.color = color;
			}
		}else{
			// The current color is read first so only alpha changes and the source keeps its RGB.
			Color color = Color.white;
			if(guiTexture){
				color = guiTexture.color;
			}else if(guiText){
				color = guiText.color;
			}else if(textMesh){
				color = textMesh.renderer.material.color;
			}
			if(softFade){
				color.a = (val/flashInterval) * 2.0f;
			}else{
				color.a = 1.0f;
			}
			if(guiTexture){
				guiTexture.color = color;
			}else if(guiText){
				guiText.color = color;
			}else if(textMesh){
				textMesh.renderer.material.color = color;
			}
		}
	}
}
