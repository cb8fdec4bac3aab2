/*
 * Each LateUpdate places this object at the target plus a fixed world offset, 7.5 units above by
 * default, without changing rotation.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
	public class FollowTarget : MonoBehaviour
	{
		// The target for the game object to follow.
		public Transform target;
		public Vector3 offset = new Vector3(0f, 7.5f, 0f);
		
		private void LateUpdate()
		{
			transform.position = target.position + offset;
		}
	}
}
