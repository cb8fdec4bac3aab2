/*
 * Handles title-screen buttons by name. Every click first clears
 * LevelLoaderScript.isCharacterLoaded. PLAY then loads the map scene, and the two music entries
 * swap which of the two music toggles is visible.
 */
using UnityEngine;
using System.Collections.Generic;

//##---Script for Title/MainMenu Scene----##
public class TitleManager : MonoBehaviour
{
	//Gameobjects
	public GameObject musicOn;
	public GameObject musicOff;

	//UI Element names
	private static Dictionary<string, int> dk;

	//Singleton
	public static TitleManager instance { get; private set; }
	
	// Use this for initialization
	void Start()
	{
		// instance stays null until this Start has run.
		instance = this;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		}
	}
	
	public void anyUIButtonClick(string name, GameObject gob_)
	{
		LevelLoaderScript.isCharacterLoaded = false;

		// Names not listed fall through, so the click only clears the flag.
		switch (name)
		{
			case "PLAY":
				LevelLoaderScript.LoadMapScene(true);
				break;
			case "MUSIC_ON":
				musicOff.SetActive(true);
				musicOn.SetActive(false);
				break;
			case "MUSIC_OFF":
				musicOff.SetActive(false);
				musicOn.SetActive(true);
				break;
		}
	}
}
