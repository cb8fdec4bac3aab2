/*
 * Draws a list of strings as immediate-mode GUI labels that scroll through the screen in a loop,
 * horizontally or vertically. It uses a virtual space 1280 units wide, and each string is spaced
 * spaceBetweenTextBlocks from the next. It can fade text out near the far edge, shade it from red
 * to yellow as it moves, and add a drop shadow.
 */
using UnityEngine;

public class ScrollingText : MonoBehaviour
{
	public enum ScrollMode { Horizontal, Vertical};
	
	public ScrollMode scrollMode = ScrollMode.Horizontal;
	
	public string[] textArray;
	
	public float startingOffset = 0;
	public float speed = 100;
	
	public Font creditsFont;
	
	public int spaceBetweenTextBlocks = 800;
	
	public bool shadow = false;
	
	public bool cycleColor = true;
	
	private float virtualWidth = 1280;
	private float virtualHeight = 720;
	
	public float location = 0;
	public float fadeOutLocationStart = 0;
	public float fadeOutLocationEnd = 0;
	
	void OnGUI () 
	{
		// The height follows the screen's aspect, so on 1920x1080 it is 1080/1920 × 1280 = 720,
		// and the GUI.matrix scale below is the same on both axes.
		virtualHeight = ( ((float)Screen.height / (float)Screen.width) * virtualWidth );
		
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3(Screen.width / virtualWidth, Screen.height / virtualHeight, 1)); 
		
		GUIStyle fontStyle = new GUIStyle();
		fontStyle.font = creditsFont;
		startingOffset += Time.deltaTime * speed;
		// With 3 strings and a spacing of 800, the scroll resets after 5 × 800 = 4000 units.
		if (startingOffset > (textArray.Length+2)*spaceBetweenTextBlocks) 
		{
			startingOffset = 0;
		}
		
		for (int i = 0; i < textArray.Length; i++) 
		{
			GUIStyle style = GUI.skin.GetStyle("Label");
			style.alignment = TextAnchor.MiddleCenter;
			
			// The array is read in reverse, so textArray[0] has the largest currentItem and is the
			// first string to come on screen.
			GUIContent content = new GUIContent(textArray[textArray.Length - i - 1]);
			Vector2 size = GUI.skin.label.CalcSize(content);
			
			// With 3 strings, a spacing of 800 and an offset of 0, the items sit at -2400, -1600
			// and -800, and all of them move forward with startingOffset.
			float currentItem = (textArray.Length * -spaceBetweenTextBlocks) + ((i * spaceBetweenTextBlocks) + startingOffset); 
			
			GUI.skin.font = creditsFont;
			
			float fadeAlpha = 1f;
			
			// A fadeOutLocationStart of 0 turns fading off. The start and end values are fractions
			// of the width, or of the height in vertical mode.
			if (fadeOutLocationStart != 0)
			{
				float fadeEnd = ((scrollMode == ScrollMode.Horizontal) ? virtualWidth : virtualHeight);
				
				float value = (currentItem) / fadeEnd;
				
				if (value >= fadeOutLocationEnd)
				{
					fadeAlpha = 0;
				}
				else if (value > fadeOutLocationStart)
				{
					float newFadeRange = (fadeOutLocationEnd - fadeOutLocationStart);
					
					// For example, with start 0.5, end 0.8 and a width of 1280, an item at 832
					// gives a value of 0.65 and an alpha of 1 − 0.15/0.3 = 0.5.
					fadeAlpha = 1-((value - fadeOutLocationStart)/newFadeRange);
				}
			}
			
			float green = 1;
			float blue = 1;
			if ( cycleColor )
			{
				// This is 1800 degrees per virtual width, so green goes through a full cycle every
				// 256 units while blue stays 0.
				green = Mathf.Sin( (10*(currentItem  / virtualWidth) * 180) * Mathf.Deg2Rad );
				blue = 0;
			}
			
			GUI.color = new Color(1, green, blue, fadeAlpha);
			
			if (scrollMode == ScrollMode.Horizontal)
			{
				// x = virtualWidth − currentItem, so the text moves right to left. location places
				// it along the other axis as a fraction of the height.
				Rect re = new Rect(
			    	virtualWidth-currentItem - size.x/2,
			    	(virtualHeight * location) - size.y/2,
			    	size.x, size.y);
				
				if (shadow)
				{
					Color col = GUI.color;
					re.x += 2;
					re.y += 2;
					
					GUI.color = new Color(0, 0, 0, GUI.color.a);
					GUI.Label(re, textArray[textArray.Length - i - 1], style);
					
					GUI.color = col;
					
					// The shadow is drawn at +2,+2 and the main label at −2,−2 from the computed
					// rectangle, so the two sit 4 units apart.
					re.x -= 4;
					re.y -= 4;
				}
			    GUI.Label(re, textArray[textArray.Length - i - 1], style);
			}
			else
			{
				Rect re = new Rect((virtualWidth * location) - size.x/2,
				    	virtualHeight-currentItem - size.y/2,
				    	size.x, size.y);
				
				if (shadow)
				{
					Color col = GUI.color;
					
					re.x += 2;
					re.y += 2;
					
					GUI.color = new Color(0, 0, 0, GUI.color.a);
					GUI.Label(re, textArray[textArray.Length - i - 1], style);
					
					GUI.color = col;
					
					re.x -= 4;
					re.y -= 4;
				}
				
			    GUI.Label(re, textArray[textArray.Length - i - 1], style);
			}
			
		} 
	}
}
