/*
 * Fills wave at 0.5 per second, one sweep every 2 s; after four sweeps, about 8 s, it resets and
 * deactivates its GameObject.
 */
using UnityEngine;

public class HeartBeat : MonoBehaviour {

	public UISprite wave;
	int count;



	// Update is called once per frame
	void Update () {

		wave.fillAmount+=Time.deltaTime*0.5f;

		if(wave.fillAmount >= 1)

		{

			count++;

			wave.fillAmount = 0;

		}

		if(count >= 4)

		{

			count = 0;

			wave.fillAmount = 0;

			this.gameObject.SetActive(false);

		}



	}

}
