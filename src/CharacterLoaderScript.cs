using UnityEngine;

public class CharacterLoaderScript : MonoBehaviour {

	public GameObject sceneObject;

	// Use this for initialization
	void Start () {
			LevelLoaderScript.instance.LoadCharecter ();
			LevelLoaderScript.instance.character.transform.parent = sceneObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
