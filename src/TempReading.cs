/*
 * Counts a reading up to a random fever value, then blinks temp in half-second steps and hides
 * this object after four seconds.
 */
using UnityEngine;

public class TempReading : MonoBehaviour {
	public GameObject temp;
	public UILabel tempRead;
	public UISprite tempSprite;
	private float endTemp;
	private float t;
	private float co;
	private int index = 1;
	// Use this for initialization
	void Start () {
		endTemp = Random.Range(102.1f, 105.7f);
	}
	
	// Update is called once per frame
	void Update () {
		// At 15 per second from zero, reaching 104.0 takes about 6.9 seconds; index 0 freezes both
		// the reading and the fill.
		t += Time.deltaTime*15*index;
		tempRead.text = string.Empty + t.ToString ("F1") + "F";		
		tempSprite.fillAmount+= Time.deltaTime*.15f*index;
		if (t>=endTemp){
			t = endTemp;
			index = 0;
			co += Time.deltaTime;
			if (co>=.5f && co<=1){
				temp.SetActive (false);
			}
			if (co>1 && co<=1.5f){
				temp.SetActive (true);	
			}
			if (co>1.5f && co<=2f){
				temp.SetActive (false);
			}
			if (co>2f && co<=2.5f){
				temp.SetActive (true);
			}
			if (co>2.5f && co<=3f){
				temp.SetActive (false);		
			}
			if (co>3f && co<=3.5f){
				temp.SetActive (true);			
			}
			// Resetting t, co and index lets the count restart when the object is re-enabled.
			if (co>=4f){
				t = 0;
				co = 0;
				index = 1;
				tempSprite.fillAmount = 0;
				gameObject.SetActive(false);
			}
		}
	}
}
