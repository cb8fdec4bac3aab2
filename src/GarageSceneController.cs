/*
 * Builds a drive-through vehicle selector: every car prefab under the resource path is spawned,
 * fitted with AI driving, and lined up along the Z axis on five waypoint targets so that one car
 * sits in the center slot. The back and forward inputs call IncrementSelectedIndex and
 * DecrementSelectedIndex, which re-target the cars so that they drive one slot along. They also
 * set areVehiclesMoving, which Update clears once every car has stopped. While cars move, the UI
 * is hidden. Once they stop, Update shows stats, lock progress (from the LockedItemManager and
 * PlayerPrefs), color buttons, and either the go or the buy button. Go saves the selected name
 * through PrefabSelection and fades to the map scene.
 */
using UnityEngine;

public class GarageSceneController : MonoBehaviour
{
	/// <summary>
	/// Kept index-aligned with vehicleArray. UpdateStats reads authored values from the prefab
	/// because Awake overwrites speed and torque on the scene instances.
	/// </summary>
	private GameObject[] prefabArray;
	public string prefabResourcePath = "RaceCars/";
	
	private GameObject[] vehicleArray;
	/// <summary>
	/// Spacing between the five targets. Awake places them at Z offsets -20, -10, 0, +10 and +20
	/// from this object, so targets[2] is the center slot where the selected car stops.
	/// </summary>
	private float offsetZ = 10.0f;
	
	private GameObject[] targets;

	public IapInterface iapInterface;
	public TextMesh cost;
	
	public Button2D forwardButton;
	public Button2D backButton;
	public Button2D goButton;
	public Button2D buyButton;
	
	public Button2D[] colorButtons;
	public GameObject statsOverlay;
	public GameObject titleOverlay;
	public GameObject purchaseResultOverlay;
	
	public GameObject lockOverlay;
	
	public GameObject freeOverlay;
	
	public LockedItemManager lockedItemManagerPrefab;
	private LockedItemManager lockedItemManager;
	
	public Texture raceMissionTexture;
	public Texture hospitalMissionTexture;
	
	private int selectedVehicle = 0;
	/// <summary>
	/// Set by IncrementSelectedIndex and DecrementSelectedIndex, and cleared by Update once all
	/// cars have settled. While it is true, further selection changes return early and the buttons
	/// stay hidden.
	/// </summary>
	private bool areVehiclesMoving;
	
	public bool useDebugKeys;
	private float moveStartTime = 0;
	/// <summary>
	/// Only suppresses the lock overlay and lets color input run. isLocked, the cost text and the
	/// buy button are still driven by the real progress.
	/// </summary>
	private bool forceAllUnlocked;
	
	private bool isLocked;
	private LockedItem lockedItem;
	private float amountRemaining;
	
	void Awake()
	{
		// Created before any vehicle exists, so lockedItemFromSelectedVehicle works during the
		// first IncrementSelectedIndex call from SetupInitialVehicleSelection.
		lockedItemManager = Instantiate(lockedItemManagerPrefab) as LockedItemManager;
		
		lockOverlay.GetComponent<MoveTo>().MoveBackToStart();
		
		freeOverlay.GetComponent<MoveTo>().MoveBackToStart();
		
		targets = new GameObject[5];
		for ( int i = 0; i < targets.Length; i++ )
		{
			targets[i] = new GameObject();
			targets[i].name = "Target " + i;
			targets[i].transform.position = transform.position;
			// For i = 0 to 4 this gives -20 + i * 10: -20, -10, 0, 10 and 20.
			targets[i].transform.position += new Vector3( 0, 0, -2.0f * offsetZ + (i * offsetZ));
		}
		
		prefabArray = Resources.LoadAll<GameObject>( prefabResourcePath );
		vehicleArray = new GameObject[ prefabArray.Length ];
		
		for ( int i = 0; i < prefabArray.Length; i++ )
		{
			vehicleArray[i] = Instantiate( prefabArray[i] ) as GameObject;
			// The suffix is removed so that names compare equal to saved selection names and to
			// LockedItem target names.
			vehicleArray[i].name = vehicleArray[i].name.Replace( "(Clone)", string.Empty );
			
			// The AI is set to drive straight at one target and hard-stop there, with no wander,
			// no evasion and locked steering, so each car stays in its lane.
			UnitySampleAssets.Vehicles.Car.CarAIControl ai = vehicleArray[i].AddComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>();
			ai.stopWhenTargetReached = true;
			ai.accelWanderAmount = 0.0f;
			ai.lateralWanderDistance = 0.0f;
			ai.lateralWanderSpeed = 0.0f;
			ai.accelSensitivity = 0.1f;
			ai.reachTargetThreshold = 1.0f;
			ai.evadeOtherCars = false;
			ai.doHardStop = true;
			ai.lockSteering = true;
			
			UnitySampleAssets.Vehicles.Car.CarController car = vehicleArray[i].GetComponent<UnitySampleAssets.Vehicles.Car.CarController>();
			// Every instance gets the same speed and torque, so all carousel moves take a similar
			// time regardless of the car's real stats.
			car.SetMaxSpeed(100.0f);
			car.SetMaxTorque(100.0f);
			car.SetMinTorque(100.0f);
			
			vehicleArray[i].SetActive( false );
			// Cars start inactive until the carousel places them. The constraints leave motion
			// only along Y and Z and freeze all rotation.
			vehicleArray[i].rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		
		string selectedPrefab = PrefabSelection.GetSelectedPrefabName( prefabResourcePath, "AmbulanceV2" );
		
		int foundIndex = 0;
		// This is a substring match, so the last matching vehicle wins. If nothing matches, the
		// index stays 0.
		for ( int i = 0; i < vehicleArray.Length; i++ )
		{
			if ( vehicleArray[i].name.Contains( selectedPrefab ) )
			{
				foundIndex = i;
			}
		}
		
		SetupInitialVehicleSelection( foundIndex );
		
		// setup vehicle color if set in a previous play session
		int colorIndex = PlayerPrefs.GetInt( "VehicleColor" );
		// PlayerPrefs.GetInt returns 0 for a missing key. The stored value is 1-based, so 0 means
		// default color. It applies to selectedVehicle, which SetupInitialVehicleSelection has
		// already set to foundIndex.
		if ( colorIndex > 0 )
		{
			vehicleArray[selectedVehicle].GetComponent<ColorSwitcher>().SwitchColor( colorIndex - 1 );
		}
		
		MapPortal.SavePortalForLevel("GaragePortal", "MapScene");
	}
	
	void Start()
	{
		if ( FreeVsPaidManager.isFreeVersion )
		{
			AmazonAdsInterface.ShowBannerAds();
		}
	}
	
	/// <summary>
	/// Places index at targets[1], index-1 at the center and index-2 at targets[3], then runs one
	/// increment so index drives into the center. Example with 4 cars and index 0: car 3 is
	/// selected first, then the increment moves car 0 to the center and selectedVehicle becomes 0.
	/// </summary>
	private void SetupInitialVehicleSelection( int index )
	{
		int left = index;
		int center = left - 1;
		int right = left - 2;
		
		ClampToArray( ref left );
		ClampToArray( ref center );
		ClampToArray( ref right );
		
		vehicleArray[index].transform.position = targets[1].transform.position;
		vehicleArray[index].SetActive(true);
		
		vehicleArray[center].transform.position = targets[2].transform.position;
		vehicleArray[center].SetActive(true);
		
		vehicleArray[right].transform.position = targets[3].transform.position;
		vehicleArray[right].SetActive(true);
		
		selectedVehicle = center; // currently we decrement then increment to set the vehicle state
		IncrementSelectedIndex();
	}

	/// <summary>
	/// Linear scan returning the first item whose target name equals the selected vehicle's name,
	/// or null when no item matches.
	/// </summary>
	private LockedItem lockedItemFromSelectedVehicle
	{
		get
		{
			foreach ( LockedItem item in lockedItemManager.lockedItemArray )
			{
				if ( vehicleArray[selectedVehicle].name == item.target.name )
				{
					return item;
				}
			}
			return null;
		}
	}
	
	void Update()
	{
		if ( useDebugKeys && Input.GetKeyDown(KeyCode.U) )
		{
			forceAllUnlocked = true;
		}
		
		if ( Input.GetKeyDown(KeyCode.Escape ) )
		{
			Application.Quit();
		}
		
		// Back increments, which shifts the line toward +Z and brings the car from targets[1] to
		// the center. Forward does the opposite.
		if ( backButton.IsTapped() || Input.GetKeyDown( KeyCode.Z ) )
		{
			IncrementSelectedIndex();
		}
		
		if ( forwardButton.IsTapped() || Input.GetKeyDown( KeyCode.X ) )
		{
			DecrementSelectedIndex();
		}
		
		if ( goButton.IsTapped() )
		{
			PrefabSelection.Save( prefabResourcePath, vehicleArray[selectedVehicle].name );
			SceneTransitionManager.StartFadeToNextScreen( "MapScene", false );
		}
		
		// The purchase status text is refreshed every frame, even while the overlay is hidden.
		purchaseResultOverlay.transform.GetChild(0).GetComponent<TextMesh>().text = IapInterface.iapStatus;
		if ( buyButton.IsTapped() )
		{
			// The selection is saved before the purchase starts, so the chosen car persists
			// whatever the purchase result.
			PrefabSelection.Save( prefabResourcePath, vehicleArray[selectedVehicle].name );
			iapInterface.DoPurchase();
			purchaseResultOverlay.SetActive(true);
			purchaseResultOverlay.GetComponent<Fade>().ResetAndStart();
		}
		
		// The cost text is cleared every frame and only refilled in the idle free-version branch
		// below.
		cost.text = string.Empty;
		if ( areVehiclesMoving )
		{
			lockOverlay.GetComponent<MoveTo>().MoveBackToStart();
			freeOverlay.GetComponent<MoveTo>().MoveBackToStart();
			
			HideButtons();
			
			// The 0.5 second grace period lets cars start accelerating. Otherwise they would still
			// be at rest and the move would end at once. The 0.1 sqrMagnitude threshold is a speed
			// of about 0.32.
			if ( Time.time > moveStartTime + 0.5f )
			{
				bool isMovingCheck = false;
				
				foreach ( GameObject vehicle in vehicleArray )
				{
					if ( vehicle.rigidbody.velocity.sqrMagnitude > 0.1f )
					{
						isMovingCheck = true;
					}
				}
				
				if ( isMovingCheck == false )
				{
					areVehiclesMoving = false;
				}
			}
		}
		else
		{
			UpdateStats();
			
			if ( FreeVsPaidManager.isFreeVersion )
			{
				if ( mustBePurchased )
				{
					if ( isLocked == false && iapInterface.itemCost != string.Empty )
					{
						cost.text = "Access All Unlocked Vehicles!\nOnly " + iapInterface.itemCost;
					}
				}
				else
				{
					freeOverlay.GetComponent<MoveTo>().MoveIn();
				}
			}
			
			// ShowButtons runs before the lock check, so for a locked car the HideColorPanel call
			// below switches the color, go and buy buttons back off again in the same frame.
			ShowButtons();
			
			if ( isLocked && forceAllUnlocked == false )
			{
				lockOverlay.GetComponent<MoveTo>().MoveIn();
				
				// The logo texture is chosen only by whether the progress key contains "Hospital".
				if (lockedItem.prefsKey.Contains("Hospital"))
				{
					lockOverlay.transform.FindChild("LogoQuad").renderer.material.mainTexture = hospitalMissionTexture;
				}
				else
				{
					lockOverlay.transform.FindChild("LogoQuad").renderer.material.mainTexture = raceMissionTexture;
				}
				
				// The "0.##" format drops trailing zeros, so 2.5 shows "X 2.5" and 3 shows "X 3".
				lockOverlay.transform.FindChild("AmountText").GetComponent<TextMesh>().text = "X " + amountRemaining.ToString( "0.##" );
				lockOverlay.transform.FindChild("TitleText").GetComponent<TextMesh>().text = lockedItem.title;
				
				HideColorPanel();
			}
			else
			{
				UpdateColorButtonInput();
			}
		}
	}
	
	/// <summary>
	/// Each bar maps a stat to a 0..1 scale. For example, MaxSpeed 35 gives (35 - 30) / 10 = 0.5,
	/// and MaxTorque 35 gives 1.0.
	/// </summary>
	private void UpdateStats()
	{
		statsOverlay.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = "Acceleration";
		statsOverlay.transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text = "Top Speed";
		statsOverlay.transform.GetChild(2).GetChild(0).GetComponent<TextMesh>().text = "Handling";
		statsOverlay.transform.GetChild(3).GetChild(0).GetComponent<TextMesh>().text = "Suspension";
		
		UnitySampleAssets.Vehicles.Car.CarController prefabCar = prefabArray[selectedVehicle].GetComponent<UnitySampleAssets.Vehicles.Car.CarController>();
		UnitySampleAssets.Vehicles.Car.CarController vehicleCar = vehicleArray[selectedVehicle].GetComponent<UnitySampleAssets.Vehicles.Car.CarController>();
		
		statsOverlay.transform.GetChild(0).GetChild(1).GetComponent<EnergyBar>().percentageToDraw = prefabCar.MaxTorque			/ 35.0f;
		statsOverlay.transform.GetChild(1).GetChild(1).GetComponent<EnergyBar>().percentageToDraw = (prefabCar.MaxSpeed - 30.0f)  / 10.0f;
		statsOverlay.transform.GetChild(2).GetChild(1).GetComponent<EnergyBar>().percentageToDraw = (prefabCar.MaxSteerAngle - 40.0f)  / 10.0f;
		// Suspension is read from the first wheel of the scene instance, not the prefab.
		statsOverlay.transform.GetChild(3).GetChild(1).GetComponent<EnergyBar>().percentageToDraw = vehicleCar.wheels[0].GetComponent<WheelCollider>().suspensionDistance / 0.6f;
	}
	
	private bool mustBePurchased
	{
		get
		{
			// True only in the free version for a vehicle that has a LockedItem flagged for in-app
			// purchase.
			return FreeVsPaidManager.isFreeVersion && lockedItem && lockedItem.mustBeInAppPurchased;
		}
	}
	
	private void UpdateColorButtonInput()
	{
		for ( int i = 0; i < colorButtons.Length; i++ )
		{
			// Tapping the color already shown is ignored, so no redundant switch or save happens.
			if ( colorButtons[i].IsTapped() && i != vehicleArray[selectedVehicle].GetComponent<ColorSwitcher>().currentColorIndex )
			{
				vehicleArray[selectedVehicle].GetComponent<ColorSwitcher>().SwitchColor( i );
				
				// 0-based index but save with 1-based so 0 always means reset to default
				PlayerPrefs.SetInt("VehicleColor", i + 1);
			}
		}
	}
	
	/// <summary>
	/// Hides the go and buy buttons as well as the color buttons, so a locked or moving car cannot
	/// be started or bought.
	/// </summary>
	private void HideColorPanel()
	{
		foreach( Button2D button in colorButtons)
		{
			button.gameObject.SetActive( false );
		}
		
		goButton.gameObject.SetActive( false );
		buyButton.gameObject.SetActive( false );
	}
	
	private void HideButtons()
	{
		forwardButton.gameObject.SetActive( false );
		backButton.gameObject.SetActive( false );
		statsOverlay.SetActive(false);
		titleOverlay.SetActive( true );
		
		HideColorPanel();
	}
	
	private void ShowColorPanel()
	{
		foreach( Button2D button in colorButtons)
		{
			button.gameObject.SetActive( true );
		}
		
		// Exactly one of buy and go is shown: buy for cars that must be purchased, go otherwise.
		if ( FreeVsPaidManager.isFreeVersion && mustBePurchased )
		{
			buyButton.gameObject.SetActive( true );
			goButton.gameObject.SetActive( false );
		}
		else
		{
			buyButton.gameObject.SetActive( false );
			goButton.gameObject.SetActive( true );
		}
	}
	
	private void ShowButtons()
	{
		forwardButton.gameObject.SetActive( true );
		backButton.gameObject.SetActive( true );
		statsOverlay.SetActive(true);
		
		titleOverlay.SetActive( false );
		ShowColorPanel();
	}
	
	/// <summary>
	/// Wraps by a single add or subtract of the length, so the result is in range only for inputs
	/// between -Length and 2*Length-1. With 4 cars, -1 becomes 3 and 5 becomes 1.
	/// </summary>
	private void ClampToArray( ref int index )
	{
		if ( index < 0 )
		{
			index += vehicleArray.Length;
		}
		
		if ( index >= vehicleArray.Length )
		{
			index -= vehicleArray.Length;
		}
	}
	
	/// <summary>
	/// Cars drive forward: selected moves from the center to targets[3], selected-1 moves from
	/// targets[3] to targets[4], selected+1 moves from targets[1] to the center, and selected+2
	/// spawns at targets[0] heading for targets[1]. All cars are deactivated first, so only these
	/// four appear.
	/// </summary>
	void IncrementSelectedIndex()
	{
		// ignore changes if we are still moving
		if ( areVehiclesMoving )
		{
			return;
		}
		
		areVehiclesMoving = true;
		moveStartTime = Time.time;
		
		// make all cars inactive & back to normal driving direction
		foreach ( GameObject vehicle in vehicleArray )
		{
			vehicle.SetActive(false);
			vehicle.GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().driveInReverse = false;
		}
		
		int behindCar = selectedVehicle + 1;
		int behindBehindCar = selectedVehicle + 2;
		int selectedCarTransition = selectedVehicle - 1;
		ClampToArray(ref selectedCarTransition);
		ClampToArray(ref behindCar);
		ClampToArray(ref behindBehindCar);
		
		// set the target positions depending on the selected vehicle (which we're moving to the center of the screen)
		vehicleArray[selectedVehicle].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[3].transform );
		vehicleArray[selectedVehicle].SetActive(true);
		
		vehicleArray[selectedCarTransition].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[4].transform );
		vehicleArray[selectedCarTransition].SetActive(true);
		
		vehicleArray[behindCar].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[2].transform );
		vehicleArray[behindCar].SetActive(true);
		
		// The entering car is teleported and its rotation reset so that it drives in from the edge
		// facing the lane.
		vehicleArray[behindBehindCar].transform.position = targets[0].transform.position;
		vehicleArray[behindBehindCar].transform.eulerAngles = Vector3.zero;
		vehicleArray[behindBehindCar].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[1].transform );
		vehicleArray[behindBehindCar].SetActive(true);

		// update the current selected vehicle
		selectedVehicle++;
		// The car now heading for the center becomes the selection.
		ClampToArray(ref selectedVehicle);

		// play zoom sound
		AudioSource.PlayClipAtPoint(vehicleArray[ selectedVehicle ].GetComponent<UnitySampleAssets.Vehicles.Car.CarAudio>().highAccelClip, Vector3.zero );

		// Lock state is recomputed only here and in DecrementSelectedIndex, so Update always reads
		// values for the current selection.
		UpdateLockedStatus();
	}
	
	/// <summary>
	/// Example: amountNeeded 5 with 3 stored under prefsKey gives amountRemaining 2, so the car is
	/// locked. A car with no LockedItem is never locked.
	/// </summary>
	private void UpdateLockedStatus()
	{
		lockedItem = lockedItemFromSelectedVehicle;
		amountRemaining = 0;
		if ( lockedItem )
		{
			float currentAmount = PlayerPrefs.GetFloat( lockedItem.prefsKey );
			
			amountRemaining = lockedItem.amountNeeded - currentAmount;
			
			isLocked = amountRemaining > 0;
		}
		else
		{
			isLocked = false;
		}
	}
	
	/// <summary>
	/// Mirror of IncrementSelectedIndex with cars in reverse: selected goes to targets[1],
	/// selected-1 goes from targets[3] to the center, selected-2 spawns at targets[4] heading for
	/// targets[3], and selected+1 leaves for targets[0].
	/// </summary>
	void DecrementSelectedIndex()
	{
		// ignore changes if we are still moving
		if ( areVehiclesMoving )
		{
			return;
		}
		
		areVehiclesMoving = true;
		moveStartTime = Time.time;
		
		// make all cars inactive & reverse drive away from the center
		foreach ( GameObject vehicle in vehicleArray )
		{
			vehicle.SetActive(false);
			vehicle.GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().driveInReverse = true;
		}
		
		// selected+1 is the car at targets[1], and selected-2 is the car entering from the +Z end.
		int behindCar = selectedVehicle + 1;
		int selectedCarTransition = selectedVehicle - 1;
		int behindBehindCar = selectedVehicle - 2;
		ClampToArray(ref behindBehindCar);
		ClampToArray(ref selectedCarTransition);
		ClampToArray(ref behindCar);
		
		// set the target positions depending on the selected vehicle (which we're moving to the center of the screen)
		vehicleArray[selectedVehicle].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[1].transform );
		vehicleArray[selectedVehicle].SetActive(true);
		

		vehicleArray[selectedCarTransition].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[2].transform );
		vehicleArray[selectedCarTransition].SetActive(true);
		
		vehicleArray[behindBehindCar].transform.position = targets[4].transform.position;
		vehicleArray[behindBehindCar].transform.eulerAngles = Vector3.zero;
		vehicleArray[behindBehindCar].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[3].transform );
		vehicleArray[behindBehindCar].SetActive(true);
		
		vehicleArray[behindCar].GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>().SetTarget( targets[0].transform );
		vehicleArray[behindCar].SetActive(true);

		// update the current selected vehicle
		selectedVehicle--;
		ClampToArray(ref selectedVehicle);

		// play zoom sound
		AudioSource.PlayClipAtPoint(vehicleArray[ selectedVehicle ].GetComponent<UnitySampleAssets.Vehicles.Car.CarAudio>().highAccelClip, Vector3.zero );
		
		UpdateLockedStatus();
	}
}
