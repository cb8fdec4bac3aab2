/*
 * Reads the band animator's current state every frame so other scripts can test it against the
 * BP_Check hash. ToggleAnim counts each finished check and resets the BP equipment once the count
 * reaches five.
 */
using UnityEngine;

public class BpBandScript : MonoBehaviour {
	public static BpBandScript instance = null;

	public int bpAnimState;

	private int totalTimesAnimated;
	
	public AnimatorStateInfo stateInfo;

	public Animator animator;
	// Use this for initialization
	void Start () {

		animator = GetComponent<Animator> ();

		instance = this;
		// This is the full-path hash, so it compares directly with stateInfo.nameHash.
		bpAnimState = Animator.StringToHash ("Base Layer.BP_Check");
	}
	
	// Update is called once per frame
	void Update () {

		stateInfo = animator.GetCurrentAnimatorStateInfo(0);
	
	}

	public void ToggleAnim()
	{
		animator.SetBool("canAnimate",false);
		totalTimesAnimated ++;
		Debug.Log (totalTimesAnimated);
		if (totalTimesAnimated >= 5) {
			BpScript.instance.ResetPosition();
		}
	}
}
