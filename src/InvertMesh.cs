/*
 * Turns the mesh inside out in Start by building a new mesh that reverses every triangle's winding
 * and negates every normal, so faces render from the other side, and then assigns that mesh to the
 * filter.
 */
using UnityEngine;

public class InvertMesh : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		Mesh mesh = filter.sharedMesh;
		Mesh result = new Mesh();
		
		result.vertices = mesh.vertices;
		
		int[] tris = mesh.triangles;
		for (int i=0; i<tris.Length; i+=3) {
			int t= tris[i];
			tris[i] = tris[i+2];
			tris[i+2] = t;
		}
		result.triangles = tris;

		Vector3[] normals = mesh.normals;
		for (int i=0; i<normals.Length; i++) {
			normals[i] = -normals[i];
		}
		result.normals = normals;
		result.uv = mesh.uv;
		result.uv2 = mesh.uv2;
		result.RecalculateBounds();
		filter.sharedMesh = result;
	}
}
