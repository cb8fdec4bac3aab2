/*
 * Runs a hospital rescue mission on the map. When enabled fresh, it picks a fever or accident
 * spot, moves itself and a spawned patient there, and shows a briefing overlay with a randomized
 * nurse message. Update then steps through briefing, camera overview, a timed drive and a scene
 * transition. Reaching this trigger, or running out of time, starts a coroutine that sets a
 * PlayerPrefs return flag and loads the pickup scene. When the component is enabled again with
 * that flag set, it counts a completion and goes on to the check-in scene. Location indices are
 * static and persisted, so successive missions cycle through the configured spots.
 */
using UnityEngine;
using System.Collections;
using AltaNix;

public class HospitalMissionPortal : MonoBehaviour
{
	/// <summary>
	/// Set to 1 just before PickupScene loads and reset to 0 before CheckinScene loads. OnEnable
	/// uses it to tell a return from a fresh start.
	/// </summary>
	private const string returnKey = "IsMissionReturning";

	private bool isFever;
	private bool isBoy;
	public Transform[] feverLocations;
	public Transform[] accidentLocations;
	public GameObject[] accidentObjectSets;
	public GameObject boyPrefab;
	public GameObject girlPrefab;
	
	public Texture alertMarker;
	
	public GameObject nurseOverlay;
	private GUIText nurseText;
	public GameObject missionOverlay;
	public Transform missionStartCameraLocation;
	private Button2D continueButton;
	private Button2D cancelButton;
	public Button2D overviewContinueButton;
	
	public float missionTimeLimit = 60;
	public EnergyBar timeBar;
	public TextMesh timerText;

	public bool useOnlyFeverEvents;

	private string[] nurseIntro = new string[]
	{
		"Little",
		"Oh No!",
		"Ouch!"
	};

	private string[] boyNames = new string[]
	{
		"Tommy",
		"Billy",
		"Ben",
		"Garrett",
		"Jackson",
		"Aiden",
		"Jacob",
		"Ethan",
		"Ryan",
		"Matthew",
		"Tyler",
		"Joshua",
		"Johnny",
		"Riley"
	};

	private string[] girlNames = new string[]
	{
		"Elise",
		"Elizabeth",
		"Emma",
		"Emily",
		"Madison",
		"Kaitlyn",
		"Sophia",
		"Anna",
		"Elsa",
		"Isabella",
		"Ella",
		"Sarah",
		"Grace",
		"Chloe"
	};

	/// <summary>
	/// In each conclusion, ^^^ is replaced with "him" or "her" to match the patient.
	/// </summary>
	private string[] nurseConclusions = new string[]
	{
		"We have to rescue ^^^!",
		"Get ^^^ to the hospital!",
		"Hurry & pick ^^^ up!",
		"Get to ^^^ - quick!"
	};

	/// <summary>
	/// These are indexed by the same counter as accidentLocations, so both arrays need equal
	/// lengths.
	/// </summary>
	public string[] accidentEvents = new string[]
	{
		"has been in an accident!"
	};

	public string[] feverEvents = new string[]
	{
		"is very sick!"
	};

	private string currentEventText = "has been in an accident!";

	private GameObject patientInstance;
	
	private bool isOverlayShowing;
	private bool isOverviewShowing;
	
	private UnitySampleAssets.Vehicles.Car.CarController carController;
	private MainMapController mapController;
	
	/// <summary>
	/// These point at the next location to use. Being static, they survive new instances within a
	/// session, and Awake reloads them from PlayerPrefs.
	/// </summary>
	private static int feverIndex = 0;
	private static int accidentIndex = 0;
	
	private float overviewEndTime;
	
	private float elapsedMissionTime;
	
	/// <summary>
	/// Not persisted. Its parity alternates fever and accident missions, starting with fever.
	/// </summary>
	private static int eventIndex = 0;
	
	void Awake()
	{
		mapController = FindObjectOfType<MainMapController>();
		
		// restore
		feverIndex = PlayerPrefs.GetInt("FeverIndex");
		accidentIndex = PlayerPrefs.GetInt("AccidentIndex");
	}
	
	/// <summary>
	/// Guards both transitions so each coroutine starts once. It also makes Update only hold the
	/// car still.
	/// </summary>
	private bool isTransitioning = false;

	void OnEnable()
	{
		carController = CarLoader.playerGameObject.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>();
		
		// A return from PickupScene: the check-in transition begins and the completion count rises
		// by 1.
		if ( PlayerPrefs.GetInt( returnKey ) == 1 )
		{
			TransitionToCheckinScene();
			
			string key = "HospitalMissionCompleted";
			PlayerPrefs.SetFloat(key, PlayerPrefs.GetFloat(key) + 1.0f );
			mapController.ClearMissionTimer(false);
		}
		else
		{
			// fresh start
			mapController.HideButtons();
			mapController.ClearMissionTimer(false);
	
			
			// Mismatched lengths are only logged. Indexing still follows the location arrays.
			if ( feverLocations.Length != feverEvents.Length || accidentEvents.Length != accidentLocations.Length )
			{
				Debug.LogError("ERROR: accident or fever locations and events are not the same number!");
			}
			
			if ( accidentObjectSets.Length != accidentLocations.Length )
			{
				Debug.LogError("ERROR: accident object sets != accident locations!");
			}
		
			nurseText = nurseOverlay.transform.FindChild("NurseText").guiText;
	
			GenerateRandomEvent();
	
			missionOverlay.SetActive(true);
			// The overlay slides to screen center. Cancel and continue later send it off-screen at
			// y = 12.
			missionOverlay.GetComponent<MoveTo>().targetPosition = new Vector3( 0.5f, 0.5f, 0 );
			continueButton = missionOverlay.transform.FindChild( "ContinueButton" ).GetComponent<Button2D>();
			cancelButton = missionOverlay.transform.FindChild( "CancelButton" ).GetComponent<Button2D>();
		 	
			isOverlayShowing = true;
			
			carController.TurnSirensOff();
		}
	}
	
	/// <summary>
	/// State order: briefing overlay, then the overview that waits for its continue button, then
	/// transition hold, then (by default) the timed drive.
	/// </summary>
	void Update()
	{
		if ( isOverlayShowing )
		{
			carController.HoldAtStop();
			
			MainMapController.SetCameraOverview(missionStartCameraLocation.position, CarLoader.playerGameObject.transform );
			MainMapController.HideTargetMarker();
			
			if ( continueButton.IsTapped() )
			{
				// Incremented only on accept, so the next mission switches between fever and
				// accident.
				eventIndex++;

				// Indices are written only on accept. Cancelling leaves the stored values
				// unchanged.
				PlayerPrefs.SetInt("FeverIndex", feverIndex);
				PlayerPrefs.SetInt("AccidentIndex", accidentIndex);
				
				MainMapController.TurnOffPortals();
				MainMapController.ShowTargetMarker();
				isOverlayShowing = false;
				isOverviewShowing = true;
				// The overview continue button appears only after 2 seconds.
				overviewEndTime = Time.time + 2;
				
				overviewContinueButton.gameObject.SetActive(false);
				
				missionOverlay.GetComponent<MoveTo>().targetPosition = new Vector3( 0.5f, 12, 0 );
				
				MainMapController.SetTargetMarker(alertMarker, transform.position + new Vector3(0, 2, 0), true, true);
				
				nurseOverlay.SetActive(true);
			}
			
			if ( cancelButton.IsTapped() )
			{
				isOverlayShowing = false;
				
				missionOverlay.GetComponent<MoveTo>().targetPosition = new Vector3( 0.5f, 12, 0 );
				// Cancel disables this whole object, ending its Update until it is enabled again.
				gameObject.SetActive(false);
				
				MainMapController.SetCameraFollowVehicle();
				mapController.ShowButtons();
				
				mapController.ClearMissionTimer(false);
			}
		}
		else if ( isOverviewShowing )
		{
			// Holding Space re-rolls the intro, name and conclusion every frame.
			if ( Input.GetKey(KeyCode.Space) )
			{
				GenerateNurseText();
			}

			carController.HoldAtStop();
			
			if ( Time.time > overviewEndTime )
			{
				overviewContinueButton.gameObject.SetActive(true);
			}
			
			MainMapController.SetCameraOverview( (missionStartCameraLocation.position + transform.position)* 0.5f, transform );
			
			if ( overviewContinueButton.IsTapped() )
			{
				overviewContinueButton.gameObject.SetActive(false);
				nurseOverlay.SetActive(false);
				isOverviewShowing = false;
				mapController.ShowButtons();
				
				carController.TurnSirensOn();
				
				MainMapController.SetCameraFollowVehicle();
				
				timeBar.gameObject.SetActive(true);
				timerText.gameObject.SetActive(true);
				elapsedMissionTime = 0;
			}
		}
		else if ( isTransitioning )
		{
			carController.HoldAtStop();
		}
		else
		{
			// Timed drive. If the time reaches zero, the pickup transition runs just as if the
			// player had arrived.
			timeBar.gameObject.SetActive(true);
			timerText.gameObject.SetActive(true);
			
			elapsedMissionTime += Time.deltaTime;

			float remainingTime = Mathf.Max( missionTimeLimit - elapsedMissionTime, 0 );
			UpdateTimer( remainingTime );
			
			if ( remainingTime == 0 )
			{
				TransitionToPickupScene();
			}
		}
	}
	
	/// <summary>
	/// Example: 75.6 remaining gives minutes 1 and seconds 75 - 60 = 15, shown as "1:15". With a 60
	/// limit, 45 remaining draws the bar at 0.75.
	/// </summary>
	void UpdateTimer(float remainingTime)
	{
		int minutes = (int)(remainingTime / 60);
		float seconds = (int)remainingTime - minutes * 60;
		timerText.text = minutes.ToString("0") + ":" + seconds.ToString("00");
		timeBar.percentageToDraw = remainingTime / missionTimeLimit;
	}
	
	/// <summary>
	/// Switches off every accident prop set (skipping null entries) before the chosen event
	/// re-enables one, so only the current scene's props are visible.
	/// </summary>
	void GenerateRandomEvent()
	{
		foreach ( GameObject child in accidentObjectSets )
		{
			if ( child )
			child.SetActive(false);
		}
		
		// setup the patient and random events
		isFever = eventIndex % 2 == 0;
		
		if ( useOnlyFeverEvents )
		{
			isFever = true;
		}

		// The integer Random.Range excludes its upper bound, so this is 0 or 1, a 50/50 choice.
		isBoy = Random.Range( 0, 2 ) == 0;

		if ( isBoy )
		{
			patientInstance = Instantiate( boyPrefab ) as GameObject;
		}
		else
		{
			patientInstance = Instantiate( girlPrefab ) as GameObject;
		}

		if ( isFever )
		{
			GenerateFeverEvent();
		}
		else
		{
			GenerateAccidentEvent();
		}

		GenerateNurseText();
	}
	
	/// <summary>
	/// Builds, for example, "Oh No! Emma is very sick! Hurry &amp; pick her up!". Each part is
	/// picked at random on every call, then wrapped with width 25.
	/// </summary>
	void GenerateNurseText()
	{
		nurseText.text = nurseIntro[ Random.Range( 0, nurseIntro.Length ) ] + " ";

		string name;
		if ( isBoy )
		{
			name = boyNames[ Random.Range( 0, boyNames.Length ) ];
		}
		else
		{
			name = girlNames[ Random.Range( 0, girlNames.Length ) ];
		}
		
		nurseText.text += name + " ";
		nurseText.text += currentEventText + " ";

		string nurseConclusion = nurseConclusions[ Random.Range( 0, nurseConclusions.Length ) ];
		if ( isBoy )
		{
			nurseConclusion = nurseConclusion.Replace("^^^", "him");
		}
		else
		{
			nurseConclusion = nurseConclusion.Replace("^^^", "her");
		}

		nurseText.text += nurseConclusion;
		
		nurseText.text = AltaNix.Utilities.WrapText(nurseText.text, 25);
	}
	
	/// <summary>
	/// Moves both this trigger and the patient to the current spot, then advances the index,
	/// wrapping to 0 after the last location.
	/// </summary>
	void GenerateFeverEvent()
	{
		transform.position = feverLocations[ feverIndex ].position;
		
		patientInstance.transform.position = feverLocations[ feverIndex ].position;
		patientInstance.transform.eulerAngles = feverLocations[ feverIndex ].eulerAngles;

		currentEventText = feverEvents[ feverIndex ];

		feverIndex++;
		if(feverIndex>=feverLocations.Length){
			feverIndex=0;
		}
		
	}
	
	void GenerateAccidentEvent()
	{
		transform.position = accidentLocations[ accidentIndex ].position;
		
		patientInstance.transform.position = accidentLocations[ accidentIndex ].position;
		patientInstance.transform.eulerAngles = accidentLocations[ accidentIndex ].eulerAngles;

		currentEventText = accidentEvents[ accidentIndex ];

		// Null entries are allowed for accidents that have no prop set.
		if ( accidentObjectSets[ accidentIndex ] )
		{
			accidentObjectSets[ accidentIndex ].SetActive(true);
                        accidentObjectSets[ accidentIndex ].transform.position = accidentLocations[ accidentIndex ].position;
	                accidentObjectSets[ accidentIndex ].transform.eulerAngles = accidentLocations[ accidentIndex ].eulerAngles;
		}
		
		accidentIndex++;
		if(accidentIndex>=accidentLocations.Length){
			accidentIndex=0;
		}
		
	}
	
	/// <summary>
	/// The tag is checked on the rigidbody's object, so child colliders of the player still count.
	/// Colliders without a rigidbody are ignored.
	/// </summary>
	private void OnTriggerEnter( Collider otherCollider )
	{
		if ( isTransitioning )
			return;
		
		if ( otherCollider.attachedRigidbody == false )
			return;

		if ( otherCollider.attachedRigidbody.gameObject.tag == "Player" )
		{
			TransitionToPickupScene();
		}
	}
	
	void TransitionToPickupScene()
	{
		if ( isTransitioning == false )
		{
			isTransitioning = true;
			
			StartCoroutine(PickupSceneTransitionThread());
		}
	}
	
	/// <summary>
	/// The camera looks at this spot from 5 units above the midpoint between the car and the spot.
	/// After 3 seconds, the patient data and the return portal are stored, and the scene changes.
	/// </summary>
	IEnumerator PickupSceneTransitionThread()
	{
		mapController.HideButtons();
		
		Vector3 targetPosition = carController.transform.position + (transform.position - carController.transform.position) /2.0f;
		targetPosition.y += 5;
		MainMapController.SetCameraOverview(targetPosition, transform);
		
		yield return new WaitForSeconds(3.0f);
		
		// The third procedure flag is a separate 50/50 random choice.
		LevelLoaderScript.SetProcedureData(isBoy, isFever, Random.Range(0,2) == 0);
		MainMapController.SetStartFromLastLocation();
		
		MainMapController.SetTargetPortalForNextLoad( System.Array.Find<MapPortal>(MainMapController.portals, w => w.name == "HospitalPortal"), missionTimeLimit, true );
		
		// Written last so that the map scene's next enable takes the return path.
		PlayerPrefs.SetInt( returnKey, 1 );
		SceneTransitionManager.StartFadeToNextScreen( "PickupScene" , false);
	}
	
	void TransitionToCheckinScene()
	{
		if ( isTransitioning == false )
		{
			isTransitioning = true;
			
			StartCoroutine(CheckinSceneTransitionThread());
		}
	}
	

	/// <summary>
	/// Same pattern as the pickup transition, with the camera higher (15 units) and aimed at the
	/// car.
	/// </summary>
	IEnumerator CheckinSceneTransitionThread()
	{
		mapController.HideButtons();
		
		Vector3 targetPosition = carController.transform.position + (transform.position - carController.transform.position) /2.0f;
		targetPosition.y += 15;
		MainMapController.SetCameraOverview(targetPosition, carController.transform);
		
		yield return new WaitForSeconds(3.0f);
		
		PlayerPrefs.SetInt( returnKey, 0 );
		SceneTransitionManager.StartFadeToNextScreen( "CheckinScene" , false);
	}
}
