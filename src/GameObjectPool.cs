/*
 * Creates poolSize inactive copies of the prefab under this object in Awake and hands them out in
 * round-robin order, so a request can reuse an object that is still active.
 */
using UnityEngine;

public class GameObjectPool : MonoBehaviour {
	public GameObject prefab;
	public int poolSize;
	private int index = 0;
	private Vector3 startingScale;

	private GameObject[] objectArray;

	void Awake () {
		if (poolSize == 0) {
			return;
		}
		objectArray = new GameObject[poolSize];
		for(int i=0; i<objectArray.Length; i++) {
			objectArray[i] = Instantiate(prefab) as GameObject;
			PooledGameObject pgo = objectArray[i].AddComponent<PooledGameObject>();
			pgo.parentPool = this;
			objectArray[i].transform.parent = transform;
			objectArray[i].SetActive(false);
		}
		startingScale = prefab.transform.localScale;
	}
	
	public GameObject GetNextObject() {
		// With poolSize 4, the fifth call gets index 4 % 4 = 0 again.
		int availableIndex = index%objectArray.Length;
		
		index++;
		
		objectArray[availableIndex].transform.parent = null;
		objectArray[availableIndex].transform.localScale = startingScale;
		objectArray[availableIndex].SetActive(true);
		return objectArray[availableIndex];
	}
	
}
