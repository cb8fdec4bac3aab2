/*
 * Surrounds this object with clones in a square grid on the world X-Z plane, spaced by mesh bounds
 * times local scale. A repeatCount of 5 gives an 11 by 11 grid: 120 clones around the original.
 */
using UnityEngine;

public class TileRepeat : MonoBehaviour
{
	public int repeatCount = 5;
	
	void Start () 
	{
		Bounds bounds = GetComponent<MeshFilter>().mesh.bounds;
		
		for (int x=-repeatCount; x<=repeatCount; x++) {
			for (int y=-repeatCount; y<=repeatCount; y++) {
				if (x == 0 && y == 0) {
					continue;
				}
				Vector3 repeatPosition = transform.position;
				repeatPosition += new Vector3(x*bounds.size.x*transform.localScale.x, 0, y*bounds.size.y*transform.localScale.y);
				GameObject repeatGameObject = Instantiate(gameObject, repeatPosition, transform.rotation) as GameObject;
				// Removing the copied TileRepeat stops each clone from tiling again.
				Destroy(repeatGameObject.GetComponent<TileRepeat>());
				repeatGameObject.transform.parent = transform.parent;
			}
		}
	}
}
