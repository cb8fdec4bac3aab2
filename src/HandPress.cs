/*
 * Destroys the whole GameObject carrying this component when SelfDestroy is called.
 */
using UnityEngine;

public class HandPress : MonoBehaviour {
	public void SelfDestroy() {
        Destroy(this.gameObject);
    }
}
