/*
 * Returns any object that has a PooledGameObject component to its pool as soon as it enters this
 * trigger; colliders without that component are ignored.
 */
using UnityEngine;

public class RemoveStickersTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider otherCollider)
	{
		PooledGameObject pooledGameObj = otherCollider.gameObject.GetComponent<PooledGameObject>();
		if (pooledGameObj)
		{
			pooledGameObj.ReturnToPool();
		}
	}
}
