/*
 * Prepares the checkout screen for the chosen character. Start shows the girl or boy figure and
 * its dress scene, copies the hair texture from GameProperties and applies the current dress
 * texture. Dset and Tset store a texture and start a coroutine that puts it on the active
 * character's dress or toy widget; the toy waits 0.2 s first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckOutScript : MonoBehaviour {
		public GameObject toygirl;
		public GameObject toyBoy;
		Texture2D dTex;
		Texture2D tTex;
		public GameObject characterGirl;
		public GameObject characterBoy;

		public GameObject boyDressScene;
		public GameObject girlDressScene;

		public GameObject girlDressTex;
		public GameObject boyDressTex;

		public Texture2D girlDress;

		public static CheckOutScript instance;

		public GameObject currentDressScene;

		// Use this for initialization
		void Start () {
				instance = this;
				SetCharacter ();
				// DressScreen ignores its seconds argument and calls SetDresses before its first
				// yield, so the dress is applied within this call.
				StartCoroutine (DressScreen (1f));
				if (GameProperties.IsGirl) {
						// This runs after DressScreen has already applied dTex, so for a girl this
						// texture replaces it. Note it checks IsGirl, whereas the other methods
						// check characterName.
						girlDressTex.GetComponent<UITexture> ().mainTexture = girlDress;
				}
		}

	/// <summary>
	/// Sets the character.
	/// </summary>
	public void SetCharacter()
	{
		// Any characterName other than exactly "Girl" gets the boy layout.
		if (GameProperties.characterName == "Girl") {
						characterGirl.SetActive (true);
						characterBoy.SetActive (false);
						girlDressScene.SetActive (true);
						currentDressScene = girlDressScene;

						characterGirl.transform.FindChild ("Hair").GetComponent<UITexture> ().mainTexture = GameProperties.hair;

				} else {
						characterGirl.SetActive (false);
						characterBoy.SetActive (true);

						boyDressScene.SetActive (true);
						currentDressScene = boyDressScene;
						characterBoy.transform.FindChild ("Hair").GetComponent<UITexture> ().mainTexture = GameProperties.hair;
				}
	}

		public void SetDresses ()
		{

				if (GameProperties.characterName == "Girl") {
						girlDressTex.GetComponent<UITexture> ().mainTexture = dTex;
				} else {
						boyDressTex.GetComponent<UITexture> ().mainTexture = dTex;
				}
		}
		public GameObject GetDressScene ()
		{
				return currentDressScene;
		}
		public void Dset (Texture2D te)
		{
				dTex = te;
				StartCoroutine (DressSet (0.1f));
		}

		public void Tset (Texture2D te)
		{
				tTex = te;
				StartCoroutine (ToySet (1));
		}

		IEnumerator DressScreen (float seconds)
		{
				SetDresses ();
				yield return null;
		}

		IEnumerator DressSet (float seconds)
		{
				SetDresses ();
				yield return null;
		}

		IEnumerator ToySet (float seconds)
		{
				// The seconds argument is unused; the wait is always 0.2 s.
				yield return new WaitForSeconds (0.2f);
				if (GameProperties.characterName == "Girl") {
						toygirl.GetComponent<UITexture> ().mainTexture = tTex;
				} else {
						toyBoy.GetComponent<UITexture> ().mainTexture = tTex;
				}
		}
}
