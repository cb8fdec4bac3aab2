/*
 * Singleton that survives scene loads, playing a sound at the world origin and spawning the
 * TreatmentFinishParticles prefab at its own position. Any later copy destroys itself in Awake, so
 * the first instance is kept.
 */
using UnityEngine;

public class ParticleCreator : MonoBehaviour {

	public static ParticleCreator instance;
	public static AudioClip particleSound;

	// Use this for initialization
	void Awake(){
		if (instance != null && instance != this) {
			Destroy(gameObject);
		} else {
			instance = this;
			particleSound = Resources.Load("ParticleSound") as AudioClip;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void CreateParticle(){
		AudioSource.PlayClipAtPoint(particleSound, Vector3.zero);
		Instantiate(Resources.Load("TreatmentFinishParticles"), transform.position, Quaternion.identity);
	}
}
