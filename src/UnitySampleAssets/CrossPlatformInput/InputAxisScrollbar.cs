using UnityEngine;
using UnityEngine.UI;

namespace UnitySampleAssets.CrossPlatformInput
{
    public class InputAxisScrollbar : Scrollbar
    {
        public string axis; // The name of the input axis to control with this button.


        protected override void OnEnable()
        {
            base.OnEnable();
            onValueChanged.AddListener(HandleInput);
        }


        private void HandleInput(float arg0)
        {
            CrossPlatformInputManager.SetAxis(axis, (value*2f) -1f);
        }
    }
}
