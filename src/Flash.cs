/*
 * Pulses the object's alpha in a repeating cycle of flashInterval seconds, peaking at the alpha
 * captured in Start. Update finds the position in the cycle and writes a scaled alpha each frame,
 * and Reset restores the peak. GetColor and SetColor test the same sources in the same order, so
 * each frame reads and writes the same color.
 */
using UnityEngine;

public class Flash : MonoBehaviour {
	
	public bool flashWhilePaused = false;
	public bool softFade = true;
	public float flashInterval = 2.0f;
	private float startingAlpha;

	// Use this for initialization
	void Start () {
		startingAlpha = GetColor().a;
	
	}
	
	public void Reset(){
		Color color = GetColor();
		color.a = startingAlpha;
		SetColor(color);
	}
	
	// Update is called once per frame
	void Update () {
		
		float val = Time.time % flashInterval;
		
		if(flashWhilePaused){
			// Real time keeps advancing while Time.timeScale is zero, so the pulse continues while
			// paused.
			val = Time.realtimeSinceStartup % flashInterval;
		}
		
		Color color = GetColor();
		
		// With an interval of 2, soft fade climbs from 0 at val 0 to startingAlpha at val 1, then
		// falls back; val 1.5 gives half of it. Hard fade shows the first half of the cycle and
		// hides the second.
		if(val > flashInterval/2.0f){
			if(softFade){
				color.a = (((flashInterval - val)/flashInterval) * 2.0f) * startingAlpha;
			}else{
				color.a = 0.0f;
			}
		}else{
			if(softFade){
				color.a = ((val/flashInterval) * 2.0f) * startingAlpha;
			}else{
				color.a = startingAlpha;
			}	
		}
		
		SetColor(color);
	}
	
	Color GetColor(){
		TextMesh textMesh = GetComponent<TextMesh>();
		
		if(guiTexture){
			return guiTexture.color;
		}
		if(guiText){
			return guiText.color;
		}
		if(textMesh){
			return textMesh.renderer.material.color;
		}
		// _TintColor is checked first, so a material with both properties is driven through
		// _TintColor.
		if(renderer.material.HasProperty("_TintColor")){
			return renderer.material.GetColor("_TintColor");
		}
		if(renderer.material.HasProperty("_Color")){
			return renderer.material.color;
		}
		
		Debug.LogError("Flash - no color interface found on GetColor for " + name);
		return Color.white;
	}
	
	void SetColor(Color color){
		TextMesh textMesh = GetComponent<TextMesh>();
		
		if(guiTexture){
			guiTexture.color = color;
			return;
		}
		if(guiText){
			guiText.color = color;
			return;
		}
		if(textMesh){
			textMesh.renderer.material.color = color;
			return;
		}
		if(renderer.material.HasProperty("_TintColor")){
			renderer.material.SetColor("_TintColor",color);
			return;
		}
		if(renderer.material.HasProperty("_Color")){
			renderer.material.color = color;
			return;
		}
		
		Debug.LogError("Flash - no color interface found on SetColor for " + name);
	}
}
