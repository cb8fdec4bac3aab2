using UnityEngine;

// this class displays a pause button, and pauses the game when tapped, or via OnApplicationFocus().

public class PauseManager : MonoBehaviour {
	public static bool isPauseButtonEnabled = true;
	private Button2D pauseButton;
	private static float gameSpeedBeforePause;
	public Texture2D pauseButtonTexture;
	public static bool IsPaused {
        get;
        private set;
    }
    
    void Start() {
		IsPaused = false;
		isPauseButtonEnabled = false;		// disable the pause button during countdown, etc.
		pauseButton = GameObject.Find("PauseButton").GetComponent<Button2D>();
		pauseButton.gameObject.SetActive(false);
	}
	
	void OnApplicationFocus(bool hasFocus)
	{
		// only pause if we're not at the beginning of the timestream.
		if (!hasFocus && Time.time>0)
		{
			DoPause();
		}
	}
	
	public static void DoUnpause()
	{
		if (IsPaused)
		{
		    IsPaused = false;
		    Time.timeScale = gameSpeedBeforePause;
		}
	}
	
	public static void DoPause()
	{
	    if (!IsPaused)
	    {
		    IsPaused = true;
		    // only record gameSpeedBeforePause if it isn't already 0, to prevent a pause/foces background freeze.
		    if (Time.timeScale != 0)
		    {
		    	gameSpeedBeforePause = Time.timeScale;
		    }
	    	Time.timeScale = 0;
	    }
	}
	
    void OnGUI() {
    	pauseButton.gameObject.SetActive(false);
    	if (IsPaused)
    	{
    		Time.timeScale = 0;
	        if (( int ) ( Time.realtimeSinceStartup* 2) %2==0)
    	    {
	        	if (GUI.Button(new Rect(Screen.width/2-128, Screen.height/2-128, 256, 256), pauseButtonTexture)) {
    	    		DoUnpause();
    	    	}
    	    }else
    	    {
    	    	if (GUI.Button(new Rect(Screen.width/2-128, Screen.height/2-128, 256, 256), "tap to continue")) {
    	    		DoUnpause();
    	    	}
    	    }
    	}else if (isPauseButtonEnabled)
    	{
    		pauseButton.gameObject.SetActive(true);
    		if (pauseButton.IsTapped())
    		{
	    		DoPause();
    		}
		}
    }
    
    void OnDestroy() {
		if (Time.timeScale==0) 
		{
			Time.timeScale=gameSpeedBeforePause;
		}
    }
}
