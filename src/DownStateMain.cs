using UnityEngine;

public class DownStatemain :  MonoBehaviour
{
 	void OnClick()
	{
		TitleManager.instance.anyUIButtonClick(gameObject.name,gameObject);
	}
}
