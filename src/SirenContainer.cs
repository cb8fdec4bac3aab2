/*
 * Spins each siren light about its local Y at 1.31 turns per second and flashes even and odd
 * indices in turn, each for half a second.
 */
using UnityEngine;

public class SirenContainer : MonoBehaviour
{
	public GameObject[] sirenLights;

	private float rotationRate = 1.31f;

	void Start ()
	{
		
	}
	
	void Update ()
	{
		for (int i = 0; i < sirenLights.Length; i++) {
			GameObject sirenLight = sirenLights [i];
			Vector3 eulers = sirenLight.transform.localEulerAngles;

			eulers.y += 360 * rotationRate * Time.deltaTime;
			sirenLight.transform.localEulerAngles = eulers;

			// The millisecond within the current second: at 2.3 s it is 300, so even lights are
			// off and odd ones on.
			if ((Time.time * 1000) % 1000 < 500) {
				if (i % 2 == 0) {
					sirenLight.light.enabled = false;
				} else {
					sirenLight.light.enabled = true;
				}
			} else {
				if (i % 2 == 0) {
					sirenLight.light.enabled = true;
				} else {
					sirenLight.light.enabled = false;
				}
			}
		}
	}
}
