using UnityEngine;

public class MetalClampScript : Equipment {

	public bool canRotate;
	public Transform currentScratch;
	public bool canSnap; // To make once the metal clamp is successfully snapped into the target it does not return back to original position

	public bool showHelp;
	public GameObject metal_help;
	// Use this for initialization
	void Start () {
		shouldReturnToPosition = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(showHelp) {
			metal_help.SetActive(true);
		}
		else {
			metal_help.SetActive(false);
		}
		if(canRotate)
			RotateToStracth();
		ReturnToOriginalPosition ();
		SetToScrathes();
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == "MetalClampTarget")
		{
			Debug.Log(collision.gameObject.name);
			// If the game object collided was  Metal target
			currentScratch = collision.transform;
			transform.position = currentScratch.transform.position;
			canRotate = true;
			shouldReturnToPosition = false;
			gameObject.GetComponent<MouseDrag>().isDraggable = true;
			canSnap = true;


			if(XrayItemManagement.instance != null)
			{
				XrayItemManagement.instance.UpdateMetalClamp();
			}
			
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "MetalClampPosition")
		{
			shouldReturnToPosition = false;
			canSnap = false;
		}

	}

	private void RotateToStracth()
	{
		
	}

	void SetToScrathes()
	{
		if(currentScratch != null)
		{
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, currentScratch.position, Time.deltaTime* 2);
		}
	}
}
