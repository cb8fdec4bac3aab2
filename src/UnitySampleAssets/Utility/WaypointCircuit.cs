/*
 * A closed route through this object's children, in child order, from the last child back to the
 * first. GetRoutePoint gives the point a distance along the route, which wraps around Length.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class WaypointCircuit : MonoBehaviour
    {
        public float Length
        {
            get
            {
                float length = 0f;
                for (int i = 0; i < transform.childCount; i++)
                {
                    length += Vector3.Distance(Waypoint(i), Waypoint(i + 1));
                }
                return length;
            }
        }


        public Vector3 GetRoutePoint(float dist)
        {
            float length = Length;
            if (length <= 0f)
            {
                return Waypoint(0);
            }
            dist %= length;
            if (dist < 0f)
            {
                dist += length;
            }
            for (int i = 0; ; i++)
            {
                float segment = Vector3.Distance(Waypoint(i), Waypoint(i + 1));
                if (dist <= segment)
                {
                    return Vector3.MoveTowards(Waypoint(i), Waypoint(i + 1), dist);
                }
                dist -= segment;
            }
        }


        private Vector3 Waypoint(int index)
        {
            return transform.GetChild(index%transform.childCount).position;
        }
    }
}
