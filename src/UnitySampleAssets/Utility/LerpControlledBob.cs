/*
 * Holds a camera bob offset that DoBobCycle, run as a coroutine, moves from zero to BobAmount and
 * back. While it runs, a caller can read the current value at any time through Offset.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    [Serializable]
    public class LerpControlledBob
    {
        //this class contains all the data required, and functionality,
        //for bobbing the camera
        public float BobDuration;                                   // The time taken for a complete bob cycle (up down and back to centre)
        public float BobAmount;                                     // how high and low the cam goes in a bob cycle
        private float offset = 0f;                                  // the current value of the function

        // Provides the offset that can be used
        public float Offset()
        {
            return offset;
        }


        public IEnumerator DoBobCycle()
        {
            // make the camera move down slightly
            float t = 0f;
            // If BobDuration is zero or negative, both loops are skipped and the offset stays
            // zero.
            while (t < BobDuration)
            {
                offset = Mathf.Lerp(0f, BobAmount, t/BobDuration);
                t += Time.deltaTime;
                // With BobDuration 0.2 and BobAmount 0.1, this half ramps the offset from 0
                // towards 0.1 over at least 0.2 seconds.
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0f;
            while (t < BobDuration)
            {
                offset = Mathf.Lerp( BobAmount, 0f, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Lerp inside the loop never lands exactly on zero, so this final reset makes sure the
            // cycle ends at rest.
            offset = 0f;
        }
    }
}
