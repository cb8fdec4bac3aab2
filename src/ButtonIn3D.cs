using UnityEngine;

public class ButtonIn3D : MonoBehaviour {

	/// <summary>
	/// True when a touch or left click that begins this frame hits this object's collider first.
	/// </summary>
	public bool IsTapped() {
		for (int i = 0; i < Input.touchCount; ++i) {
			if (Input.GetTouch(i).phase == TouchPhase.Began && IsHit(Input.GetTouch(i).position)) {
				return true;
			}
		}
		return Input.GetMouseButtonDown(0) && IsHit(Input.mousePosition);
	}

	bool IsHit(Vector3 screenPosition) {
		RaycastHit hit;
		return collider && Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit) && hit.collider == collider;
	}
}
