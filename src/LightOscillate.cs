/*
 * Pulses intensity between 0 and 1, peaking every π × cycleTime seconds; offset shifts the phase.
 */
using UnityEngine;

public class LightOscillate : MonoBehaviour
{
    public float offset;
    public float cycleTime = 1f;
    private void Update()
    {
        light.intensity = Mathf.Abs(Mathf.Sin((Time.time + offset) / cycleTime));
    }
}
