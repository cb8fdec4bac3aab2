using UnityEngine;

/// <summary>
/// Drives the BP band and its needle. UpdateBPMachine turns the needle 20 degrees about its local Y
/// axis and sets canAnimate. Update clears the flag once BP_Check is playing, so each click plays
/// the check once.
/// </summary>
public class BpMachineScript : MonoBehaviour {

	public GameObject machine;
	public GameObject band;
	public GameObject needle;

	public Animator animator;

	private Quaternion rotation;
	private float targetRotation = 20.0f;
	// Use this for initialization
	void Start () {

		animator = band.GetComponent<Animator> ();

	}
	
	// Update is called once per frame
	void Update () {

		// Clearing the bool here stops the animator from re-entering BP_Check when the clip ends.
		if (animator.GetCurrentAnimatorStateInfo (0).IsName ("BP_Check")) {
				animator.SetBool("canAnimate",false);
		}

	}

	public void UpdateBPMachine()
	{
		UpdateNeedleRotation ();
		animator.SetBool("canAnimate",true);

	}

	public void UpdateNeedleRotation()
	{
		needle.transform.Rotate (0, targetRotation, 0);
	}
}
