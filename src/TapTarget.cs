/*
 * Drives a tap target that falls, or floats upward when shouldFloat is set, and spins. DoTapped
 * starts a shrink and shows an explosion effect that is created once and reused. FixedUpdate
 * starts the Reset coroutine when the target has shrunk to nothing or has left view. Reset hides
 * the target, then puts it back at its starting height with its original scale and rotation.
 */
using UnityEngine;
using System.Collections;

public class TapTarget : MonoBehaviour {
	
	public GameObject explosionPrefab;
	public bool shouldRotate = true;
	public bool shouldFloat;

	public float force = 2.0f;
	private float randomForce = 1.0f;

	public Vector2 spawnRange;
	public bool spawnAtStart;
	
	private GameObject explosion;
	private bool isShrinking;
	private Vector3 startingScale;
	private float startingY;
	private Vector3 startEulers;
	private bool isResetting;
	
	void Start () {
		startEulers = transform.eulerAngles;
		randomForce = Random.Range(force/2, force);
		startingScale = transform.localScale;
		startingY = transform.position.y;
		explosion = Instantiate(explosionPrefab) as GameObject;
		rigidbody.useGravity = false;
		StartCoroutine(Reset());
	}
	
	void FixedUpdate () {
	
		if (shouldFloat) {
			rigidbody.velocity = new Vector3(0, randomForce, 0);
			rigidbody.useGravity = false;
		}
		
		if (isShrinking) {
			// The target loses a tenth of its starting scale per fixed step, so it reaches zero
			// after about ten steps. Only x is checked.
			transform.localScale -= startingScale/10;
			if (transform.localScale.x < 0) {
				transform.localScale = Vector3.zero;
				StartCoroutine(Reset());
			}
			
		} else if (shouldRotate) {
			rigidbody.angularVelocity = new Vector3(0,0,-2.0f);
		}	
		
		// A falling target counts as off-screen below y 0, a floating one above it. A reset also
		// needs the renderer to be invisible.
		bool isOffscreen = transform.position.y < 0;
		if (shouldFloat) {
			isOffscreen = transform.position.y > 0;
		}
		
		if (!renderer.isVisible && isOffscreen) {
			StartCoroutine(Reset());
		}
	}

	public void DoTapped() {
		isShrinking = true;
		rigidbody.angularVelocity = new Vector3(0,60,0);
		audio.Play();
		explosion.transform.position = transform.position;
		explosion.transform.parent = transform;
		explosion.SetActive(true);
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
	}
	
	IEnumerator Reset() {
	
		// FixedUpdate can call Reset on many steps in a row, and this guard keeps only one reset
		// running.
		if (isResetting) {
			yield break;
		}
		
		isResetting = true;
	
		renderer.enabled = false;
		yield return new WaitForSeconds(Random.Range(1.0f, 1.0f));
		
		renderer.enabled = true;
		if (spawnAtStart) {
			transform.position = new Vector3(transform.position.x, startingY, transform.position.z);
		} else {
			// spawnRange holds the minimum in x and the maximum in y for the random spawn x.
			transform.position = new Vector3(Random.Range(spawnRange.x, spawnRange.y), startingY, transform.position.z);
		}
		
		transform.localScale = startingScale;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		transform.eulerAngles = startEulers;
		explosion.SetActive(false);
		isShrinking = false;
		rigidbody.useGravity = true;		
		
		isResetting = false;
	}
}
