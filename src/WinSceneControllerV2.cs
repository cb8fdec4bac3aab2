/*
 * Runs the results screen. Start poses the player's car, turns the result stored by
 * RecordContestResult into updated daily and all-time bests and on-screen text, shows and then
 * clears a stored message, and starts a delayed voice-tip coroutine. Results are kept in
 * PlayerPrefs under keys prefixed with a contest name, so RecordContestResult must run before this
 * scene loads; the instance methods read back the prefix it saves. Update then watches for Escape,
 * for taps on TapTarget colliders and for the continue button.
 */
using UnityEngine;

public class WinSceneControllerV2 : MonoBehaviour
{

    public const string ResultsPrefixKey = "ContestResultsPrefix";
    public const string UseLowPrefixKey = "useLowResultsAsBest";
    public const string LastContestResultKey = "lastContestResult";
    public const string DailyBestResultKey = "dailyBestResult";
    public const string AlltimeBestResultKey = "allTimeBestResult";

    public Button2D continueButton;
    public string nextLevelName;
    

    public AudioClip goodJobClip;
    public AudioClip betterLuckClip;
    
    public AudioClip[] tipClips;


    /// <summary>
    /// Static, so the index survives scene reloads and each visit plays the next tip in turn.
    /// </summary>
    private static int currentTip = 0;

    public GUIText scoreTitleText;
    public GUIText scoreValueText;

    public bool useLowContestResultAsBest;
    private bool IsAlltimeBest;
    private bool IsDailyBest;
	public GameObject pedastal;
	public bool showDebug;

    private void Start()
    {


		if (showDebug) Debug.Log("WinSceneController 0 - " + Time.realtimeSinceStartup);
		if (CarLoader.playerGameObject)
        {
			// Turns the car to 90 degrees about Y. When a pedestal exists, the car's rigidbody
			// constraints are cleared and it is parented to the pedestal.
			CarLoader.playerGameObject.transform.eulerAngles = new Vector3(0,90,0);
			if (pedastal)
			{
				CarLoader.playerGameObject.rigidbody.constraints = RigidbodyConstraints.None;
				CarLoader.playerGameObject.transform.parent = pedastal.transform;
			}
        }


		if (showDebug) Debug.Log("WinSceneController 1 - " + Time.realtimeSinceStartup);
        UpdateContestResults();

		if (showDebug) Debug.Log("WinSceneController 2 - " + Time.realtimeSinceStartup);

        GameObject endText = GameObject.Find("TextLabel");
        if (endText)
        {
            // The message is read once and then cleared, so a later visit shows it only if it has
            // been set again.
            endText.guiText.text = PlayerPrefs.GetString("WinString");
            PlayerPrefs.SetString("WinString", string.Empty);
        }

		if (showDebug) Debug.Log("WinSceneController 3 - " + Time.realtimeSinceStartup);

		if (showDebug) Debug.Log("WinSceneController 4 - " + Time.realtimeSinceStartup);
        StartCoroutine(PlayTip());
		if (showDebug) Debug.Log("WinSceneController 5 - " + Time.realtimeSinceStartup);

    }

    public static float GetAlltimeBestResult(string prefix)
    {
        return PlayerPrefs.GetFloat(GetPrefixedKey(prefix, AlltimeBestResultKey));
    }

    public static float GetDailyBestResult(string prefix)
    {
        var prefixedKey = GetPrefixedKey(prefix, DailyBestResultKey);
        if (PlayerPrefs.GetString(GetPrefixedKey(prefix, "dailyBestResultTimeStamp")) != System.DateTime.Now.ToString("MM/dd/yy"))
        {
            return 0;
        }
        return PlayerPrefs.GetFloat(prefixedKey);
    }

    /// <summary>
    /// Joins with a hyphen, so prefix race1 and key dailyBestResult give race1-dailyBestResult.
    /// </summary>
    public static string GetPrefixedKey(string prefix, string key)
    {
        return prefix + "-" + key;
    }
    
    /// <summary>
    /// Uses the prefix last saved by SetResultsPrefixKey, so it depends on RecordContestResult
    /// having run first.
    /// </summary>
    public static string GetPrefixedKey(string key)
    {
        var prefix = PlayerPrefs.GetString(ResultsPrefixKey);
        return GetPrefixedKey(prefix, key);
    }

    public static void SetResultsPrefixKey(string value)
    {
        PlayerPrefs.SetString(ResultsPrefixKey, value);
    }

    /// <summary>
    /// Counts every race under the unprefixed RaceCompleted key. It then stores the prefix, the
    /// score and the direction flag, so the win scene can find them without being told which
    /// contest was run.
    /// </summary>
    public static void RecordContestResult(string prefix, float score, bool useLowAsBest = false)
    {
        string completionKey = "RaceCompleted";
        float raceCount = PlayerPrefs.GetFloat(completionKey);
        PlayerPrefs.SetFloat(completionKey, raceCount + 1);

        SetResultsPrefixKey(prefix);
        PlayerPrefs.SetFloat(GetPrefixedKey(LastContestResultKey), score);
        PlayerPrefs.SetInt(GetPrefixedKey(UseLowPrefixKey), useLowAsBest ? 1 : 0);
    }

    float lastResult;
    private void UpdateContestResults()
    {
        bool useLowAsBest = PlayerPrefs.GetInt(GetPrefixedKey(UseLowPrefixKey)) == 1;
        lastResult = PlayerPrefs.GetFloat(GetPrefixedKey(LastContestResultKey));

        // A zero result means nothing new has been recorded, for example on a reload after the
        // value was cleared below. Bests and score labels are then left untouched.
        if (0 == lastResult)
        {
            return;
        }

        float dailyBest = 0;
        // The daily best only counts when its stored date string equals today's, so a best from an
        // earlier day reads as zero and gets replaced.
        var timeStamp = PlayerPrefs.GetString(GetPrefixedKey("dailyBestResultTimeStamp"));
        if (timeStamp == System.DateTime.Now.ToString("MM/dd/yy"))
        {
            dailyBest = PlayerPrefs.GetFloat(GetPrefixedKey(DailyBestResultKey));
        }
        
        float alltimeBest = PlayerPrefs.GetFloat(GetPrefixedKey(AlltimeBestResultKey));
        // Zero marks an unset best. In low mode with a stored best of 0 and a result of 42, 42 < 0
        // is false, but the zero check below still saves 42 and flags it as a new best.
        IsAlltimeBest = lastResult > alltimeBest;

        if (useLowAsBest)
        {
            IsAlltimeBest = lastResult < alltimeBest;
        }

        if (IsAlltimeBest || 0 == alltimeBest)
        {
            PlayerPrefs.SetFloat(GetPrefixedKey(AlltimeBestResultKey), lastResult);
            PlayerPrefs.Save();

            IsAlltimeBest = true;
        }

        // Follows the same rules as the all-time best, compared against the date-checked daily
        // value.
        IsDailyBest = lastResult > dailyBest;
        if (useLowAsBest)
        {
            IsDailyBest = lastResult < dailyBest;
        }

        if (IsDailyBest || 0 == dailyBest)
        {
            PlayerPrefs.SetFloat(GetPrefixedKey(DailyBestResultKey), lastResult);
            PlayerPrefs.SetString(GetPrefixedKey("dailyBestResultTimeStamp"), System.DateTime.Now.ToString("MM/dd/yy"));
            PlayerPrefs.Save();

            IsDailyBest = true;
        }

        // The all-time title takes priority over the daily one, so a result that sets both shows
        // New High Score!.
        scoreTitleText.text = "Your Result: ";

        if (IsAlltimeBest)
        {
            scoreTitleText.text = "New High Score!";
        }
        else if(IsDailyBest)
        {
            scoreTitleText.text = "New Daily Best!";
        }

        // Shows up to two decimals with no trailing zeros, so 12.5 shows as 12.5 and 7 shows as 7.
        scoreValueText.text = string.Empty + lastResult.ToString("0.##");

        // Clearing the result makes a later load of this scene return early at the zero check, so
        // the same result is not counted twice.
        PlayerPrefs.SetFloat(GetPrefixedKey(LastContestResultKey), 0);
    }
    
    System.Collections.IEnumerator PlayTip()
    {
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForEndOfFrame();

        // The cheer plays about 1.7 seconds after Start unless WinScreenBetterLuck is nonzero. The
        // flag is then cleared, so it affects only this visit.
        yield return new WaitForSeconds(1.5f);
        if(0 == PlayerPrefs.GetInt("WinScreenBetterLuck"))
            AudioSource.PlayClipAtPoint(goodJobClip, Vector3.zero);
        PlayerPrefs.SetInt("WinScreenBetterLuck",0);
        yield return new WaitForSeconds(2);
        // tipClips needs at least one clip. The modulo wraps the static counter, so with three
        // clips, successive visits play clips 0, 1, 2, 0.
        AudioSource.PlayClipAtPoint(tipClips[currentTip % tipClips.Length], Vector3.zero);
        currentTip++;
    }
    
	/// <summary>
	/// Reports the first touch that began this frame and otherwise falls back to a left mouse
	/// press, so taps work on touch screens and with a mouse.
	/// </summary>
	bool GetScreenTap(out Vector3 position)
	{
		position = Vector3.zero;

        for (int i = 0; i < Input.touchCount; i++)
        {
            if( Input.GetTouch( i ).phase == TouchPhase.Began )
            {
                position = Input.GetTouch( i ).position;
				return true;
            }
        }

        if( Input.GetMouseButtonDown( 0 ) ) 
        {
            position = Input.mousePosition;
			return true;
        }

		return false;
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
        // After five seconds in the scene the continue button starts flashing. From then on the
        // component is enabled again every frame.
        if (Time.timeSinceLevelLoad > 5)
            continueButton.GetComponent<FlashText>().enabled = true;
            
		Vector3 touchPos = Vector3.zero;
		if( GetScreenTap(out touchPos))
		{
			var ray = Camera.main.ScreenPointToRay( touchPos );
			var hit = new RaycastHit();
			// Only the nearest collider hit by the ray is checked, and it reacts only if it has a
			// TapTarget.
			if( Physics.Raycast( ray, out hit ) )
			{
				var target = hit.collider.GetComponent<TapTarget>();
				if( target )
				{
					target.DoTapped();
				}
			}
		}
        
        // Both Escape and continue fade to another scene, but Escape always goes to MapScene.
        if (continueButton.IsTapped())
            SceneTransitionManager.StartFadeToNextScreen(nextLevelName, false);
    }
}
