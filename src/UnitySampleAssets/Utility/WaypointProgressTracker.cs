/*
 * Keeps the target transform on the circuit a fixed distance ahead of this object's progress, so
 * that a car steering at the target follows the route. Progress starts at the first waypoint and
 * moves on whenever its point on the route is behind this object.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class WaypointProgressTracker : MonoBehaviour
    {
        public WaypointCircuit circuit; // the route to follow
        public Transform target; // moved along the route ahead of this object
        [SerializeField] private float lookAheadForTarget = 10f; // distance along the route from the progress point to the target

        private float progressDistance; // distance along the route reached so far


        private void Update()
        {
            if (circuit == null || target == null)
            {
                return;
            }
            Vector3 progressDelta = circuit.GetRoutePoint(progressDistance) - transform.position;
            if (Vector3.Dot(progressDelta, transform.forward) < 0f)
            {
                progressDistance += progressDelta.magnitude*0.5f;
            }
            target.position = circuit.GetRoutePoint(progressDistance + lookAheadForTarget);
        }
    }
}
