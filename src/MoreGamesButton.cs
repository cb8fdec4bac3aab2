using UnityEngine;

public class MoreGamesButton : MonoBehaviour
{
    private const int HoldDuration = 3;

    private Button2D moreGamesButton;
    private bool isHeld = false;
    private float holdStartTime;

    void Start()
    {
		// on devices too small for the activity overlay and without the arcade on the device
		if (SystemInfo.deviceModel.Contains("Amazon") && SystemInfo.deviceModel.Contains("AFT")) {
			Destroy(gameObject);
			return;
		}else if(SystemInfo.deviceModel.ToLower().Contains("bn llc") || SystemInfo.deviceModel.Contains("SM-T230NU") || SystemInfo.deviceModel.Contains("SM-T530NU")){
			// first party bookstore devices get the bookstore link
			isBN = true;
		}
        moreGamesButton = GetComponent<Button2D>();
        if (moreGamesButton == null)
        {
            Debug.LogError("ERROR: MoreGameButton game object does not have button component!");
        }
				
		
    }

    void OnGUI()
    {
        // helper button text for parents to recognize the button
        if (isHeld)
        {
            string buttonText = "Parents Only:\nHold button\nfor " + HoldDuration + " seconds";
			float x = (moreGamesButton.guiTexture.transform.position.x * Screen.width + moreGamesButton.guiTexture.pixelInset.x);
			float y = ((1 - moreGamesButton.guiTexture.transform.position.y) * Screen.height) + moreGamesButton.guiTexture.pixelInset.y;
            GUI.skin.label.fontSize = 24;
			GUI.color = Color.black;
			GUI.Label(new Rect(x+2, y+2, Screen.width, Screen.height), buttonText);
			GUI.color = Color.white;
			GUI.Label(new Rect(x, y, Screen.width, Screen.height), buttonText);
        }
    }
	private static bool isBN = false;
    void Update()
    {
        // a tap starts the hold and its hint; the store opens only once the hold lasts HoldDuration
        if (moreGamesButton && moreGamesButton.IsTapped())
        {
            isHeld = true;
            holdStartTime = Time.time;
        }
        else if (isHeld && !moreGamesButton.IsHeld())
        {
            isHeld = false;
        }
        else if (isHeld && Time.time - holdStartTime >= HoldDuration)
        {
            isHeld = false;
            ShowMoreGames();
        }
    }

    public static void ShowMoreGames()
    {
        if(isBN){
			Application.OpenURL("http://www.barnesandnoble.com/c/example-games%2c-inc.");
		}else{
        	Application.OpenURL("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Games%2C%20Inc.&node=2350149011");
		}
    }
}
