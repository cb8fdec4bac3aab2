/*
 * Swaps the renderer's main texture: TonicScript calls ChangeTexture to show spoonTex after a
 * dose, and RevertTexture to restore originalTex when the tonic is put back in its holder.
 */
using UnityEngine;

public class SpoonScript : MonoBehaviour
{
	public Texture2D spoonTex;
	public Texture2D originalTex;
	//Use this for initialization
	void Start()
	{

	}
	//Update is called once per frame
	void Update()
	{

	}

	void OnCollisionEnter(Collision collision)
	{

	}

	public void RevertTexture(){
		renderer.material.mainTexture = originalTex;

	}

	public void ChangeTexture(){
		renderer.material.mainTexture = spoonTex;
	}
}
