/*
 * Mirrors the text of the parent's GUIText, or failing that its TextMesh, onto this object every
 * frame and when it is enabled. A TextMesh copy is also colored black so it reads as a shadow.
 */
using UnityEngine;

public class ShadowText : MonoBehaviour
{
	void Update ()
	{
		UpdateText();
	}
	
	void OnEnable()
	{
		UpdateText();
	}
	
	void UpdateText ()
	{
		if (guiText && transform.parent && transform.parent.gameObject.guiText )
		{
			guiText.text = transform.parent.gameObject.guiText.text;
		}
		else if (GetComponent<TextMesh>() && transform.parent && transform.parent.gameObject.GetComponent<TextMesh>() )
		{
			if (renderer.material.HasProperty("_Color"))
				renderer.material.SetColor("_Color", Color.black);
			
			GetComponent<TextMesh>().text = transform.parent.gameObject.GetComponent<TextMesh>().text;
		}
		else
		{
			// If neither case matches, the object disables itself, so Update stops running until
			// it is enabled again.
			Debug.LogError( "ShadowText for object " + name + " did not find a guitext, textmesh, or equipped parent!");
			gameObject.SetActive( false );
		}
	}
}
