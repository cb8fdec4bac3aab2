/*
 * Chooses the injured limb at scene start. For Leg or Arm it hides the other limb's targets, picks
 * index 0 or 1, records it as left or right in GameProperties.isLeftBody and activates only that
 * target. It then has XrayItemManagement load the matching tools.
 */
using UnityEngine;

public class XRayObjectsLoaderScript : MonoBehaviour
{
	//40x60 x28y6 41x60 x28y6
	public GameObject[] targetsArm;
	public GameObject[] targetsLeg;

	public GameObject[] animatedQuad;

	private int randomNumber;
	// Use this for initialization
	void Start ()
	{
		if(GameProperties.nextProcedure == "Leg")
		{
			foreach(GameObject target in targetsArm)
			{
				target.SetActive(false);
			}

			// Random.Range with ints excludes the upper bound, so this is 0 or 1; index 0 of each
			// array must be the left target.
			randomNumber = Random.Range(0,2);
			if(randomNumber==0)
			{
				GameProperties.isLeftBody = "left";
			}
			else
			{
				GameProperties.isLeftBody = "right";
			}
			for(int i=0; i < targetsLeg.Length;i++)
			{
				if(i==randomNumber)
				{
					targetsLeg[i].SetActive(true);
				}
				else
				{
					targetsLeg[i].SetActive(false);
				}
			}
		}
		else if(GameProperties.nextProcedure == "Arm")
		{
			foreach(GameObject target in targetsLeg)
			{
				target.SetActive(false);
			}

			randomNumber = Random.Range(0,2);
			if(randomNumber==0)
			{
				GameProperties.isLeftBody = "left";
			}
			else
			{
				GameProperties.isLeftBody = "right";
			}

			for(int i=0; i < targetsArm.Length;i++)
			{
				if(i==randomNumber)
				{
					targetsArm[i].SetActive(true);
				}
				else
				{
					targetsArm[i].SetActive(false);
				}
			}

		}

		// Runs for any nextProcedure, and needs XrayItemManagement's Start to have set instance
		// first.
		XrayItemManagement.instance.LoadItems();


	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
