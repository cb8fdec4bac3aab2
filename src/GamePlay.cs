/*
 * Runs the play screen from per-frame flags: each tool flag (te, st, sy, sp) plays a timed
 * sequence in Update, records the tool in latest, puts the tool back at its cached start and sets
 * notebool, which shows the note screen with that tool's panel for six seconds. anyUIButtonClick
 * switches screens or scenes by button name.
 */
using UnityEngine;


/*  This handles the main instances of the play screen.

    This is also a single class instance.

*/



public class GamePlay : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so getInstance returns null until this component has started.
	/// </summary>
	private static GamePlay GamePlayInstance;

	public GameObject t1, t2, t3;

	public GameObject LevelScreen, PlayScreen, NoteScreen;

	public GameObject thermo, stethact;

	public GameObject chthe, chton, chste , chsyr;

	public UILabel temp;

	float t;

	float co;

	int stc;

	public bool te, st, sy, sp;

	public bool tep, stp, syp,spp;

	public UISprite tempSprite, steth1, steth2;

	GameObject latest;

	bool notebool;

	string gname;



	public GameObject ThermoMeter, Stethescope, Syringe,Spoon;

	/// <summary>
	/// Stored as Vector2, so restoring a tool from these puts it at z 0 whatever its starting
	/// depth.
	/// </summary>
	Vector2 ThePos,StePos,SyrPos,SpoPos;



	int i = 1, s = 1;



	float timer, timsy, timsp;



	float tem;



	float rotationVal;

	public bool turn;

	// Use this for initialization

	void Start () {

		GamePlayInstance = this;

		ThePos = ThermoMeter.transform.position;

		StePos = Stethescope.transform.position;

		SyrPos = Syringe.transform.position;

		SpoPos = Spoon.transform.position;

	}



	public static GamePlay getInstance()

	{

		return GamePlayInstance;

	}



	// Update is called once per frame

	void Update () {

		if(Input.GetMouseButtonDown(0))

		{

			RaycastHit hit;

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); 

			if(Physics.Raycast(ray,out hit))

			{

				if(hit.rigidbody != null )

				{

					Debug.Log(hit.rigidbody.name);

					Debug.Log(hit.transform.position);

				}

			}

		}



		// While turn is set the thermometer turns by Lerp(0, -90, deltaTime), that is -90 ×
		// deltaTime degrees a frame; at 60 fps that is about -1.5, so tem passes -90 after roughly
		// a second and is reset.
		if(turn)

		{

			if(tem<-90)

			{

				turn = false;

				tem = 0f;

			}

			else

			{

				rotationVal = Mathf.Lerp(0f,-90F,Time.deltaTime);

				ThermoMeter.transform.Rotate(new Vector3(0f,0f,rotationVal));

				tem+=rotationVal;

			}

		}



		if(te)

		{

			latest = ThermoMeter;

			stethact.SetActive(false);

			thermo.SetActive(true);

			// Rises 20 per second, reaching 106 from 0 after about 5.3 s; i then becomes 0,
			// freezing it and the fill while co counts 3 more seconds.
			t+=Time.deltaTime * 20 * i;

			temp.text = ""+t.ToString("F1")+"F";

			tempSprite.fillAmount+=Time.deltaTime * 0.12f * i;

			if(t >= 106)

			{

				i=0;

				co += Time.deltaTime;

			}

			if(co >= 3)

			{

				te = false;

				notebool = true;

				i=1;

				t = 0;

				co = 0;

				tempSprite.fillAmount = 0;

				ThermoMeter.transform.position = ThePos;

				thermo.SetActive(false);

			}

		}

		else if(tep)

		{

			// Runs only while te is off; moves the thermometer toward its start at one unit per
			// second and clears tep once within 0.1 units.
			ThermoMeter.transform.position = Vector2.MoveTowards(ThermoMeter.transform.position,ThePos,Time.deltaTime);

			if(Vector2.Distance(ThermoMeter.transform.position,ThePos) <= 0.1f)

			{

				tep = false;

			}

		}



		if(st)

		{

			latest = Stethescope;

			stethact.SetActive(true);



			// Each stage moves a fill by 0.3 per second, about 3.3 s; since the checks are
			// separate ifs, a stage reached in a frame also runs in that frame.
			if(stc == 0)

			{

				steth1.fillAmount+=Time.deltaTime * 0.3f;

				if(steth1.fillAmount >= 1 && stc == 0)

				{

					stc = 1;

				}

			}

			if(stc == 1)

			{

				steth1.GetComponent<UISprite>().invert = true;

				steth2.fillAmount+=Time.deltaTime * 0.3f;

				steth1.fillAmount -= Time.deltaTime * 0.3f;

				if(steth1.fillAmount <= 0 && stc == 1)

				{

					stc = 2;

				}

			}

			if(stc == 2)

			{

				steth1.GetComponent<UISprite>().invert = false;

				steth2.GetComponent<UISprite>().invert = true;

				steth2.fillAmount-=Time.deltaTime * 0.3f;

				if(steth2.fillAmount <= 0 && stc == 2)

				{

					stc = 3;

				}

			}

			if(stc == 3)

			{

				steth2.GetComponent<UISprite>().invert = false;

				stc = 4;

			}

			if(stc >= 4)

			{

				// s and stc are reset here, and the s == 0 block below finishes the return in this
				// same frame.
				s=0;

				st = false;

				stc = 0;


			}


			if(s == 0)
			{
				notebool = true;
				s=1;
				stethact.SetActive(false);
				Stethescope.transform.position = StePos;
			}
		}

		if(sy)

		{

			latest = Syringe;

			timsy+=Time.deltaTime;

			if(timsy >= 3)

			{

				sy = false;

				notebool = true;

				timsy = 0;

				Syringe.transform.position = SyrPos;

			}

		}



		if(sp)

		{

			latest = Spoon;

			timsp+=Time.deltaTime;

			if(timsp >= 3)

			{

				sp = false;

				notebool = true;

				timsp = 0;

				Spoon.transform.position = SpoPos;

			}

		}
		
		// Activates the panel matching latest and counts 6 seconds, then hides the note screen and
		// clears latest.
		if(notebool)
		{
			NoteScreen.SetActive(true);
			if(latest == ThermoMeter)
			{
				chthe.SetActive(true);
			}
			else if(latest == Syringe)
			{
				chsyr.SetActive(true);
			}
			else if(latest == Stethescope)
			{
				chste.SetActive(true);
			}
			else if(latest == Spoon)
			{
				chton.SetActive(true);
			}
			timer+=Time.deltaTime;
			if(timer >= 6)
			{
				notebool = false;
				NoteScreen.SetActive(false);
				timer = 0;
				latest = null;
			}
		}
	}

	void ThermoMeterFun()

	{

		te = true;

	}

	void StethFun()

	{

		st = true;

	}



	public void anyUIButtonClick(string name, GameObject gob_)

	{

		switch(name)

		{

			case "LEVEL1":

				LevelScreen.SetActive(false);

				PlayScreen.SetActive(true);

				break;

			case "NOTEPAD":

			PlayScreen.SetActive(false);

			NoteScreen.SetActive(true);

				break;
			case "BACK_MAIN":
				SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
				break;
			case "BACK_LEVEL":

				LevelScreen.SetActive(true);

				PlayScreen.SetActive(false);

				break;


			case "EXIT":

				Application.Quit ();

				break;



		}

	}

}
