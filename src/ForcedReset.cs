/*
 * Reloads the current level asynchronously whenever the cross-platform ResetObject button is
 * pressed down, checked once per frame.
 */
using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

[RequireComponent(typeof(GUITexture))]
public class ForcedReset : MonoBehaviour
{
    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            //...reload the level
            Application.LoadLevelAsync(Application.loadedLevelName);
        }
    }
}
