using UnityEngine;

public class Equipment : MonoBehaviour {
	
	public bool isPicked;
	public bool shouldReturnToPosition;
	public Texture2D originalTexture;
	public Texture2D replaceTexture;
	public Transform startPosition;
	public GameObject emptyGameObject; // The prefab which you want to use to replace the object with in the scene
	public GameObject replacementGameObject;
	
	public TrayItemComponent targetGameObject; // The target game object
	
	public GameObject glowRing; // To show which ones are draggagle or pickable
	public TickAnim smallTickScript;
	public GameObject bigTick;
	public GameObject smallTick;
	public bool isCollidedAtTarget; // check if any collider collided with the target object
	public bool canReplaceImage; // check whether we can replace the image
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void UpdatePosition() {
	}
	
	public void ReplaceImage() {
		if(isPicked) {
			// replace the image
			this.gameObject.renderer.material.mainTexture = replaceTexture;
		}
		else {
			// replace back default image
			this.gameObject.renderer.material.mainTexture = originalTexture;
		}
	}
	
	public void ReplaceGameObject() {
		if(isPicked) {
			// disable all the renderering components in the object
			this.gameObject.renderer.enabled = false;
			replacementGameObject.SetActive(true);
			if(this.gameObject.name == "Stethoscope")
			{
				BoxCollider stethscopeBoxCollider = this.GetComponent("BoxCollider") as BoxCollider;
				stethscopeBoxCollider.center+=new Vector3(0f,0f,0f);
			}
		}
		else {
			this.gameObject.renderer.enabled = true;
			if(replacementGameObject!=null)
				replacementGameObject.SetActive(false);
		}
	}
	
	public void ReturnToOriginalPosition() {
		if(shouldReturnToPosition) {
			this.transform.position = Vector3.Lerp(this.transform.position, startPosition.position, Time.deltaTime * 2);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation,startPosition.rotation, Time.deltaTime * 2);
		}
	}

	public void ShouldReturn(bool value) {
		shouldReturnToPosition = value;
	}
}
