/*
 * Drives the car on its Rigidbody without wheel physics. Move only stores the steer and throttle
 * inputs, which stay in force until the next Move; every physics step then measures the ground
 * under the wheels and the body. On the ground the car stands upright and its velocity is set
 * along its heading: the throttle times a torque that falls from MaxTorque to MinTorque drives it
 * toward the top speed, a throttle against the motion brakes it, no throttle lets it coast, and it
 * turns around up at a rate that grows with speed and steer angle. In the air it only falls, under
 * the engine's gravity, and lands on the ground it finds. The game adds turbo, jump, stunt, horn,
 * headlights, sirens and HoldAtStop, and the car keeps its stickers in PlayerPrefs under
 * stickerFileName: loaded at Start, saved whenever their count changes.
 */
using System;
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        // Distance from the ground within which a tyre or the body counts as touching it.
        internal const float GroundTolerance = 0.05f;

        [SerializeField] private float maxSpeed = 35f; // top speed forwards, in units per second
        [SerializeField] private float reverseSpeedFactor = 0.5f; // share of the top speed when reversing
        [SerializeField] private float maxTorque = 25f; // drive from standstill
        [SerializeField] private float minTorque = 15f; // drive at top speed
        [SerializeField] private float accelerationPerTorque = 0.4f; // units per second squared for each unit of torque
        [SerializeField] private float brakeDeceleration = 20f; // at full brake, in units per second squared
        [SerializeField] private float coastDeceleration = 3f; // with no throttle
        [SerializeField] private float maxSteerAngle = 45f; // degrees at full lock
        [SerializeField] private float wheelBase = 2.5f; // turning radius is wheelBase / tan(steer angle)
        [SerializeField] private float maxTurnRate = 2f; // radians per second
        [SerializeField] private float turboSpeedFactor = 1.5f; // top speed multiplier while turboing
        [SerializeField] private float jumpSpeed = 6f; // upward speed given by a jump or a stunt
        [SerializeField] private float stuntRollSpeed = 360f; // degrees per second
        [SerializeField] private AudioClip hornClip;
        [SerializeField] private AudioClip sirenClip;
        [SerializeField] private bool lightsOn;
        [SerializeField] private bool sirensOn;

        public bool useAnalogAccelerateButton; // throttle follows the finger's height on the button
        public string stickerFileName = "Stickers"; // PlayerPrefs key of this car's stickers

        public Wheel[] wheels { get; private set; }
        public float MaxSpeed { get { return maxSpeed; } }
        public float MaxTorque { get { return maxTorque; } }
        public float MaxSteerAngle { get { return maxSteerAngle; } }
        public float CurrentSteerAngle { get; private set; }
        public float BrakeInput { get; private set; }
        public float CurrentSpeed { get { return Vector3.Dot(rigidbody.velocity, transform.forward); } }
        public bool anyWheelOnGround { get; private set; }
        public bool isBodyOnGround { get; private set; }
        public bool holdAtStop { get; private set; }
        public bool isTurboing { get { return Time.time < turboEndTime; } }
        public bool isDoingStunt { get { return Time.time < stuntEndTime; } }

        private float accelInput;
        private bool canDrive; // on the ground on its wheels, or on its body when it has none
        private bool heldThisFrame;
        private float turboEndTime;
        private float stuntEndTime;
        private float stuntRollLeft; // degrees of the stunt's roll still to turn
        private AudioSource hornSource;
        private AudioSource sirenSource;
        private int stickerCount; // stickers on the car when it last loaded or saved them


        private void Awake()
        {
            wheels = GetComponentsInChildren<Wheel>();
            foreach (Wheel wheel in wheels)
            {
                wheel.car = this;
            }
        }


        private void Start()
        {
            SetLights();
            SetSirens(sirensOn);
            // The car keeps its stickers from one scene to the next in PlayerPrefs.
            Sticker.LoadStickers(gameObject, stickerFileName);
            stickerCount = Sticker.GetStickerCount(gameObject);
        }


        public void Move(float steer, float accel)
        {
            CurrentSteerAngle = Mathf.Clamp(steer, -1f, 1f)*maxSteerAngle;
            accelInput = Mathf.Clamp(accel, -1f, 1f);
        }


        // Stops the car and keeps it still until a frame passes without another call.
        public void HoldAtStop()
        {
            holdAtStop = true;
            heldThisFrame = true;
            accelInput = 0f;
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }


        public void SetMaxSpeed(float speed)
        {
            maxSpeed = speed;
        }


        public void SetMaxTorque(float torque)
        {
            maxTorque = torque;
        }


        public void SetMinTorque(float torque)
        {
            minTorque = torque;
        }


        // Full throttle and a higher top speed for the given seconds.
        public void DoTurbo(float duration)
        {
            turboEndTime = Time.time + duration;
        }


        public bool DoJump()
        {
            if (!canDrive || holdAtStop)
            {
                return false;
            }
            Hop();
            return true;
        }


        // The car hops and rolls once around its length while in the air, and counts as doing a
        // stunt for the given seconds.
        public void DoStunt(float duration)
        {
            stuntEndTime = Time.time + duration;
            if (canDrive && !holdAtStop)
            {
                Hop();
                stuntRollLeft = 360f;
            }
        }


        public void Honk()
        {
            if (hornSource == null)
            {
                hornSource = AddAudioSource(hornClip, false);
            }
            hornSource.Play();
        }


        public void ToggleLights()
        {
            lightsOn = !lightsOn;
            SetLights();
        }


        public void ToggleSirens()
        {
            SetSirens(!sirensOn);
        }


        public void TurnSirensOn()
        {
            SetSirens(true);
        }


        public void TurnSirensOff()
        {
            SetSirens(false);
        }


        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            Vector3 velocity = rigidbody.velocity;
            float fall = Mathf.Max(0f, -velocity.y*dt); // how far the car drops this step

            // The smallest gap between the car and the ground, from the body and every wheel.
            float gap = BodyGap(fall);
            isBodyOnGround = gap <= GroundTolerance;
            anyWheelOnGround = false;
            foreach (Wheel wheel in wheels)
            {
                gap = Mathf.Min(gap, wheel.UpdateContact(fall));
                anyWheelOnGround |= wheel.onGround;
            }
            canDrive = wheels.Length > 0 ? anyWheelOnGround : isBodyOnGround;

            // The engine adds gravity after this step; on the ground it is cancelled in advance.
            Vector3 gravityStep = rigidbody.useGravity ? Physics.gravity*dt : Vector3.zero;
            if (holdAtStop)
            {
                BrakeInput = 0f;
                rigidbody.velocity = -gravityStep;
                rigidbody.angularVelocity = Vector3.zero;
                return;
            }

            Vector3 forward = transform.forward;
            forward.y = 0f;
            forward.Normalize();
            float speed = Vector3.Dot(velocity, forward);
            float accel = isTurboing ? 1f : accelInput;
            BrakeInput = speed*accel < 0f ? Mathf.Abs(accel) : 0f;

            if (gap > GroundTolerance || velocity.y > 0f)
            {
                // In the air: fall, but not past the ground below.
                velocity.y = Mathf.Max(velocity.y, -gap/dt - gravityStep.y);
                rigidbody.velocity = velocity;
                float roll = Mathf.Min(stuntRollSpeed*dt, stuntRollLeft);
                stuntRollLeft -= roll;
                transform.Rotate(0f, 0f, roll);
                return;
            }

            // On the ground: stand on it.
            stuntRollLeft = 0f;
            transform.position += Vector3.down*gap;
            if (!canDrive)
            {
                // Lying on its roof or side.
                rigidbody.velocity = -gravityStep;
                rigidbody.angularVelocity = Vector3.zero;
                return;
            }
            transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);

            float topSpeed = isTurboing ? maxSpeed*turboSpeedFactor : maxSpeed;
            if (BrakeInput > 0f)
            {
                speed = Mathf.MoveTowards(speed, 0f, brakeDeceleration*BrakeInput*dt);
            }
            else if (accel != 0f)
            {
                float torque = Mathf.Lerp(maxTorque, minTorque, Mathf.Abs(speed)/topSpeed);
                speed = Mathf.MoveTowards(speed, accel > 0f ? topSpeed : -topSpeed*reverseSpeedFactor,
                                          torque*accelerationPerTorque*Mathf.Abs(accel)*dt);
            }
            else
            {
                speed = Mathf.MoveTowards(speed, 0f, coastDeceleration*dt);
            }

            float turnRate = speed*Mathf.Tan(CurrentSteerAngle*Mathf.Deg2Rad)/wheelBase;
            rigidbody.velocity = forward*speed - gravityStep;
            rigidbody.angularVelocity = Vector3.up*Mathf.Clamp(turnRate, -maxTurnRate, maxTurnRate);
        }


        private void LateUpdate()
        {
            holdAtStop = heldThisFrame;
            heldThisFrame = false;
            // Saved whenever stickers land on the car or go back to their pool; the car wash's
            // clearing of the file stands while the dried stickers stay hidden on the car.
            int count = Sticker.GetStickerCount(gameObject);
            if (count != stickerCount)
            {
                stickerCount = count;
                Sticker.SaveStickers(gameObject, stickerFileName);
            }
        }


        private void Hop()
        {
            Vector3 velocity = rigidbody.velocity;
            velocity.y = jumpSpeed;
            rigidbody.velocity = velocity;
        }


        // Gap between the lowest point of the car's body and the ground under the car. Without body
        // colliders the car's position is its bottom.
        private float BodyGap(float fall)
        {
            float bottom = float.MaxValue;
            float top = transform.position.y;
            foreach (Collider part in GetComponentsInChildren<Collider>())
            {
                if (!part.isTrigger && !(part is WheelCollider))
                {
                    bottom = Mathf.Min(bottom, part.bounds.min.y);
                    top = Mathf.Max(top, part.bounds.max.y);
                }
            }
            bottom = Mathf.Min(bottom, top);
            // Cast from above the body, so that ground the body has sunk into is still found.
            Vector3 origin = transform.position;
            origin.y = top + GroundTolerance;
            return GapToGround(origin, origin.y - bottom, fall);
        }


        // Gap between the point depth below origin and the first ground under it that is neither a
        // trigger nor part of this car; float.MaxValue when there is none within reach below that.
        internal float GapToGround(Vector3 origin, float depth, float reach)
        {
            float bottom = origin.y - depth;
            float distance = depth + reach + GroundTolerance;
            RaycastHit hit;
            while (Physics.Raycast(origin, Vector3.down, out hit, distance))
            {
                if (!hit.collider.isTrigger && !IsPartOfCar(hit.transform))
                {
                    return bottom - hit.point.y;
                }
                // Go on from just inside the collider that was hit, which the next cast then passes.
                distance -= hit.distance + 0.001f;
                origin.y = hit.point.y - 0.001f;
            }
            return float.MaxValue;
        }


        private bool IsPartOfCar(Transform part)
        {
            for (; part != null; part = part.parent)
            {
                if (part == transform)
                {
                    return true;
                }
            }
            return false;
        }


        // Headlights are all the car's lights that no siren container holds.
        private void SetLights()
        {
            SirenContainer[] sirens = GetComponentsInChildren<SirenContainer>();
            foreach (Light carLight in GetComponentsInChildren<Light>())
            {
                bool isSiren = false;
                foreach (SirenContainer siren in sirens)
                {
                    isSiren |= Array.IndexOf(siren.sirenLights, carLight.gameObject) >= 0;
                }
                if (!isSiren)
                {
                    carLight.enabled = lightsOn;
                }
            }
        }


        // A siren container flashes its lights only while it is enabled.
        private void SetSirens(bool on)
        {
            sirensOn = on;
            foreach (SirenContainer siren in GetComponentsInChildren<SirenContainer>())
            {
                siren.enabled = on;
                foreach (GameObject sirenLight in siren.sirenLights)
                {
                    sirenLight.light.enabled = false;
                }
            }
            if (sirenClip != null)
            {
                if (sirenSource == null)
                {
                    sirenSource = AddAudioSource(sirenClip, true);
                }
                if (on)
                {
                    sirenSource.Play();
                }
                else
                {
                    sirenSource.Stop();
                }
            }
        }


        private AudioSource AddAudioSource(AudioClip clip, bool loop)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            return source;
        }
    }
}
