/*
 * Drops pooled sticker objects where this object's particles hit colliders, and can fade its
 * emission out or restart it at a fraction of full strength. Awake records the starting emission
 * rate and speed that both the fade and the restart scale from, and finds the pool by name.
 * ReduceEmissionsOverTime and EnableEmissionAtRate share the isReducing and stopReducingEmission
 * flags, so a restart ends a running fade.
 */
using UnityEngine;
using System.Collections;

public class StickyParticles : MonoBehaviour 
{
	public string stickerPoolName;
	private GameObjectPool stickerPool;
	private float startingEmissionRate;
	private float startingSpeed;

	public float moveOutFactor = 0.01f;
	public bool alignToNormal = true;

	public bool scaleEvenly;
	public bool isReducing;
	private bool stopReducingEmission;
	
	/// <summary>
	/// Reused buffer for collision events. OnParticleCollision enlarges it to
	/// safeCollisionEventSize when it is too small.
	/// </summary>
	private ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];
	
	void Awake() 
	{
		startingEmissionRate = particleSystem.emissionRate;
		startingSpeed 		 = particleSystem.startSpeed;
		GameObject poolObject = GameObject.Find(stickerPoolName);
		if (poolObject) {
			stickerPool = poolObject.GetComponent<GameObjectPool>();
		}
		if (stickerPool == null) {
			Debug.LogError("ERROR: StickyParticles could not find source object pool named '" + stickerPoolName + "'");
			enabled = false;
		}
	}
	
	public void ReduceEmissionsOverTime(float interval) {
		if (!isReducing) {
			StartCoroutine(ReduceEmissionsCoroutine(interval));
		}
	}
	
	IEnumerator ReduceEmissionsCoroutine(float interval) {
	
		if (isReducing) {
			yield break;
		}
		isReducing = true;
		stopReducingEmission = false;
		// Linear fade per second. A starting rate of 50 with interval 5 gives 10 per second, or
		// 0.2 per 0.02 s fixed step, and reaches 1 after about 4.9 s.
		float reductionRate = startingEmissionRate / interval;
		while (!stopReducingEmission && particleSystem.emissionRate > 1) {
			particleSystem.emissionRate -= reductionRate * Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		// The system is stopped only when the fade runs to the end, not when EnableEmissionAtRate
		// cuts it short.
		if (!stopReducingEmission) particleSystem.Stop();
		isReducing = false;
	}
	
	public void EnableEmissionAtRate(float fractionOfFullRate) {
		// Only the upper bound is clamped: 0.5 halves both the rate and the start speed, and 2
		// gives the full values.
		float rateFactor = Mathf.Min(fractionOfFullRate, 1.0f);
		stopReducingEmission = true;
		particleSystem.emissionRate = startingEmissionRate * rateFactor;
		particleSystem.startSpeed 	= startingSpeed * rateFactor;
		particleSystem.Play();
	}
	
	void OnParticleCollision(GameObject targetCollider) 
	{
		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
		int safeLength = particleSystem.safeCollisionEventSize;
		
		if (collisionEvents.Length < safeLength) {
			collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
		}
		
		if (stickerPool == null) {
			Debug.LogError("StickyParticle OnParticleCollision() does not have a sticker pool!");
			return;
		}
		
		int numCollisionEvents = particleSystem.GetCollisionEvents(targetCollider, collisionEvents);
		
		//skip every other collision event to keep the number of dropped objects down
		for (int i = 0; i < numCollisionEvents; i++, i++) {
						
			var collisionPosition = collisionEvents[i].intersection;
			collisionPosition 	 += collisionEvents[i].normal * moveOutFactor;
		
			GameObject droppedObject  = stickerPool.GetNextObject();
			
			droppedObject.transform.position = collisionPosition;
			if (alignToNormal) {
				droppedObject.transform.forward = -collisionEvents[i].normal;
			}
			
			// Width and height are picked at random between half and double the object's current
			// local scale. scaleEvenly reuses the X factor for Y to keep proportions.
			float scaleFactorX = Random.Range(droppedObject.transform.localScale.x / 2, droppedObject.transform.localScale.x * 2);
			float scaleFactorY = Random.Range(droppedObject.transform.localScale.y / 2, droppedObject.transform.localScale.y * 2);
			if (scaleEvenly) {
				scaleFactorY = scaleFactorX;
			}
			droppedObject.transform.localScale = new Vector3(scaleFactorX, scaleFactorY, droppedObject.transform.localScale.z);			
			
			// Parenting to the hit collider makes the dropped object move with it.
			droppedObject.transform.parent = collisionEvents[i].collider.transform;
					
		}
	}
}
