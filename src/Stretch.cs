/*
 * Sets the x scale to the screen's width-to-height ratio with y fixed at 1, keeping z; a 1080 by
 * 1920 screen gives an x of 0.5625.
 */
using UnityEngine;

//##---Helper script for inrgid body picture "XRayLegs.prefab" and "XRayArms.prefab"----##
public class Stretch : MonoBehaviour
{
	private float x;
	private float y;

	void Start()
	{
		//since portrait, y fixed at 1
		y = 1;
		x = Screen.width * y / Screen.height;
		gameObject.transform.localScale = new Vector3(x, y, gameObject.transform.localScale.z);
	}
}
