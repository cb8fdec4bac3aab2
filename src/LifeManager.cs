using UnityEngine;

public class LifeManager : MonoBehaviour {
	const int StartLifeCount = 3;

	static LifeManager instance = null;
	TextMesh livesText;
	System.TimeSpan LifeResetDelay = new System.TimeSpan(0,15,0);
	System.DateTime lifeCountTime = System.DateTime.MinValue;

	GameObject delayText;
	GameObject gameOverOverlay;
	GameObject goButton;

	public class EditionMessage {
		bool isUnlockedVersion;
		bool isIAPAvailable;
	}

	int lifeCount = StartLifeCount;
	public static int LifeCount {
		get { return instance.lifeCount; }
	}

	// Use this for initialization
	void Start () {
		instance = this;

		if (PlayerPrefs.GetInt("LifeCount") != 0) {

			lifeCount = PlayerPrefs.GetInt("LifeCount")-1; // the -1 is so proper lifecount is saved - if lifecount was saved as 0, then enginer assumes data was never saved and uses default lifecount
	
			if (PlayerPrefs.GetString("LCTime") != string.Empty) {
				lifeCountTime = System.DateTime.Parse(PlayerPrefs.GetString("LCTime"));
			}

			System.TimeSpan elapsedTime = System.DateTime.Now - lifeCountTime;
			Debug.Log("Life Count Time: " + lifeCountTime.ToString() + " - Elapsed: " + elapsedTime.ToString() );
			
			if (elapsedTime > LifeResetDelay) {
				lifeCount = StartLifeCount; // reset lifecount
			}
		}
		
		GameObject textObject = GameObject.Find ("Lives Text");
		if (textObject) {
			livesText = textObject.GetComponent<TextMesh>();
		}
		
		delayText 		= GameObject.Find ("Delay Text");
		gameOverOverlay = GameObject.Find ("GameOverOverlay");
		goButton 		= GameObject.Find ("GoButton");
		
		if (delayText) delayText.SetActive(false); //Turn off the delay text in the gui overlay
		if (gameOverOverlay) gameOverOverlay.SetActive(false); //Turn off the game over overlay
	}
	
	void Update() {
		#if UNITY_WEBPLAYER || UNITY_EDITOR || UNITY_ANDROID
		if (livesText) {
			if (EditionManagerInterface.isUnlocked) {
				livesText.text = string.Empty;
			} else {
				livesText.text = "Lives : " + lifeCount.ToString();
			}
		}
		#endif

		if (!EditionManagerInterface.isUnlocked && lifeCount <= 0) {
			System.TimeSpan elapsedTime = System.DateTime.Now - lifeCountTime;
			if (elapsedTime < LifeResetDelay) {
				if (gameOverOverlay) {
					gameOverOverlay.SetActive(true);
					gameOverOverlay.GetComponent<MoveTo>().targetPosition = Vector3.zero;
					if (EditionManagerInterface.isIapInitialized) {
						gameOverOverlay.transform.Find("ConnectText").gameObject.SetActive(false);
						gameOverOverlay.transform.Find("ExtraLivesButton").gameObject.SetActive(true);
						gameOverOverlay.transform.Find("InfiniteLivesButton").gameObject.SetActive(true);
					} else {
						gameOverOverlay.transform.Find("ConnectText").gameObject.SetActive(true);
						gameOverOverlay.transform.Find("ExtraLivesButton").gameObject.SetActive(false);
						gameOverOverlay.transform.Find("InfiniteLivesButton").gameObject.SetActive(false);
					}					
				}
				if (delayText) {
					delayText.SetActive(true);
					System.TimeSpan countDown = LifeResetDelay - elapsedTime;
					delayText.guiText.text = "More lives timer: "+countDown.Minutes.ToString("D2")+":"+countDown.Seconds.ToString("D2");
				}
				if (goButton) goButton.SetActive(false);
			} else {
				lifeCount = StartLifeCount; //Restore starting lives
				
				if (gameOverOverlay) gameOverOverlay.GetComponent<MoveTo>().targetPosition.y = 18f;
				if (delayText) delayText.SetActive(false); //Turn off the delay text in the gui overlay
				if (goButton) goButton.SetActive(true);
			}
		} else if ((delayText && delayText.activeSelf) || (gameOverOverlay && gameOverOverlay.transform.position.y == 0f)) {
			if (gameOverOverlay) gameOverOverlay.GetComponent<MoveTo>().targetPosition.y = 18f;
			if (delayText) delayText.SetActive(false); //Turn off the delay text in the gui overlay
			if (goButton) goButton.SetActive(true);
		}
	}
	
	public static void DecrementLives() {
		if (instance != null) {
			if (instance.lifeCount>0) {
				instance.lifeCount--;
			}
			PlayerPrefs.SetInt ("LifeCount", instance.lifeCount+1); //increment by 1 because decrement happens before levelwentaway gets called - need to dave the right number of lives
			PlayerPrefs.SetString ("LCTime", System.DateTime.Now.ToString());
			
			instance.lifeCountTime = System.DateTime.Now;
		}
	}
	
	public static void AddLives(int livesToAdd) {
		Debug.Log ("Adding lives : " + livesToAdd);
		instance.lifeCount += livesToAdd;
		PlayerPrefs.SetInt ("LifeCount", instance.lifeCount+1);
	}	
}
