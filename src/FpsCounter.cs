/*
 * Counts frames over windows of just over one second of real time and shows that count as FPS with
 * IMGUI; F1 toggles the display.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {
	int frame = 0;
	double frameStartTime;
	float fps = 0;

	public bool show = false;
	public bool topLeft = true;
	
	void Start () {
		frameStartTime = Time.realtimeSinceStartup;
		show = true;
	}
	
	void Update () {
		
		frame++;
		if (Time.realtimeSinceStartup - frameStartTime > 1) {
			fps = frame;
			frame = 0;
			frameStartTime = Time.realtimeSinceStartup;
		}
		
		if (Input.GetKeyDown(KeyCode.F1)) {
			if (show) {
				show=false;
			} else {
				show=true;
			}
		}
	}
	
	void OnGUI() {
		if (show) {
			Rect rect = new Rect(Screen.width/2, Screen.height-40, 200,40);
			if (topLeft) {
				rect = new Rect(2,2,200,20);
			}
			string text = "FPS : " + fps.ToString("f2");
			
			GUI.color = new Color(0,0,0,1);
			GUI.Label( rect, text );
			
			// Moving min 2 pixels up and left keeps max in place, so rect (2,2,200,20) becomes
			// (0,0,202,22) and the white label lands up and left of the black one, as a shadow.
			rect.min -= new Vector2(2,2);
			GUI.color = new Color(1,1,1,1);
			GUI.Label( rect, text );
			
		}
	}
}
