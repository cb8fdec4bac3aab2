/*
 * Input that on-screen controls can set as well as the devices. A virtual axis, once set with
 * SetAxis, is what GetAxis returns for that name; other axes and the buttons come from Input.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> virtualAxes = new Dictionary<string, float>();


        public static float GetAxis(string name)
        {
            float value;
            return virtualAxes.TryGetValue(name, out value) ? value : Input.GetAxis(name);
        }


        public static void SetAxis(string name, float value)
        {
            virtualAxes[name] = value;
        }


        public static bool GetButtonDown(string name)
        {
            return Input.GetButtonDown(name);
        }
    }
}
