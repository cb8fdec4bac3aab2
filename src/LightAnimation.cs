/*
 * Starts loading the procedure level through LevelLoaderScript.instance, then destroys its own
 * GameObject.
 */
using UnityEngine;

public class LightAnimation : MonoBehaviour {

	public void SelfDestroy() {
		LevelLoaderScript.instance.LoadProcedureLevel ();
        Destroy(this.gameObject);
    }

}
