/*
 * Reloads the currently loaded scene asynchronously whenever this object is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelReset : MonoBehaviour, IPointerClickHandler
{

	public void OnPointerClick(PointerEventData data)
	{
		// reset the level
		Application.LoadLevelAsync(Application.loadedLevelName);
	}


	private void Update()
	{
	}
}
