using UnityEngine;
using System.Collections.Generic;

public class CheckinManager : MonoBehaviour {

	public GameObject smallTick;
	public GameObject bigTick;
	public TickAnim tickAnim;

	public GameObject lightSc;

	public GameObject nextButton;

	private static Dictionary<string, int> db;//For database retrival 

	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			
			SceneTransitionManager.StartFadeToNextScreen ("MapScene", false);
		}
	
	}

	public static CheckinManager instance {
		get;
		private set;
	}

	public void anyUIButtonClick(string name,GameObject gob_)
	{
		switch (name) {
		case "NEXT":
			//Load Procedure!
			LevelLoaderScript.instance.LoadProcedureLevel ();
			break;
		}
	}
}
