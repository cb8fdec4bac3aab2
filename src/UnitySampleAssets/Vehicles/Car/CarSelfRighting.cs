/*
 * Checks the car every frame. Once it has not been upright and has stayed slower than
 * velocityThreshold for longer than waitTime, the car is lifted one unit and turned upright.
 */
using UnityEngine;


namespace UnitySampleAssets.Vehicles.Car
{
    public class CarSelfRighting : MonoBehaviour
    {
        [SerializeField] private float waitTime = 3f; // if the car is not upright within this time, it will be reset
        [SerializeField] private float velocityThreshold = 1f; // the velocity the car has to be going below for the timer to work

        private float lastOkTime; // the last time when the car was either the right way up or it had a velocity greater than the threshold


        private void Update()
        {
            // A positive up.y or enough speed restarts the timer, so a car that is tumbling fast
            // is left alone.
            if (transform.up.y > 0 || rigidbody.velocity.magnitude > velocityThreshold)
            {
                lastOkTime = Time.time;
            }
            // With the defaults, 3 seconds upside down and slower than 1 unit per second triggers
            // the reset.
            if (Time.time > lastOkTime + waitTime)
            {
                RightCar();
            }
        }


        private void RightCar()
        {
            // we'll reset the car there, one unit above the current position
            transform.position += Vector3.up;

            // rotate the car so it's the right way up
            transform.rotation = Quaternion.LookRotation(transform.forward);
        }
    }
}
