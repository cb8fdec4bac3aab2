/*
 * Deactivates the object and parents it under its pool, when one is set.
 */
using UnityEngine;

public class PooledGameObject : MonoBehaviour {
	public GameObjectPool parentPool;
	
	public void ReturnToPool()
	{
		if (parentPool)
		{
			transform.parent = parentPool.gameObject.transform;
		}
		gameObject.SetActive(false);
	}
}
