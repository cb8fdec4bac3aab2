/*
 * Destroys its own game object a fixed time after Awake. It can optionally detach its children
 * first, so that they are not destroyed with it.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class TimedObjectDestructor : MonoBehaviour
    {
        // this is a simple script that can be attached to any gameobject
        // in order to destroy it, or a child transform after set amount of time
        // this is useful for self cleanup of things like particle systems
        // that need to be destroyed when they're finished


        private bool detachChildren = false;
        /// <summary>
        /// Both settings are private with fixed values, so every instance waits one second and its
        /// children are destroyed along with it.
        /// </summary>
        private float timeOut = 1.0f;        // the time to wait for object to destroy
        
        private void Awake()
        {
            // The timer starts at Awake, so it counts from when the object is created or loaded.
            Invoke("DestroyNow", timeOut);        
        }

        private void DestroyNow()
        {
            // remove all children
            if (detachChildren)
            {
                transform.DetachChildren();
            }
            DestroyObject(gameObject);
        }
    }
}
