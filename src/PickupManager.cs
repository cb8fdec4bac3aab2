/*
 * Scene controller for the pickup game. It publishes itself as a static instance, sends the player
 * to MapScene on Escape, and turns UI button names into actions. Every handled button except BG
 * ends by loading the map scene through LevelLoaderScript.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour {

	//-----------------------------------------//
	//new variables for pickup game 01/05/2014 
	//-----------------------------------------//

	//tick
	public GameObject smallTick;
	public GameObject bigTick;
	public TickAnim tickAnim;
	public GameObject clipBoard;
	public GameObject crossButton;
	public GameObject nextButton;
	public GameObject bandScreen;
	public GameObject popScreen;
	public Texture2D[] popTextures;
	public Texture2D[] bandages;
	public GameObject toySc;
	public GameObject dreSc;
	public GameObject checkoutSc;
	public GameObject XraySc;
	public GameObject dress;
	public GameObject toy;
	public Texture2D[] dresses;
	public Texture2D[] toys;
	public Texture2D [] boyDresses;
	public GameObject TrayElements;
	public static PickupManager instance 
	{ get; private set; }

	void Start () {
		// instance is assigned in Start, so a script that reads it in its own Awake can see null.
		instance = this;
	}
    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape)){
            SceneTransitionManager.StartFadeToNextScreen("MapScene",false);
        }
    }
	//tick animation activation
	public void ActiveBandAidTicks () {
		smallTick.SetActive(true);
		bigTick.SetActive(true);
		tickAnim.SmallTick();
		ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_1";
	}
	public void LoadDriveHospitalLevel(){
        LevelLoaderScript.LoadMapScene(false);
    }
	//all ui activation for pickup
	public void anyUIButtonClick(string name, GameObject gob_)
    {
		 // Names not matched by any case are ignored.
		 switch (name)
         {
		            case "GO":
                              // Both GO branches load the map; the else branch first hides the
                              // cloth's dot and marks the cloth as dragged.
                              if(ClothScript.instance.isClothDragged){
								LoadDriveHospitalLevel();
							}
							else{
								ClothScript.instance.dot.SetActive(false);
								ClothScript.instance.isClothDragged = true;
								LoadDriveHospitalLevel();
							}
                              break;

            case "BG":
                              break;
			case "CROSS_BUTTON":
				                crossButton.SetActive(false);
								LoadDriveHospitalLevel();
								break;

			case "NEXT_LEVEL":
								LoadDriveHospitalLevel();
                              break;
        }
    }
}
