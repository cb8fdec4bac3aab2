using UnityEngine;

public class LightScreenScript : MonoBehaviour {
	public GameObject nextButton;
	// Use this for initialization
	void Start () {
	}

	void OnEnable()
	{
		nextButton.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
