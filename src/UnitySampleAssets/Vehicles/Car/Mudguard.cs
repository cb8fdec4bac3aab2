/*
	This script makes the mudguard follow the wheel.
*/

using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    /// <summary>
    /// Each frame the mudguard takes its starting local rotation plus the car's current steer angle
    /// as yaw, and stays at a fixed offset from the wheel model.
    /// </summary>
    public class Mudguard : MonoBehaviour
    {
        public Wheel wheel;
        private Quaternion originalRotation;
        private Vector3 offset;


        // Use this for initialization
        void Start()
        {
            originalRotation = transform.localRotation;
            // The offset is measured in world space once at start and then added unchanged every
            // frame.
            offset = transform.position - wheel.wheelModel.transform.position;
        }


        // Update is called once per frame
        private void Update()
        {
            transform.localRotation = originalRotation*Quaternion.Euler(0, wheel.car.CurrentSteerAngle, 0);
            transform.position = wheel.wheelModel.transform.position + offset;
        }
    }
}
