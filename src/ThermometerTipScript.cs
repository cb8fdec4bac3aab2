/*
 * Sits on the thermometer's animated child: StartWaiting clears the child's canAnimate and asks
 * the parent ThermometerScript to begin the timed reading.
 */
using UnityEngine;

public class ThermometerTipScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void StartWaiting()
	{
		this.GetComponent<Animator>().SetBool("canAnimate", false);
		transform.parent.GetComponent<ThermometerScript>().StartTemperaturReading();
	}
}
