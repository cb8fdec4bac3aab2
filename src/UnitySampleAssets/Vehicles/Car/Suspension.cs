/*
	This script animates the suspension springs of the car.
	The spring model is squashed and stretched to fit the interface between the wheel hub and the chassis.
*/

using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class Suspension : MonoBehaviour
    {

        public Wheel wheel;
        private Vector3 originalPosition;


        // Use this for initialization
        void Start()
        {
            originalPosition = transform.localPosition;
        }


        // Update is called once per frame
        private void Update()
        {
            // Offsets the spring from its starting local position along transform.up by
            // suspensionSpringPos, so a value of 0 puts it back where it began.
            transform.localPosition = originalPosition + wheel.suspensionSpringPos*transform.up;
        }
    }
}
