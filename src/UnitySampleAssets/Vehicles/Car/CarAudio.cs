/*
 * Plays the engine: highAccelClip loops on an AudioSource added to the car, its pitch rising from
 * 1 at standstill to 2 at top speed. KillAllAudio silences every AudioSource on the car and keeps
 * the engine from starting again.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarAudio : MonoBehaviour
    {
        public AudioClip highAccelClip; // the engine at speed

        private CarController car;
        private AudioSource engineSource;
        private bool killed;


        private void Start()
        {
            car = GetComponent<CarController>();
            if (killed || highAccelClip == null)
            {
                return;
            }
            if (engineSource == null)
            {
                engineSource = gameObject.AddComponent<AudioSource>();
            }
            engineSource.clip = highAccelClip;
            engineSource.loop = true;
            engineSource.Play();
        }


        private void Update()
        {
            if (engineSource != null && !killed)
            {
                engineSource.pitch = 1f + Mathf.Clamp01(Mathf.Abs(car.CurrentSpeed)/car.MaxSpeed);
            }
        }


        public void KillAllAudio()
        {
            killed = true;
            foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
            {
                source.Stop();
            }
        }
    }
}
