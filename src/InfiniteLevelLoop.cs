/*
 * Copies the object tagged InfiniteLevel into tiles around it in Awake, sized by its collider.
 * Each frame, once the reference object passes plus or minus size on a looped axis, the
 * reference, the constrained objects and the prefabs tracked by PrefabSpawnManager are all
 * shifted back by two sizes, so they keep their relative positions.
 */
using UnityEngine;

public class InfiniteLevelLoop : MonoBehaviour
{
	public enum LoopAxis
	{
		X,
		Z,
		XandZ,
	}
	
	
	public const string Tag = "InfiniteLevel";
	
	
	public LoopAxis loopAxis = LoopAxis.XandZ;
	public GameObject referenceObject;
	public GameObject[] constrainedObjects;
	
	
	private GameObject repeatingLevelObject;
	private Vector3 size;

	void Awake()
	{
		repeatingLevelObject = GameObject.FindGameObjectWithTag(Tag);
		if (repeatingLevelObject == null)
		{
			Debug.LogError("InfiniteLevelLoop: no level object with tag found - InfiniteLevel");
			return;
		}
		
		// Without a collider there is no size, so the level object is cleared and Update does
		// nothing.
		if (repeatingLevelObject.collider == null)
		{
			Debug.LogError("InfiniteLevelLoop: no collider on background object - " + repeatingLevelObject.name);
			repeatingLevelObject = null;
			return;
		}
		
		size = repeatingLevelObject.collider.bounds.size;
		
		if (loopAxis == LoopAxis.XandZ)
			RepeatXZ();
		else if (loopAxis == LoopAxis.Z)
			RepeatZ();
		else
			RepeatX();
	}

	void Update ()
	{
		if (repeatingLevelObject == null)
			return;
		
		PrefabSpawnManager.UpdateCenters(referenceObject.transform.position);
		
		// With size.x 100, a reference at x 101 is moved by -200 to x -99.
		if (loopAxis != LoopAxis.Z && referenceObject.transform.position.x > size.x)
			MoveAllConstrainedObjects(new Vector3(-size.x*2, 0, 0));
		
		if (loopAxis != LoopAxis.Z && referenceObject.transform.position.x < -size.x)
			MoveAllConstrainedObjects(new Vector3(size.x*2, 0, 0));

		if (loopAxis != LoopAxis.X && referenceObject.transform.position.z > size.z)
			MoveAllConstrainedObjects(new Vector3(0, 0, -size.z*2));
			
		if (loopAxis != LoopAxis.X && referenceObject.transform.position.z < -size.z)
			MoveAllConstrainedObjects(new Vector3(0, 0, size.z*2));
	}
	
	private void MoveAllConstrainedObjects(Vector3 offset)
	{
		PrefabSpawnManager.MoveAllOffset(offset);
		// The centres are refreshed after the spawned prefabs move but before the reference moves,
		// so they use its pre-shift position.
		PrefabSpawnManager.UpdateCenters(referenceObject.transform.position);

		SafeMoveObject(referenceObject, offset);
		
		foreach (GameObject constrainedObject in constrainedObjects)
		{
			SafeMoveObject(constrainedObject, offset);
		}
	}
	
	private static void SafeMoveObject(GameObject gameObject, Vector3 offset)
	{
		// Rigidbodies are also given MovePosition, which takes effect in the physics step; their
		// transform moves at once, so a frame before that step doesn't see the bound crossed again.
		if (gameObject.rigidbody)
			gameObject.rigidbody.MovePosition(gameObject.transform.position += offset);
		else
			gameObject.transform.position = gameObject.transform.position + offset;
	}
	
	private void RepeatXZ()
	{
		const float numDuplicates = 8;
		// Eight copies surround the original in a 3 by 3 grid: i 0-2 form the left column at z
		// -size, 0 and +size, i 3-4 form the x 0 column at z -size and +size, and i 5-7 form the
		// right column.
		for (int i=0; i<numDuplicates; ++i)
		{
			Vector3 pos = repeatingLevelObject.transform.position;
			if (i < 3)
			{
				pos.x = pos.x - size.x;
				pos.z = -size.z + i * size.z;
			}
			else if (i < 5)
			{
				pos.x = 0;
				pos.z = -size.z + (i - 3) * (size.z * 2);
			}
			else
			{
				pos.x = pos.x + size.x;
				pos.z = -size.z + (i - 5) * size.z;
			}
			Instantiate(repeatingLevelObject, pos, repeatingLevelObject.transform.rotation);
		}
	}
	
	private void RepeatZ()
	{
		const float numDuplicates = 2;
		for (int i=0; i<numDuplicates; ++i)
		{
			Vector3 pos = repeatingLevelObject.transform.position;
			if (i == 0)
			{
				pos.z = pos.z - size.z;
			}
			else
			{
				pos.z = pos.z + size.z;
			}
			Instantiate(repeatingLevelObject, pos, repeatingLevelObject.transform.rotation);
		}
	}
	
	private void RepeatX()
	{
		const float numDuplicates = 2;
		for (int i=0; i<numDuplicates; ++i)
		{
			Vector3 pos = repeatingLevelObject.transform.position;
			if (i == 0)
			{
				pos.x = pos.x - size.x;
			}
			else
			{
				pos.x = pos.x + size.x;
			}
			Instantiate(repeatingLevelObject, pos, repeatingLevelObject.transform.rotation);
		}
	}
}
