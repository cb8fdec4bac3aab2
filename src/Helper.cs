/*
 * Screen-to-world helpers that rely on Camera.main.
 */
using UnityEngine;

public class Helper{
	public static Vector3 PointInLocalUnits(Vector3 pos) 
	{
		return Camera.main.ScreenToWorldPoint(pos);
	}
	public static Bounds ScreenBoundsInUnits(){
		float screenAspect = (float)Screen.width/(float) Screen.height;
		// orthographicSize is half the view height: size 5 at 1920×1080 gives 10 units by about
		// 17.8.
		float cameraHeight = Camera.main.orthographicSize *2;
		Bounds bounds = new Bounds(Camera.main.transform.position, new Vector3(cameraHeight*screenAspect,cameraHeight,0));
		return bounds;
	}
}
