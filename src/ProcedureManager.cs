/*
 * Scene controller for procedure levels. Other tool scripts reach its screens, tick objects and
 * texture sets through its static instance. Escape sends the player to MapScene, and UI button
 * names map to actions. Numbered buttons pick a bandage (B1 to B20), toy (T1 to T4), dress (D1 to
 * D4) or pop texture (P1 to P12); the other buttons open and close screens or change scenes. The
 * SkipXray player preference, stored by GO in a level whose name contains fever, makes the X-ray
 * level go straight to checkout.
 */
using UnityEngine;

public class ProcedureManager : MonoBehaviour {

    //-----------------------------------------//
    //new variables for toxin game 01/05/2014 
    //-----------------------------------------//

    //tick
    public GameObject smallTick;
    public GameObject bigTick;
    public TickAnim tickAnim;
	public GameObject clipBoard;
	public GameObject lightSc;
	public GameObject lightBT;
	public GameObject nextButton;
	public GameObject bandScreen;
	public GameObject popScreen;
	/// <summary>
	/// Indexed by the P buttons from element 0 (P1) to element 11 (P12), so P12 needs at least 12
	/// entries.
	/// </summary>
	public Texture2D[] popTextures;
	/// <summary>
	/// B1 to B20 read elements 0 to 19, so B20 needs at least 20 entries.
	/// </summary>
	public Texture2D[] bandages;
	public GameObject toySc;
	public GameObject dreSc;
	public GameObject checkoutSc;
	public GameObject XraySc;
	public GameObject dress;
	public GameObject toy;
	/// <summary>
	/// D buttons use dresses when GameProperties.IsGirl is true and boyDresses otherwise, both with
	/// indices 0 to 3.
	/// </summary>
	public Texture2D[] dresses;
	/// <summary>
	/// T1 to T4 read elements 0 to 3.
	/// </summary>
	public Texture2D[] toys;
	public Texture2D [] boyDresses;
	public GameObject TrayElements;
    
	public static ProcedureManager instance
	{ get; private set; }

	/// <summary>
	/// Set in Awake so tool scripts can use instance from their Start onward, since Awake of the
	/// objects active in a loaded scene runs before any Start.
	/// </summary>
	void Awake(){
		instance = this;
	}

	void Start () {
		// When isFreeVersion is set, RemoveAllAds is called each time this scene starts.
		if(FreeVsPaidManager.isFreeVersion){
			AmazonAdsInterface.RemoveAllAds();
		}

		// GetInt returns 0 when SkipXray was never stored, so only an earlier GO from a fever
		// level, which stores 1, triggers the skip. The level name is lowercased first, so a name
		// such as XrayScene matches xray.
		if (PlayerPrefs.GetInt ("SkipXray") == 1) {
			if(Application.loadedLevelName.ToLower().Contains("xray")){
				DoCheckout();
			}
		}
	}
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
        }
    }
	 //tick animation activation
	public void ActiveBandAidTicks () {
		smallTick.SetActive(true);
		bigTick.SetActive(true);
		tickAnim.SmallTick();
		instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_1";
	}
	
	public void anyUIButtonClick(string name, GameObject gob_)
    {
		 // Names not matched by any case are ignored.
		 switch (name)
         {
		            case "GO":
							// A level whose name contains fever in any letter case stores SkipXray
							// = 1 before the fade, so the X-ray level opened next jumps to
							// checkout in its Start.
							if(Application.loadedLevelName.ToLower().Contains("fever")){
							    PlayerPrefs.SetInt("SkipXray",1);
							}
							SceneTransitionManager.StartFadeToNextScreen("XrayScene", false);
                            break;

            // BG clicks fall into an empty case and change nothing.
            case "BG":
                              break;

			// Each B button applies the bandage at its number minus one through BandAid's static
			// bInstance, then closes the bandage screen; for example, B7 applies bandages[6].
			case "B1":
                              BandAid.bInstance.BandAidActive(bandages[0]);
						     	bandScreen.SetActive(false);
							 break;
		 	case "B2":
                            BandAid.bInstance.BandAidActive(bandages[1]);
						     	bandScreen.SetActive(false);
							 break;
			case "B3":
								BandAid.bInstance.BandAidActive(bandages[2]);
								bandScreen.SetActive(false);
							 break;
			case "B4":
                                BandAid.bInstance.BandAidActive(bandages[3]);
						     	bandScreen.SetActive(false);
							 break;
			case "B5":
                                BandAid.bInstance.BandAidActive(bandages[4]);
						     	bandScreen.SetActive(false);
							 break;
			case "B6":
                                BandAid.bInstance.BandAidActive(bandages[5]);
						     	bandScreen.SetActive(false);
							 break;
			case "B7":
                                BandAid.bInstance.BandAidActive(bandages[6]);
						     	bandScreen.SetActive(false);
							 break;
			case "B8":
                               BandAid.bInstance.BandAidActive(bandages[7]);
						     	bandScreen.SetActive(false);
							 break;
			case "B9":
                               BandAid.bInstance.BandAidActive(bandages[8]);
						     	bandScreen.SetActive(false);
							 break;
                        case "B10":
                               BandAid.bInstance.BandAidActive(bandages[9]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B11":
                               BandAid.bInstance.BandAidActive(bandages[10]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B12":
                               BandAid.bInstance.BandAidActive(bandages[11]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B13":
                               BandAid.bInstance.BandAidActive(bandages[12]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B14":
                               BandAid.bInstance.BandAidActive(bandages[13]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B15":
                               BandAid.bInstance.BandAidActive(bandages[14]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B16":
                               BandAid.bInstance.BandAidActive(bandages[15]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B17":
                               BandAid.bInstance.BandAidActive(bandages[16]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B18":
                               BandAid.bInstance.BandAidActive(bandages[17]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B19":
                               BandAid.bInstance.BandAidActive(bandages[18]);
						     	bandScreen.SetActive(false);
                               break;
                        case "B20":
                               BandAid.bInstance.BandAidActive(bandages[19]);
						     	bandScreen.SetActive(false);
                               break;
			case "CLOSE_BAND":
                               bandScreen.SetActive(false);
                               break;
			case "CLIP":
                              // The clipboard is activated before ClipScaleUp is called on it.
                              clipBoard.SetActive(true);
								clipBoard.GetComponent<ClipBoardScript>().ClipScaleUp();
                              break;
        
			case "CLOSE_CLIP":
							  Debug.Log("CLIP CLOSE");
                              // CLOSE_CLIP only calls ClipScaleDown; it does not deactivate the
                              // clipboard here.
                              clipBoard.GetComponent<ClipBoardScript>().ClipScaleDown();
                              break;
        
			// LIGHT opens the light screen and hides its own button.
			case "LIGHT":
                              lightSc.SetActive(true);
							  lightBT.SetActive(false);
                              break;
			case "TOXRAY_BT":
					// TOXRAY_BT hands loading to LevelLoaderScript's LoadProcedureLevel.
					LevelLoaderScript.instance.LoadProcedureLevel();
					 break;
			// T buttons pass the matching toy texture to the CheckOutScript on checkoutSc and
			// close the toy screen; T3 passes toys[2].
			case "T1":
                              checkoutSc.GetComponent<CheckOutScript>().Tset(toys[0]);
							  toySc.SetActive(false);
      						break;
      	    case "T2":
                              checkoutSc.GetComponent<CheckOutScript>().Tset(toys[1]);
							  toySc.SetActive(false);
							  break;
			case "T3":
                              checkoutSc.GetComponent<CheckOutScript>().Tset(toys[2]);
							  toySc.SetActive(false);
							  break;
			case "T4":
                              checkoutSc.GetComponent<CheckOutScript>().Tset(toys[3]);
							  toySc.SetActive(false);
							  break;
		 	// D buttons choose the dress set by GameProperties.IsGirl, send the chosen texture to
		 	// Dset, then close the dress scene obtained from CheckOutScript.instance.
		 	case "D1":
					 if(GameProperties.IsGirl){
							checkoutSc.GetComponent<CheckOutScript>().Dset(dresses[0]);
					 }else{
							checkoutSc.GetComponent<CheckOutScript>().Dset(boyDresses[0]);
					 }
					 	CheckOutScript.instance.GetDressScene().SetActive(false);
					 
       						  break;
      	    case "D2":
					 if(GameProperties.IsGirl){
                              checkoutSc.GetComponent<CheckOutScript>().Dset(dresses[1]);
					 }
					 else{
						checkoutSc.GetComponent<CheckOutScript>().Dset(boyDresses[1]);
					 }
					 	CheckOutScript.instance.GetDressScene().SetActive(false);
						  break;
			case "D3":
				if(GameProperties.IsGirl){
                              checkoutSc.GetComponent<CheckOutScript>().Dset(dresses[2]);
				}
				else{
					checkoutSc.GetComponent<CheckOutScript>().Dset(boyDresses[2]);
				}
					 	CheckOutScript.instance.GetDressScene().SetActive(false);
							  break;
			case "D4":
					 if(GameProperties.IsGirl){
                            checkoutSc.GetComponent<CheckOutScript>().Dset(dresses[3]);
					 }
					 else{
						checkoutSc.GetComponent<CheckOutScript>().Dset(boyDresses[3]);	
					 }
					 	CheckOutScript.instance.GetDressScene().SetActive(false);
							  break;
			// TOCHECK_BT shares DoCheckout with the SkipXray path in Start.
			case "TOCHECK_BT":
                              DoCheckout();
							  break;
			case "CLOSE_TOY":
							  toySc.SetActive(false);
      							  break;
			// The dress screen opens and closes through CheckOutScript.instance.GetDressScene,
			// while the toy screen is the toySc field.
			case "CLOSE_DRESS":
							  CheckOutScript.instance.GetDressScene().SetActive(false);
      							  break;
			case "OPEN_DRESS":
							  CheckOutScript.instance.GetDressScene().SetActive(true);
							  break;
			case "OPEN_TOY":
                              toySc.SetActive(true);
      							  break;
			// NEXT_LEVEL fades back to MapScene, the same target as Escape.
			case "NEXT_LEVEL":
								SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
                              break;
			// Each P button sets the pop texture at its number minus one (P5 uses popTextures[4]),
			// closes the pop screen and starts PlayParticle, so the finish particle follows one
			// second later. The coroutine runs on the PopScript object, not on this manager.
			case "P1":
					PopScript.instance.ChangePOPTexture(popTextures[0]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
							  break;
			case "P2":
                   PopScript.instance.ChangePOPTexture(popTextures[1]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
							  break;
			case "P3":
                   PopScript.instance.ChangePOPTexture(popTextures[2]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
							  break;
			case "P4":
                   PopScript.instance.ChangePOPTexture(popTextures[3]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
							  break;
			case "P5":
                   PopScript.instance.ChangePOPTexture(popTextures[4]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
			case "P6":
                   PopScript.instance.ChangePOPTexture(popTextures[5]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
							case "P7":
                   PopScript.instance.ChangePOPTexture(popTextures[6]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
							case "P8":
                   PopScript.instance.ChangePOPTexture(popTextures[7]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
							case "P9":
                   PopScript.instance.ChangePOPTexture(popTextures[8]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
							case "P10":
                   PopScript.instance.ChangePOPTexture(popTextures[9]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
							case "P11":
                   PopScript.instance.ChangePOPTexture(popTextures[10]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;
							case "P12":
                   PopScript.instance.ChangePOPTexture(popTextures[11]);
						popScreen.SetActive(false);
				PopScript.instance.StartCoroutine(PopScript.instance.PlayParticle());
								break;		
			// CLOSE_POP closes the screen without changing the texture or playing the particle.
			case "CLOSE_POP":
                   popScreen.SetActive(false);
								break;
        }
    }
	/// <summary>
	/// Swaps the X-ray screen for the checkout screen and hides the tray elements; used by
	/// TOCHECK_BT and by the SkipXray path in Start.
	/// </summary>
	private void DoCheckout(){
		XraySc.SetActive(false);
		checkoutSc.SetActive(true);
		TrayElements.SetActive(false);
	}
}
