/*
	This script fades out and destroys a skid trail once it has been detached from the vehicle.
*/

using UnityEngine;
using System.Collections;

namespace UnitySampleAssets.Vehicles.Car
{
    public class SkidTrail : MonoBehaviour
    {
        [SerializeField]
		private float persistTime;
		[SerializeField]
		private float fadeDuration;
		private float startAlpha;

		// Use this for initialization.
		private IEnumerator Start()
		{
			// Checks once a second. Once the trail has no parent, it waits persistTime, fades
			// alpha linearly over fadeDuration and then destroys itself, which ends the loop.
			while (true) {
				yield return new WaitForSeconds(1.0f);
				if (transform.parent == null) {
					Color startCol = renderer.material.color;
					yield return new WaitForSeconds(persistTime);
					float t = Time.time;
					while (Time.time < t + fadeDuration) {
						float i = Mathf.InverseLerp(t, t + fadeDuration, Time.time);
						// Multiplying by (1,1,1,1-i) changes only alpha. For example, halfway
						// through the fade (i=0.5) alpha is half of startCol's.
						renderer.material.color = startCol*new Color (1, 1, 1, 1 - i);
						yield return null;
					}
					Destroy (gameObject);
				}
			}
		}
    }
}
