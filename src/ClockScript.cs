/*
 * Finishes one band aid when Process runs. It starts the tray's coroutine, moves the used band aid
 * onto the tray as its child, spawns a fresh BandAid from the prefab and counts the removal in
 * GameProperties. From the second removal on, it plays particles and activates the band aid ticks.
 * Finally it destroys the clock's parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClockScript : MonoBehaviour {

	public BandAid bandAid;

	public GameObject bandAidPrefab;

	public bool canDestroy;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if (canDestroy) {

						Destroy (transform.parent.gameObject);
				}
	}
	public void Process()
	{
		StartCoroutine (Hide ());
	}
	/// <summary>
	/// //Clock hides then band aid will be deactivated
	/// </summary>
	public IEnumerator Hide()
	{

			TrayScript.instance.StartCoroutine (TrayScript.instance.Process ());
			Vector3 trayPosition = TrayScript.instance.transform.position;
			
			bandAid.transform.position = new Vector3 (trayPosition.x, trayPosition.y, trayPosition.z - 0.01f);
			bandAid.transform.parent = TrayScript.instance.transform;

		    GameObject newBandAid = Instantiate(bandAidPrefab) as GameObject;

		    newBandAid.name = "BandAid";

			GameProperties.bandAidsRemoved ++;
			// Because the test is >=, every removal after the second triggers particles and ticks
			// again.
			if (GameProperties.bandAidsRemoved >= 2) {

					ParticleCreator.instance.CreateParticle ();

					ProcedureManager.instance.ActiveBandAidTicks ();
					
			}

			canDestroy = true;

			transform.parent.gameObject.SetActive (false);
			Destroy (transform.parent.gameObject);


			yield return null;
	}

}
