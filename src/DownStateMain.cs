/*
 * Forwards a click to TitleManager with this object's name, which selects the action.
 */
using UnityEngine;

public class DownStateMain :  MonoBehaviour
{
 	void OnClick()
	{
		TitleManager.instance.anyUIButtonClick(gameObject.name,gameObject);
	}
}
