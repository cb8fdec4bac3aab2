/*
 * Drives the car toward the target given to SetTarget, calling CarController.Move every physics
 * step. It steers at the target, or at the target's rear side when driving in reverse, and wants
 * the top speed, less in sharp bends; the throttle is the missing speed times accelSensitivity.
 * The aim point and the throttle can wander over time. After bumping into another car it swerves
 * away from it at half speed for a second. With no target, or once a target is reached when
 * stopWhenTargetReached is set, it brakes to a standstill, or stops dead with doHardStop.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarAIControl : MonoBehaviour
    {
        public float cautiousSpeedFactor = 0.5f; // share of the top speed kept in a bend of 90 degrees or more
        public float accelSensitivity = 0.05f; // throttle for each unit per second short of the wanted speed
        public float accelWanderAmount = 0.1f; // how much of the throttle can wander away
        public float lateralWanderDistance = 1f; // how far the aim point wanders to the side
        public float lateralWanderSpeed = 0.5f; // radians per second
        public float reachTargetThreshold = 2f; // how near the target has to be to be reached
        public bool stopWhenTargetReached;
        public bool doHardStop; // stop dead on reaching the target, rather than braking
        public bool lockSteering; // keep the wheels straight
        public bool driveInReverse;
        public bool evadeOtherCars = true;

        private const float AvoidTime = 1f; // seconds of swerving after a bump
        private const float AvoidSteer = 0.2f; // steer added away from the other car

        private CarController car;
        private Transform target;
        private bool driving;
        private float wanderPhase; // differs per car, so that cars wander differently
        private float avoidEndTime;
        private float avoidSide;


        private void Awake()
        {
            car = GetComponent<CarController>();
            wanderPhase = Random.Range(0f, 100f);
        }


        public void SetTarget(Transform target)
        {
            this.target = target;
            driving = true;
        }


        private void FixedUpdate()
        {
            if (driving && target != null && stopWhenTargetReached &&
                FlatOffset(target.position).magnitude < reachTargetThreshold)
            {
                driving = false;
                if (doHardStop)
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.angularVelocity = Vector3.zero;
                }
            }
            if (!driving || target == null)
            {
                car.Move(0f, -Mathf.Clamp(car.CurrentSpeed, -1f, 1f));
                return;
            }

            float wander = Mathf.Sin(Time.time*lateralWanderSpeed + wanderPhase)*lateralWanderDistance;
            Vector3 offset = FlatOffset(target.position + transform.right*wander);
            float ahead = Vector3.Dot(offset, transform.forward);
            float side = Vector3.Dot(offset, transform.right);
            float angle = Mathf.Atan2(side, driveInReverse ? -ahead : ahead)*Mathf.Rad2Deg;
            float steer = Mathf.Clamp(angle/car.MaxSteerAngle, -1f, 1f);
            float wantedSpeed = car.MaxSpeed*Mathf.Lerp(1f, cautiousSpeedFactor, Mathf.Abs(angle)/90f);
            if (Time.time < avoidEndTime)
            {
                // Swerve away from the car that was hit, at half speed.
                steer = Mathf.Clamp(steer + avoidSide*AvoidSteer, -1f, 1f);
                wantedSpeed *= 0.5f;
            }

            float accel = Mathf.Clamp((wantedSpeed - Mathf.Abs(car.CurrentSpeed))*accelSensitivity, -1f, 1f);
            accel *= 1f - accelWanderAmount*(0.5f + 0.5f*Mathf.Sin(Time.time + wanderPhase));
            car.Move(lockSteering ? 0f : steer, driveInReverse ? -accel : accel);
        }


        private void OnCollisionEnter(Collision collision)
        {
            if (evadeOtherCars && collision.transform.root.GetComponent<CarController>() != null)
            {
                avoidEndTime = Time.time + AvoidTime;
                Vector3 toOther = collision.transform.position - transform.position;
                avoidSide = Vector3.Dot(toOther, transform.right) > 0f ? -1f : 1f;
            }
        }


        private Vector3 FlatOffset(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            offset.y = 0f;
            return offset;
        }
    }
}
