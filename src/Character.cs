/*
 * Sets up the patient's look. On the first load it picks random body, dress and hair textures and
 * stores them in GameProperties. Later loads reapply the stored textures and hide the dirt
 * patches. Update also runs a blink cycle on the eye material.
 */
using UnityEngine;

public class Character : MonoBehaviour {

	//Textures
	public Texture2D[] body;
	public Texture2D[] dress;
	public Texture2D[] hair;
	public Texture2D[] eye;

	//Body parts
	public GameObject dress_;
	public GameObject hair_;
	public GameObject body_;
	public GameObject eye_;

	public GameObject dirtPatches;


	private float sec;
	private float milli;
	private float blink;

	public GameObject sceneObject;

	public static Character instance;

	void Awake () {
		instance = this;
	}

	void Start () {
		//Load the character
		LoadCharacter ();
		LevelLoaderScript.instance.character = gameObject;
	}

	public void LoadCharacter()
	{

		// Once isCharacterLoaded is set, later calls reuse the GameProperties textures instead of
		// rolling new ones.
		if (!LevelLoaderScript.isCharacterLoaded) {
			//Create Sample Character
			int randBody = Random.Range (0, body.Length);
			body_.renderer.material.mainTexture = body [randBody];
			GameProperties.body = body_.renderer.material.mainTexture;//set the body texture to game properties
			
			int randDress = Random.Range (0, dress.Length);
			dress_.renderer.material.mainTexture = dress [randDress];
			GameProperties.dress = dress_.renderer.material.mainTexture;
			
			int randHair = Random.Range (0, hair.Length);
			hair_.renderer.material.mainTexture = hair [randHair];
			GameProperties.hair = hair_.renderer.material.mainTexture;
			
			LevelLoaderScript.isCharacterLoaded = true;

		} else {

			body_.renderer.material.mainTexture = GameProperties.body;
			dress_.renderer.material.mainTexture = GameProperties.dress;
			hair_.renderer.material.mainTexture = GameProperties.hair;

			HideDirtPathces();
	
		}
	}

	public void HideDirtPathces()
	{
		dirtPatches.SetActive(false);
	}

	
	void Update () {
				// sec counts 0.1 s ticks, so one cycle is 28 ticks (about 2.8 s). Ticks 22 and 23
				// show eye[1] then eye[2], and tick 24 leaves eye[2] in place. Ticks 25 and 26
				// show eye[1] then eye[0], and tick 28 wraps back to 0. eye needs at least three
				// entries.
				milli += Time.deltaTime;
				if (milli >= 0.1f) {
					
					milli = 0;
					sec++;
					if (sec >= 22 && sec < 23) {
						eye_.renderer.material.mainTexture = eye [1];
					}
					
					else if (sec >= 23 && sec < 24) {
						eye_.renderer.material.mainTexture = eye [2];
					}
					
					else if (sec >= 25 && sec < 26) {
						eye_.renderer.material.mainTexture = eye [1];
					}
					
					else if (sec >= 26 && sec < 27) {
						eye_.renderer.material.mainTexture = eye [0];
					}
					
					else if (sec >= 28) {
						sec = 0;
					}
				}

	}


}
