/*
 * On click, hides this object, spawns a copy of mo at the origin with mo's rotation and sets cl.
 * While cl is set, Update moves this object by the negated first-touch delta as long as that touch
 * keeps moving. Any other touch phase clears cl.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Drag : MonoBehaviour {

	private Vector3 screenPoint;
	private Vector3 offset;
	public GameObject mo;
	bool cl=false;
	void OnClick()
	{
		cl=true;
		Debug.Log ("clicked");
		gameObject.SetActive(false); 
		offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(
			new Vector3(Input.mousePosition.x, Input.mousePosition.y,screenPoint.z));
		GameObject tt =Instantiate(mo,new Vector3(0f,0f,0f),mo.transform.rotation)as GameObject;
		tt.SetActive(true);
		Debug.Log("offset"+offset);
		
	}
	
	void Update(){
		if (cl==true){
			Debug.Log("cl");
			if(Input.GetTouch(0).phase==TouchPhase.Moved) {
				
				Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
				Debug.Log(touchDeltaPosition);
				gameObject.transform.Translate(-touchDeltaPosition.x , -touchDeltaPosition.y, 0);
			}else{
				cl=false;
			}
		}
		
	}
	
}
