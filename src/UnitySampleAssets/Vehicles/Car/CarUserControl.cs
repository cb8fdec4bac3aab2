/*
 * Samples the cross-platform Horizontal and Vertical axes inside FixedUpdate and passes them
 * straight to CarController.Move, without tilt handling, buttons or smoothing.
 */
using UnitySampleAssets.CrossPlatformInput;
using UnityEngine;


namespace UnitySampleAssets.Vehicles.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarUserControl : MonoBehaviour
    {
        private CarController car; // the car controller we want to use


        private void Awake()
        {
            // get the car controller
            car = GetComponent<CarController>();
        }


        private void FixedUpdate()
        {
            // pass the input to the car!
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");
            car.Move(h, v);
        }
    }
}
