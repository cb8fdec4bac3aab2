/*
 * Forwards a click to ProcedureManager with this object's name, which selects the action.
 */
using UnityEngine;

public class DownStateLevel : MonoBehaviour
{
	void OnClick ()
	{
		Debug.Log(string.Empty + gameObject.name);
		ProcedureManager.instance.anyUIButtonClick(gameObject.name,gameObject);
	}
}
