using UnityEngine;

public class CuttingPlierAnimation : MonoBehaviour {

	public GameObject cuttingPlier;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StopAnimation()
	{
		cuttingPlier.GetComponent<CuttingPlayerScript> ().updateAnimation ();
	}

}
