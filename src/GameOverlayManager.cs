/*
 * Finds the intro, win and lose overlays by name once in Awake and keeps them in static properties
 * for static methods and coroutines. Each overlay slides in when its MoveTo target is set to the
 * origin and slides out when the target is set to y 18. isSequenceRunning stays raised while an
 * overlay is showing. The intro appears at start and is dismissed by the go button or joystick
 * button 0, while the win and lose sequences hold for four seconds before leaving.
 */
using UnityEngine;
using System.Collections;

public class GameOverlayManager : MonoBehaviour {
	static public bool isSequenceRunning { get; private set; }
	static public GameObject introOverlay { get; private set; }
	static public GameObject winOverlay { get; private set; }
	static public GameObject loseOverlay { get; private set; }
	

	const string DialogCharacterName = "DialogCharacter";
	
	Button2D goButton;
	
	void Awake () {
		isSequenceRunning = false;
		
		introOverlay 	= GameObject.Find ("LevelIntroOverlay");
		winOverlay 		= GameObject.Find ("LevelWinOverlay");
		loseOverlay 	= GameObject.Find ("LevelLoseOverlay");
		
		// Awake needs the intro overlay to exist and to hold a GoButton child with a Button2D,
		// because the lookup result is used unchecked.
		goButton = introOverlay.transform.Find("GoButton").GetComponent<Button2D>();
		
		// The win and lose overlays are deactivated only after being found, because
		// GameObject.Find skips inactive objects.
		ShowIntroOverlay();		
		winOverlay.SetActive(false);
		loseOverlay.SetActive(false);
	}
	
	static public void SetIntroOverlayAttributes(string title, string objective="", Texture highlight=null, GameObject character=null) {
		if (introOverlay) {
			introOverlay.transform.Find("IntroTitleText").GetComponent<GUIText>().text = title;
			if (objective!=string.Empty) {
				introOverlay.transform.Find("LevelObjectiveText").GetComponent<GUIText>().text = objective;
			}
			if (highlight!=null) {
				introOverlay.transform.Find("HighlightQuad").renderer.material.mainTexture = highlight;
			}
			if (character != null) {
				character.transform.parent = introOverlay.transform;
				character.transform.localPosition = Vector3.zero;
				
				// Rename the character "DialogCharacter"
				character.name = DialogCharacterName;
				
				// If there's an existing prop named "DialogCharacter", use the position from that to replace the current character
				Transform prop = introOverlay.transform.Find(DialogCharacterName);
				if (prop) {
					character.transform.position = prop.position;
					Destroy( prop.gameObject );
				}
			}
		} 
	}
	
	static public void ShowIntroOverlay() {
		if (introOverlay) {
			introOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0,0,0);
			introOverlay.SetActive(true);
			
			isSequenceRunning = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Because && binds tighter than ||, joystick button 0 hides the intro even when goButton
		// is missing.
		if (goButton && goButton.IsTapped() ||
			( Input.GetKeyDown(KeyCode.JoystickButton0) )
			) {
			StartCoroutine( HideIntroOverlay() );
		}
	}
	
	static public bool isIntroSequenceRunning {
		get {
			// This is true only during the intro, because the win and lose sequences also raise
			// isSequenceRunning while the intro is inactive.
			return isSequenceRunning && introOverlay.activeSelf;	
		}
	}

	/// <summary>
	/// This must be run through StartCoroutine, as Update does, because the static method needs a
	/// MonoBehaviour to host it.
	/// </summary>
	static public IEnumerator HideIntroOverlay() {
		if (introOverlay && introOverlay.activeSelf) {
			isSequenceRunning = true;
			introOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0,18,0);
			yield return new WaitForSeconds(0.5f);
			introOverlay.SetActive(false);
			isSequenceRunning = false;
		}
	}

	static public IEnumerator DoWinSequence(string winText="", int awardLevel=0) {
		isSequenceRunning = true;

		winOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0,0,0);
		winOverlay.SetActive(true);
		
		if (winText != string.Empty) {
			winOverlay.transform.Find("WinText").guiText.text = winText;	
		}
		
		// Exactly one award is shown at most: 3 or more shows Award3, and 0 or less hides all
		// three, so 5 shows Award3 and -1 shows none.
		if (awardLevel>=3) {
			winOverlay.transform.Find("Award3").gameObject.SetActive(true);
			winOverlay.transform.Find("Award2").gameObject.SetActive(false);
			winOverlay.transform.Find("Award1").gameObject.SetActive(false);			
		} else if (awardLevel == 2) {
			winOverlay.transform.Find("Award3").gameObject.SetActive(false);
			winOverlay.transform.Find("Award2").gameObject.SetActive(true);
			winOverlay.transform.Find("Award1").gameObject.SetActive(false);			
		} else if (awardLevel==1) {
			winOverlay.transform.Find("Award3").gameObject.SetActive(false);
			winOverlay.transform.Find("Award2").gameObject.SetActive(false);
			winOverlay.transform.Find("Award1").gameObject.SetActive(true);			
		} else {
			winOverlay.transform.Find("Award3").gameObject.SetActive(false);
			winOverlay.transform.Find("Award2").gameObject.SetActive(false);
			winOverlay.transform.Find("Award1").gameObject.SetActive(false);			
		}
	
		// The overlay stays for 4 s, then is deactivated 0.5 s after its target moves to y 18, and
		// isSequenceRunning drops, 4.5 s in total.
		yield return new WaitForSeconds(4);
		winOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0,18,0);
		yield return new WaitForSeconds(0.5f);
		winOverlay.SetActive(false);
		isSequenceRunning = false;
	}

	static public IEnumerator DoLoseSequence(string text="") {
		isSequenceRunning = true;
		
		loseOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0,0,0);
		loseOverlay.SetActive(true);
		
		if (text != string.Empty) {
			loseOverlay.transform.Find("LoseText").guiText.text = text;	
		}
		
		yield return new WaitForSeconds(4);
		loseOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0,18,0);
		yield return new WaitForSeconds(0.5f);
		loseOverlay.SetActive(false);
		isSequenceRunning = false;
	}
}
