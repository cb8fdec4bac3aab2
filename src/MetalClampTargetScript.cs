using UnityEngine;

public class MetalClampTargetScript : MonoBehaviour {

	public GameObject metalClampPrefab;
	public Texture2D metalTexture;
	private bool isInstantiated;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision)
	{
		if(isInstantiated) 
			return ;
		if(collision.gameObject.name == "MetalClamp" && !isInstantiated)
		{
			Object clamp =  Object.Instantiate(metalClampPrefab);
			clamp.name = "MetalClamp";
			isInstantiated = true;

			// Removing the rigidbody components
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;
			// destroying the original clip attached
			Destroy(collision.gameObject);
			// replacing the metal clamp at that position
			renderer.material.mainTexture = metalTexture;
			
		}
	}
}
