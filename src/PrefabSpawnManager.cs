/*
 * Scatters copies of the given prefabs across a rectangle around spawnCenter in x and z. Whenever
 * a copy leaves that rectangle, it wraps to the opposite edge, so the scenery recycles endlessly.
 * Start runs DoSpawn, which also records every manager in a shared static array. The static
 * methods use that array to recenter or move all managers' spawns at once. Update and the move
 * methods index spawnedObjectsArray, which DoSpawn fills.
 */
using UnityEngine;

public class PrefabSpawnManager : MonoBehaviour {
	public GameObject[] gameObjectArray;
	public int spawnCount;
	public float xMin;
	public float xMax;
	public float zMin;
	public float zMax;
	public Vector3 spawnCenter;
	public bool isSelectionOrderRandom;
	public bool spawnSequentiallyX;
	public bool rotateSpawns180;
	protected GameObject[] spawnedObjectsArray;
	private float[] relocateTime;
	/// <summary>
	/// Refilled by FindObjectsOfType at the end of each DoSpawn, so it lists only the managers that
	/// exist at that moment.
	/// </summary>
	private static PrefabSpawnManager[] spawnManagerArray;
	private const float relocatePauseInterval = 3;
	
	public static void UpdateCenters(Vector3 newCenter)
	{
		if (spawnManagerArray==null || spawnManagerArray.Length==0)
		{
			return;
		}
		foreach (PrefabSpawnManager theManager in spawnManagerArray)
		{
			theManager.spawnCenter = newCenter;
		}
	}
	
	public static void MoveAllTo(Vector3 position)
	{
		if (spawnManagerArray==null || spawnManagerArray.Length==0)
		{
			return;
		}
		foreach (PrefabSpawnManager theManager in spawnManagerArray)
		{
			theManager.MoveTo(position);
		}
	}
	
	public static void MoveAllOffset(Vector3 offset)
	{
		if (spawnManagerArray==null || spawnManagerArray.Length==0)
		{
			return;
		}
		foreach (PrefabSpawnManager theManager in spawnManagerArray)
		{
			theManager.MoveOffset(offset);
		}
	}
	
	protected void DoSpawn()
	{
		if (gameObjectArray==null || gameObjectArray.Length == 0)
		{
			Debug.LogError("PrefabSpawnManager '" + name + "' has no game objects to spawn!");
			return;
		}
		spawnedObjectsArray = new GameObject[spawnCount];
		relocateTime = new float[spawnCount];
		int[] selectionOrder = new int[spawnCount];
		if (isSelectionOrderRandom)
		{
			for (int j=0; j<selectionOrder.Length; j++)
			{
				// Before randomizing, the prefabs repeat in turn. For example, 5 spawns from 2
				// prefabs gives 0,1,0,1,0.
				selectionOrder[j] = j%gameObjectArray.Length;
			}
			AltaNix.Utilities.RandomizeArray(selectionOrder);
		}
	    for (int i=0; i<spawnCount; i++)
	    {
	    	// Without random order, the same cycle is used directly as i modulo the prefab count.
	    	int index=i%gameObjectArray.Length;
		    if (isSelectionOrderRandom)
		    {
    		    index = selectionOrder[i];
    		}
    	    spawnedObjectsArray[i] = Instantiate(gameObjectArray[index]) as GameObject;
    	    spawnedObjectsArray[i].transform.parent = transform;
		    // Y keeps the prefab's own height. Only x and z get a random offset from the center
		    // within their ranges.
		    Vector3 spawnPosition = new Vector3(spawnCenter.x + UnityEngine.Random.Range(xMin, xMax), 
		    											spawnedObjectsArray[i].transform.position.y,
		    											spawnCenter.z + UnityEngine.Random.Range(zMin,zMax));
		    if (spawnSequentiallyX)
		    {
			    // Sequential mode spaces spawns evenly starting at the xMin edge. For example,
			    // xMin -10, xMax 10 and 4 spawns gives x offsets -10, -5, 0 and 5.
			    spawnPosition.x = spawnCenter.x + xMin;
			    spawnPosition.x += (xMax-xMin)/spawnCount*i;
		    }
		    spawnedObjectsArray[i].transform.position = spawnPosition;
		    if (rotateSpawns180)
		    {
	    		Vector3 spawnRotation = spawnedObjectsArray[i].transform.eulerAngles;
		    	spawnRotation.y += 180;
		    	spawnedObjectsArray[i].transform.eulerAngles = spawnRotation;
		    }
		    relocateTime[i] = 0;
	    }
	    spawnManagerArray = FindObjectsOfType<PrefabSpawnManager>();
	}
	
	private void Start () {
		DoSpawn();
	}
	private void MoveTo(Vector3 position) {
		// Move without rebuild.  Only used to quickly move level without rebuilding all spawns.
		for (int i=0; i<=spawnCount-1; i++)
	    {
		    if (spawnedObjectsArray[i])
		    {
		    	// Each spawn keeps its offset from spawnCenter, reapplied around the new position.
		    	// spawnCenter itself is unchanged, so Update still wraps against the old center
		    	// unless UpdateCenters is called.
		    	Vector3 offset = spawnedObjectsArray[i].transform.position - spawnCenter;
				spawnedObjectsArray[i].transform.position = position + offset;
			}
		}
	}
	
	private void MoveOffset(Vector3 offset) {
		// Move without rebuild.  Only used to quickly move level without rebuilding all spawns.
		for (int i=0; i<=spawnCount-1; i++)
	    {
		    if (spawnedObjectsArray[i])
		    {
				// Shifts every spawn that still exists by the same amount, skipping destroyed
				// ones.
				spawnedObjectsArray[i].transform.position += offset;
			}
		}
	}

	private void Update () {
		if (gameObjectArray==null || gameObjectArray.Length == 0)
		{
			return;
		}
	    for (int i=0; i<=spawnCount-1; i++)
	    {
    	    Vector3 spawnPosition = spawnedObjectsArray[i].transform.position;
    	    // Crossing one edge jumps the object to the opposite edge. For example, with center x
    	    // 0, xMin -10 and xMax 10, an object at -10.5 moves to 10.
    	    if (spawnPosition.x < spawnCenter.x + xMin)
    	    {
    	    	spawnPosition.x = spawnCenter.x + xMax;
    	    	relocateTime[i] = Time.time;
    	    }else if (spawnPosition.x > spawnCenter.x + xMax)
    	    {
    	    	spawnPosition.x = spawnCenter.x + xMin;
    	    	relocateTime[i] = Time.time;
    	    }
    	    // The z axis wraps independently, so one frame can wrap both axes.
    	    if (spawnPosition.z < spawnCenter.z + zMin)
    	    {
    	    	spawnPosition.z = spawnCenter.z + zMax;
    	    	relocateTime[i] = Time.time;
    	    }else if (spawnPosition.z > spawnCenter.z + zMax)
    	    {
    	    	spawnPosition.z = spawnCenter.z + zMin;
    	    	relocateTime[i] = Time.time;
    	    }
    	    
    	    spawnedObjectsArray[i].transform.position = spawnPosition;
	    }
	}
}
