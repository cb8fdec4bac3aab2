/*
 * Picks the next map level and drives FollowWaypoints toward or back from it, using static fields
 * that outlive scene loads: indexArray is built once and arrayIndex steps through it on each
 * forward visit. Update and anyUIButtonClick load scenes on Escape or by button name.
 */
using UnityEngine;


using AltaNix;

/// <summary>
/// Map manager.
/// </summary>
public class MapManager : MonoBehaviour
{
	public static MapManager instance{ get; private set;}

	public static bool isForward = true;

	public GameObject musicOn;
	public GameObject musicOff;

	private const int levelCount = 8;





	static int[] indexArray = null;

	static int arrayIndex = 0;

	static int targetLevel = 0;
	

	void Start()
	{
		instance = this;
		FollowWaypoints fwScript = FindObjectOfType<FollowWaypoints>();
		if(isForward)
		{
			fwScript.Reset( );

			if(indexArray == null)
			{
				indexArray = new int[levelCount];
				for(int i = 0;i < indexArray.Length; i++)
				{
					indexArray[i] = i;
				}

				Utilities.RandomizeArray(indexArray);
				// Retries the randomization up to 100 more times while slot 0 still holds 0.
				for(int i = 0; indexArray[0] == 0 && i<100; i++)
				{
					Utilities.RandomizeArray(indexArray);
				}

			}

			// Wraps modulo levelCount and adds 1; e.g. when arrayIndex is 9 it reads slot 1.
			targetLevel = indexArray[arrayIndex%levelCount] + 1;

			Debug.Log("Target Level: " + targetLevel);
			arrayIndex ++;
			
			
			fwScript.MoveForward( targetLevel);

			GameObject go = GameObject.Find(targetLevel.ToString());

			if (UICamera.mainCamera && go)
			{
				Vector3 pos = UICamera.mainCamera.WorldToScreenPoint(go.transform.position);
				// Screen pixels divided by screen size, so the centre of a 1920-wide screen gives
				// x 0.5.
				float x = pos.x/ Screen.width;
				float y = pos.y / Screen.height;

				GameObject alert = GameObject.Find("AlertButton");
				alert.transform.position = new Vector3(x,y,0);
			}
		}
		else
		{
			// Returns along the path to the targetLevel kept from the last forward visit, and
			// hides the alert.
			fwScript.MoveBackwards( targetLevel);

			GameObject yellowAlert = GameObject.Find("AlertButton");
			yellowAlert.SetActive(false);

		}


	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("TitleScene");
		}
	}

	public void anyUIButtonClick(string name, GameObject gob_)
	{
		switch(name)
		{
		case "PLAY":
			Application.LoadLevel("ProcedureScene");
			break;
		case "MUSIC_ON":
			musicOff.SetActive(true);
			musicOn.SetActive(false);
			break;
		case "MUSIC_OFF":
			musicOff.SetActive(false);
			musicOn.SetActive(true);
			break;
		case "BACK":
			Application.LoadLevel("TitleScene");
			break;
		case "NEXT":
			if(isForward)
			{
				LevelLoaderScript.SetLevelData(FollowWaypoints.endTargetIndex);
				Application.LoadLevel("PickupScene");
			}
			else
			{
				Application.LoadLevel("CheckinScene");
			}
			
			break;
		}
	}
}
