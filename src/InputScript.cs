/*
 * Each frame casts a ray from the mouse and, on a left-button press over a collider, dispatches on
 * the hit object's tag; only "Cloth" acts, calling CoverUp on its ClothScript.
 */
using UnityEngine;

public class InputScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {

		CheckGameObject();
	}

	void CheckGameObject()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if(Physics.Raycast(ray, out hit) && Input.GetMouseButtonDown(0))
		{
			Debug.Log("Hit: "+hit.collider.gameObject.name);
			UpdateObjects(hit.collider.gameObject);
		}
	}

	void UpdateObjects(GameObject hitObject)
	{
		switch(hitObject.tag)
		{
		// A Cloth-tagged object without ClothScript makes GetComponent return null and this call
		// throw.
		case "Cloth": hitObject.GetComponent<ClothScript>().CoverUp();
			break;
		case "BigWound":
			break;
		case "SmallWound":
			break;
		case "Spikes":
			break;
		case "Scrathes":
			break;
		case "BlackDot":
			break;
		case "Ointment":
			break;
		case "Picker":
			break;
		case "Cotton":
			break;
		case "BandAid":
			break;
		default:
			break;
		}
	}
}
