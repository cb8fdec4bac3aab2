/*
 * Draws the texture as a partial bar with IMGUI, showing percentageToDraw of it from the chosen
 * edge by clipping it inside a GUI group. Sizes and offsets are scaled by screen width over 1280,
 * or by height over 800 when scaleToScreenWidth is false.
 */
using UnityEngine;

	/*
	 * GuiLinearIndicator
	 * 
	 * - slides indictor in from left to right using GUI
	 * 
	 */

public class GuiLinearIndicator : MonoBehaviour {
	public enum IndicatorDirection { LeftToRight, RightToLeft, TopToBottom, BottomToTop };
	
	public IndicatorDirection direction;
	public Texture indicatorTexture;
	public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public float percentageToDraw = 1.0f;
	public float textureScale = 0.25f;
	public float offsetX = 0.0f;
	public float offsetY = 0.0f;
	public bool scaleToScreenWidth = true;
	
	void OnGUI() {
		// Clamping keeps the group rectangles from getting negative or oversized extents.
		percentageToDraw = Mathf.Clamp(percentageToDraw,0,1);
		
		// On a 1920-wide screen the multiplier is 1.5, so a 400-pixel texture at textureScale 0.25
		// draws 150 wide.
		float scaleMultiplier = 1.0f*Screen.width/1280;
		if (scaleToScreenWidth == false) {
			scaleMultiplier = 1.0f*Screen.height/800;
		}	
		float tmpScale = textureScale*scaleMultiplier;
		float tmpOffsetX = offsetX*scaleMultiplier;
		float tmpOffsetY = offsetY*scaleMultiplier;

		float width = indicatorTexture.width*tmpScale;
		float height = indicatorTexture.height*tmpScale;

		
		// Put into a group for clipping
		if (direction == IndicatorDirection.LeftToRight ) {
			GUI.BeginGroup(new Rect(tmpOffsetX, tmpOffsetY, (percentageToDraw*width), height));
		} else if (direction == IndicatorDirection.RightToLeft ) {
			// For RightToLeft with width 150 and 0.4, the group is 60 wide and starts 90 right of
			// the offset, and the texture drawn at x -90 inside it shows only its rightmost 60
			// pixels.
			GUI.BeginGroup(new Rect(tmpOffsetX+((1-percentageToDraw) * width), tmpOffsetY, (percentageToDraw*width), height));
		} else if (direction == IndicatorDirection.TopToBottom ) {
			GUI.BeginGroup(new Rect(tmpOffsetX, tmpOffsetY, (width), percentageToDraw*height));
		} else if (direction == IndicatorDirection.BottomToTop ) {
			GUI.BeginGroup(new Rect(tmpOffsetX, tmpOffsetY+((1-percentageToDraw) * height), (width), (height)));
		}
		
		GUI.contentColor = new Color(1, 0, 0, 1);
		
		// Draw group - indicator
		if (direction == IndicatorDirection.LeftToRight ) {
			GUI.DrawTexture( new Rect(0, 0, width , height ), indicatorTexture );
		} else if (direction == IndicatorDirection.RightToLeft ) {
			GUI.DrawTexture( new Rect(-(1-percentageToDraw) * width, 0, width , height ), indicatorTexture );
		} else if (direction == IndicatorDirection.TopToBottom ) {
			GUI.DrawTexture( new Rect(0, 0, width , height ), indicatorTexture );
		} else if (direction == IndicatorDirection.BottomToTop ) {
			GUI.DrawTexture( new Rect(0, -(1-percentageToDraw) * height, width , height ), indicatorTexture );
		}

		GUI.EndGroup();
	}
}
