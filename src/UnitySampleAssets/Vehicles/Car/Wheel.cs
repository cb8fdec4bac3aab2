/*
 * One wheel of a car, on the object that holds its WheelCollider. Each physics step the car asks
 * it for the gap between its tyre and the ground; the wheel reaches the ground while that gap is
 * within its suspension distance, and its spring is stretched by the gap.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    [RequireComponent(typeof (WheelCollider))]
    public class Wheel : MonoBehaviour
    {
        public Transform wheelModel; // the visible wheel
        public CarController car; // set by the car

        public float suspensionSpringPos { get; private set; } // 0 at rest, negative when stretched
        public bool onGround { get; private set; }


        // Returns the gap between the bottom of the tyre and the ground, looking reach further
        // down than the suspension can.
        public float UpdateContact(float reach)
        {
            WheelCollider wheelCollider = GetComponent<WheelCollider>();
            float travel = wheelCollider.suspensionDistance;
            Vector3 hub = transform.TransformPoint(wheelCollider.center);
            float gap = car.GapToGround(hub, wheelCollider.radius, travel + reach);
            onGround = gap <= travel + CarController.GroundTolerance;
            suspensionSpringPos = -Mathf.Clamp(gap, -travel, travel);
            return gap;
        }
    }
}
