/*
 * Destroys the object once its particle system's duration and particle lifetime have both elapsed.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (gameObject.particleSystem)
		{
			Destroy(gameObject, gameObject.particleSystem.duration + gameObject.particleSystem.startLifetime);
		}
	}

}
