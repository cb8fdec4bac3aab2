/*
 * Scrolls the main texture of the renderer's material at scrollSpeed UV units per second, applying
 * the change at most once every 0.05 seconds.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
	public Vector2 scrollSpeed = new Vector2(0, 0);
	private Vector2 currentOffset = new Vector2(0, 0);
	private float totalUpdateDelta = 0;
	private float updateInterval = 0.05f; //throttle the update a bit so it's less choppy
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		totalUpdateDelta += Time.deltaTime;
		if (totalUpdateDelta >= updateInterval)
		{
			currentOffset += scrollSpeed * totalUpdateDelta;
			
			// C# % keeps the sign of the value, so each part stays between -1 and 1, and negative
			// speeds wrap as negative values.
			currentOffset.x = currentOffset.x % 1.0f;
			currentOffset.y = currentOffset.y % 1.0f;
			renderer.material.SetTextureOffset("_MainTex", currentOffset);
			
			// All the time gathered was applied above, so none of it counts toward the next
			// step.
			totalUpdateDelta = 0;
		}
	}
}
