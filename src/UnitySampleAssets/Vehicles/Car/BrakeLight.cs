/*
 * The light's renderer is on only while the car's brake input is positive.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
	public class BrakeLight : MonoBehaviour 
	{	
		public CarController car;
		
		void Update () 
		{
			renderer.enabled = car.BrakeInput > 0;
		}
	}
}
