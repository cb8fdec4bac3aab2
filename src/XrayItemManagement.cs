/*
 * Finds the treatment targets for the chosen limb and reveals them stage by stage. LoadItems picks
 * the arm when nextProcedure is Arm and the leg otherwise, and the left side when isLeftBody is
 * left and the right side otherwise. It then takes that limb's named children and hides the plier,
 * clamp and POP targets. UpdateObject shows stage 1 plier, 2 clamps or 3 POP, and UpdateMetalClamp
 * counts the clamps placed.
 */
using UnityEngine;

//##----Script for placing and calculating correct bone ending process in Xray Scene----##
public class XrayItemManagement : MonoBehaviour
{

	public GameObject picker;
	public GameObject cuttingPlier;
	public GameObject metalClamp;
	public GameObject pop;

	//Body pieces
	public GameObject rightLeg;
	public GameObject leftLeg;
	public GameObject rigtHand;
	public GameObject leftHand;

	//Animated Quad
	public GameObject animatedQuad;

	/// <summary>
	/// Never reset here, so it counts across the whole scene.
	/// </summary>
	public int metalClampCount = 0;

	public static XrayItemManagement instance;
	// Use this for initialization
	void Start ()
	{
		instance = this;
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void UpdateMetalClamp()
	{
		metalClampCount++;
		// The second clamp shows the particle and the POP target; because the test is at least
		// two, every later call repeats both.
		if(metalClampCount >= 2)
		{
			ParticleCreator.instance.CreateParticle();
			UpdateObject(3);
		}
	}

	//loading pieces from bodies - right left e.g left leg / right arm etc.
	public void LoadItems()
	{
		// These assignments replace whatever was set in the Inspector for picker, cuttingPlier,
		// metalClamp, pop and animatedQuad.
		if(GameProperties.nextProcedure == "Arm")
		{

			if(GameProperties.isLeftBody =="left")
			{
				// FindChild looks up a direct child by name; if the child is missing it returns
				// null and the .gameObject access throws.
				picker = leftHand.transform.FindChild("BonePieces").gameObject;
				cuttingPlier = leftHand.transform.FindChild("CuttingPlierTarget").gameObject;
				cuttingPlier.SetActive(false);
				metalClamp = leftHand.transform.FindChild("MetalClampTargets").gameObject;
				metalClamp.SetActive(false);
				pop = leftHand.transform.FindChild("POPTarget").gameObject;
				pop.SetActive(false);
				animatedQuad = leftHand.transform.FindChild("AnimatedQuad").gameObject;
			}
			else
			{
				picker = rigtHand.transform.FindChild("BonePieces").gameObject;
				cuttingPlier = rigtHand.transform.FindChild("CuttingPlierTarget").gameObject;
				cuttingPlier.SetActive(false);
				metalClamp = rigtHand.transform.FindChild("MetalClampTargets").gameObject;
				metalClamp.SetActive(false);
				pop = rigtHand.transform.FindChild("POPTarget").gameObject;
				pop.SetActive(false);
				animatedQuad = rigtHand.transform.FindChild("AnimatedQuad").gameObject;
			}
		}
		else
		{
			if(GameProperties.isLeftBody =="left")
			{
				picker = leftLeg.transform.FindChild("BonePieces").gameObject;
				cuttingPlier = leftLeg.transform.FindChild("CuttingPlierTarget").gameObject;
				cuttingPlier.SetActive(false);
				metalClamp = leftLeg.transform.FindChild("MetalClampTargets").gameObject;
				metalClamp.SetActive(false);
				pop = leftLeg.transform.FindChild("POPTarget").gameObject;
				pop.SetActive(false);
				animatedQuad = leftLeg.transform.FindChild("AnimatedQuad").gameObject;
			}
			else
			{
				picker = rightLeg.transform.FindChild("BonePieces").gameObject;
				cuttingPlier = rightLeg.transform.FindChild("CuttingPlierTarget").gameObject;
				cuttingPlier.SetActive(false);
				metalClamp = rightLeg.transform.FindChild("MetalClampTargets").gameObject;
				metalClamp.SetActive(false);
				pop = rightLeg.transform.FindChild("POPTarget").gameObject;
				pop.SetActive(false);
				animatedQuad = rightLeg.transform.FindChild("AnimatedQuad").gameObject;
			}
		}
	}

	public void UpdateObject(int number)
	{
		switch(number)
		{
			case 1: cuttingPlier.SetActive(true); break;
			case 2: metalClamp.SetActive(true); break;
			case 3: pop.SetActive(true); break;
			// Case 4 and any other number do nothing.
			case 4: break;
		}
	}
}
