/*
 * Wraps the Amazon Mobile Ads calls in one object that persists across scenes. The first instance
 * initialises the SDK and subscribes its handlers to AmazonAdListener's static events. Those
 * handlers turn SDK callbacks into the status text and the flags isInterstitialLoaded,
 * isInterstitialAdComplete and isAdExpanded, which AdSceneManager polls each frame. A full-screen
 * ad must finish loading before ShowInterstitialAd shows it; otherwise completion is reported at
 * once. The static helpers choose a banner size from the screen's aspect ratio and remove ads only
 * after init.
 */
using UnityEngine;

public class AmazonAdsInterface : MonoBehaviour
{
	public bool showDebug = false;
		
	public bool useTestAds = false;
		
	/// <summary>
	/// This is the one copy kept across scenes; Init destroys any copy found while it is already
	/// set.
	/// </summary>
	private static AmazonAdsInterface instance = null;
	public string appId;
	
	public string status {get; private set;}
	
	/// <summary>
	/// It is static, so the kept copy's Init runs once per app run, from whichever of Awake or
	/// OnEnable comes first; a later copy still reaches the singleton check and is destroyed.
	/// </summary>
	private static bool isInitialized = false;
	private bool areEventHandlersSetup = false;

	public bool isInterstitialAdComplete {get; private set;}
	public bool isInterstitialLoaded {get; private set;}
	
	public bool isAdExpanded{get; private set;}
	
	void Awake ()
	{
		Init();
	}
	
	void OnEnable()
	{
		Init();
	}
	
	void Init()
	{
		// Awake and OnEnable both call Init; for the kept copy, this guard makes the second call do
		// nothing and a later re-enable only subscribe the handlers that OnDisable removed.
		if (isInitialized == true && instance == this)
		{
			SetupEventHandlers();
			return;
		}
		isInitialized = true;
		
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else
		{
			Destroy(gameObject);
			return;
		}

		isInterstitialAdComplete = false;
		isInterstitialLoaded = false;
		
		// The test branch replaces appId with the SDK's sample id and passes different values for
		// the last three init flags.
		if (useTestAds == true)
		{
			AmazonAds.init("sample-app-v1_pub-2", true, true, false);
		}
		else
		{
			AmazonAds.init(appId, true, false, true);
		}
		
		SetupEventHandlers();
	}
	
	public void SetupEventHandlers()
	{
		//only setup event handlers once while enabled
		if (areEventHandlersSetup == true)
		{
			return;
		}
		areEventHandlersSetup = true;
		

		//Banner
		AmazonAdListener.BannerAdLoaded 	+= 	BannerAdLoaded;
		AmazonAdListener.BannerFailedToLoadAd += 	BannerFailedToLoadAd;
		AmazonAdListener.BannerAdExpanded += 	BannerAdExpanded;
		AmazonAdListener.BannerAdCollapsed +=	BannerAdCollapsed;
		AmazonAdListener.BannerAdDismissed += 	BannerAdDismissed;
		AmazonAdListener.BannerAdResized += 	BannerAdResized;

		AmazonAdListener.InterstitialAdLoaded +=     InterstitialAdLoaded;
		AmazonAdListener.InterstitialAdDismissed +=  InterstitialAdDismissed;
		AmazonAdListener.InterstitialFailedToLoadAd += 	InterstitialFailedToLoadAd;
		AmazonAdListener.InterstitialAdExpanded += 	InterstitialAdExpanded;
		AmazonAdListener.InterstitialAdCollapsed += 	InterstitialAdCollapsed;
		AmazonAdListener.InterstitialAdResized += InterstitialAdResized;
	}
	
	void OnDisable()
	{
		areEventHandlersSetup = false;
		//Banner Ad
		AmazonAdListener.BannerAdLoaded 	-= 	BannerAdLoaded;
		AmazonAdListener.BannerFailedToLoadAd -= 	BannerFailedToLoadAd;
		AmazonAdListener.BannerAdExpanded -= 	BannerAdExpanded;
		AmazonAdListener.BannerAdCollapsed -=	BannerAdCollapsed;
		AmazonAdListener.BannerAdDismissed -= 	BannerAdDismissed;
		AmazonAdListener.BannerAdResized -= 	BannerAdResized;
		
		//Interstitial Ad
		AmazonAdListener.InterstitialAdLoaded -=     InterstitialAdLoaded;
		AmazonAdListener.InterstitialAdDismissed -=  InterstitialAdDismissed;
		AmazonAdListener.InterstitialFailedToLoadAd -= 	InterstitialFailedToLoadAd;
		AmazonAdListener.InterstitialAdExpanded -= 	InterstitialAdExpanded;
		AmazonAdListener.InterstitialAdCollapsed -= 	InterstitialAdCollapsed;
		AmazonAdListener.InterstitialAdResized -= InterstitialAdResized;
	}
	
	/**** Amazon Ad Listeners ****/
	
	/**** Banner Events ****/
	
	public void BannerAdLoaded(string message)
	{
		Debug.LogError("onAdLoaded: " + message);
		status = "Banner Ad Done Loading";
	}
	
	public void BannerFailedToLoadAd(string message)
	{
		Debug.LogError("Banner FailedToLoadAd: " + message);
		status = "Banner Ad Load Failed";
	}
	
	public void BannerAdExpanded(string message)
	{
		isAdExpanded = true;
		Debug.LogError("Banner AdExpanded: " + message);
	}
	
	public void BannerAdCollapsed(string message)
	{
		isAdExpanded = false;
		Debug.LogError("Banner AdCollapsed: " + message);
	}
	
	public void BannerAdDismissed(string message)
	{
		Debug.LogError("Banner AdDismissed: " + message);
	}
	
	public void BannerAdResized(string message)
	{
		Debug.LogError("Banner AdResized: " + message);
	}
	

	
	/**** Interstitial Events ****/
	
	public void InterstitialAdLoaded(string message)
	{
		Debug.LogError("onInterstitialAdLoaded: " + message);
		isInterstitialLoaded = true;
		status = "Interstitial Ad Loaded";
	}
	
	public void InterstitialAdDismissed(string message)
	{
		// Dismissal is the completion signal AdSceneManager waits on before it loads the next
		// scene.
		isInterstitialAdComplete = true;

		Debug.Log("Intersitital Ad Dismissed: " + message);
	}
	
	public void InterstitialFailedToLoadAd(string message)
	{
		// A failed load also counts as complete, so a waiting ad screen moves on rather than
		// waiting forever.
		isInterstitialAdComplete = true;
		
		Debug.LogError("InterstitialFailedToLoadAd: " + message);
		status = "Interstitial Ad Load Failed";
	}

	public void InterstitialAdExpanded(string message)
	{
		Debug.LogError("InterstitialAdExpanded: " + message);
	}

	public void InterstitialAdCollapsed(string message)
	{	
		// isAdExpanded is shared by the banner and full-screen handlers, so collapsing either one
		// clears it.
		isAdExpanded = false;
		Debug.LogError("InterstitialAdCollapsed: " + message);
	}

	public void InterstitialAdResized(string message)
	{
		Debug.LogError("InterstitialAdResized: " + message);
	}
	
	void OnGUI()
	{
		if (showDebug)
		{
			// Scales the debug GUI to a 320x480 layout; on a 640x960 screen, for example, each
			// button is drawn at twice its size.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(1, 1, 1)), new Vector3((float)Screen.width / 320, (float)Screen.height / 480, 1));
		
			if(GUI.Button (new Rect (60, 50, 200, 40), "Load Banner Ad"))
			{
				AmazonAds.showBannerAd(AmazonAds.ADSIZE.SIZE_728x90, AmazonAds.SCREENPOS.POS_BOTTOM, 20000);
				status = "Loading Banner Ad";
			}	
			else if(GUI.Button (new Rect (60, 100, 200, 40), "Dismiss Banner Ad"))
			{
				RemoveAllAds();
				status = string.Empty;
			}
			
			else if(GUI.Button (new Rect (60, 150, 200, 40), "Load Interstitial"))
			{
				AmazonAds.loadInterstitialAd(20000);
				
				if(isInterstitialLoaded)
				{
					status = "Interstitial Ad Loaded";	
				}
				else
				{
					status = "Loading Interstitial Ad";
				}
			}
			
			else if(GUI.Button (new Rect (60, 200, 200, 40), "Show Interstitial"))
			{
				AmazonAds.showInterstitialAd(); 
				
				if(isInterstitialLoaded)
				{
					// Clearing the flag makes the next Show press report that a load is needed
					// first.
					isInterstitialLoaded = false;
					status = string.Empty;	
				}
				else
				{
					status = "Interstitial Ad Not Shown\n(Ad Must Be Loaded First)";
				}
			}		
		}
	}
	
	public void ShowInterstitialAd()
	{
		if(isInterstitialLoaded)
		{
			// This is cleared before showing, so the caller waits for the dismiss or fail
			// callback.
			isInterstitialAdComplete = false;
			AmazonAds.showInterstitialAd();
		}
		else
		{
			// With nothing loaded, the ad is skipped and marked complete so the caller carries on
			// without waiting.
			isInterstitialAdComplete = true;
			status = "ShowInterstitialAd called before load could complete.";
		}		
	}

	public static void ShowBannerAds()
	{
		// Screens narrower than 16:9 get the 300x250 box; 1024x768 gives 1.33 and gets the box,
		// while 1920x1080 gives 1.78, which is not less, and gets 728x90.
		if( (float)Screen.width / Screen.height < (16.0f / 9.0f) )
		{
			AmazonAds.showBannerAd(AmazonAds.ADSIZE.SIZE_300x250, AmazonAds.SCREENPOS.POS_BOTTOM, 20000);
		}
		else
		{
			AmazonAds.showBannerAd(AmazonAds.ADSIZE.SIZE_728x90, AmazonAds.SCREENPOS.POS_BOTTOM, 20000);
		}
	}
	
	public static void RemoveAllAds()
	{
		// Before init, the SDK is not called.
		if(isInitialized)
		{
			AmazonAds.removeAds();
		}
	}
}
