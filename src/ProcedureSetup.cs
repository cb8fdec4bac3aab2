/*
 * Prepares a procedure scene once. Awake fills in default character and procedure values in
 * GameProperties when no character name is set. The first Update then switches on the tray, heal
 * items, clipboard and Go button, loads the avatar, applies a dress texture by gender and hides
 * the dirt patches. It ends by destroying this object, so none of this runs again.
 */
using UnityEngine;

//##----Stub used for enabling equipment and body parts at the beginning of a scene - avatar model loaded at MainMenu----##
public class ProcedureSetup : MonoBehaviour {

	public GameObject trayEquipment;
	public GameObject clipBoardIcon;
	public GameObject goButton; 
	public GameObject healItems;
	public GameObject player;

	/// <summary>
	/// Index 0 is used for girls and index 1 for everyone else, so at least two textures are
	/// required.
	/// </summary>
	public Texture2D[] textur;
	
	public void Awake(){
		//if no character name provided -> load default - Boy
		if(GameProperties.characterName == string.Empty){
			Debug.LogError("ProcedureSetup: no character data found.   Setting arbitrary default.");
			GameProperties.characterName = "Boy";
			GameProperties.currentProcedure = "Fever";
			GameProperties.nextProcedure = "Arm";
		}
	}

	
	public void Update()
	{
		//Activate equipment
		trayEquipment.SetActive(true);
		
		if(healItems != null)
		{
			healItems.SetActive(true);
		}
		//Activate ClipBoard
		clipBoardIcon.SetActive(true);
		//Activate Go Button
		goButton.SetActive(true);
		
		//Load Avatar Materials
		Character.instance.LoadCharacter();
		
		//Different body part textures based on gender
		if(GameProperties.IsGirl)
		{
			Character.instance.dress_.renderer.material.mainTexture = textur[0];
			GameProperties.dress = textur[0];
			Character.instance.HideDirtPathces();
		}
		else 
		{
			Character.instance.dress_.renderer.material.mainTexture = textur[1];
			GameProperties.dress = textur[1];
			Character.instance.HideDirtPathces();
		}

		Destroy(gameObject);
	}
}
