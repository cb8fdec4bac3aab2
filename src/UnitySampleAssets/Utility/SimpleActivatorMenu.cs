/*
 * Cycles through a list of objects so that only one of them is active at a time. It shows the
 * active object's name on a text label.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class SimpleActivatorMenu : MonoBehaviour
    {
        // An incredibly simple menu which, when given references
        // to gameobjects, lets you cycle through them,
        // keeping only one of them active at a time.

        public GUIText camSwitchButton;
        public GameObject[] objects;    

        private int currentActiveObject;


        private void OnEnable()
        {
            // Active object starts as first object
            currentActiveObject = 0;

            // objects needs at least one element, or this lookup throws. It does not change which
            // objects are active.
            camSwitchButton.text = objects[currentActiveObject].name;
        }


        public void NextCamera()
        {
            // Wraps past the last index back to zero, so with three objects, index 2 becomes 0.
            int nextactiveobject = currentActiveObject + 1 >= objects.Length ? 0 : currentActiveObject + 1;

            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].SetActive(i == nextactiveobject);
            }

            currentActiveObject = nextactiveobject;
            camSwitchButton.text = objects[currentActiveObject].name;
        }
    }
}
