/*
 * Counts ad-screen visits in a static counter that survives scene loads, asks for a full-screen ad
 * on Awake, and shows a banner in the free build. Each frame it refreshes the price label, then
 * either waits for AmazonAdsInterface to report the full-screen ad finished, or handles the
 * decline and unlock taps. Both paths lead to the scene named by the PlayerPrefs key
 * "PostAdScene".
 */
using UnityEngine;

public class AdSceneManager : MonoBehaviour
{
	public ButtonIn3D unlockButton;
	public ButtonIn3D noButton;
	public AmazonAdsInterface amazonAdsInterface;
	public IapInterface iapInterface;
	public GameObject purchaseResultOverlay;
	public TextMesh cost;
		
	private bool isInterstitialAdShowing;
	public int adScenesBeforeInterstitial = 2;
	string adStatus = string.Empty;
	
	/// <summary>
	/// Because this is static, it counts every visit in the running app; with the default threshold
	/// of 2, the first decline fades straight on and the second shows the ad.
	/// </summary>
	static int adSceneShowCount = 0;
		
	void Awake()
	{
		//increment the number of times an ad scene has been shown this instance
		adSceneShowCount++;
		adStatus = string.Empty;
		
		if(amazonAdsInterface)
		{
			// An ad is requested only when none is loaded or the last one finished, so a loaded ad
			// that was never shown is kept.
			if(!amazonAdsInterface.isInterstitialLoaded || amazonAdsInterface.isInterstitialAdComplete)
			{
				AmazonAds.loadInterstitialAd(20000);
			}	
		}
	}
	
	void Start ()
	{
		if(FreeVsPaidManager.isFreeVersion == true)
		{
			AmazonAdsInterface.ShowBannerAds();
		}
	}
	
	
	void OnDestroy()
	{
		adStatus = string.Empty;
	}
	
	void Update () 
	{
		cost.text = string.Empty;
		if(iapInterface.itemCost!=string.Empty)
		{
			cost.text = "Only " + iapInterface.itemCost;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape starts the full-screen ad only while no banner is expanded.
			if (amazonAdsInterface.isAdExpanded == false)
			{
				ShowInterstitialAd();
			}
		}

		if( FreeVsPaidManager.isFreeVersion==false)
		{
			SceneTransitionManager.StartFadeToNextScreen(PlayerPrefs.GetString("PostAdScene"),true);
		}
		
		if(isInterstitialAdShowing)
		{
			adStatus = amazonAdsInterface.status;
			
			//wait until the ad is done
			if(amazonAdsInterface.isInterstitialAdComplete)
			{
				//load the level
				Application.LoadLevel(PlayerPrefs.GetString("PostAdScene"));
			}
		}
		else
		{	
			if(noButton.IsTapped())
			{
				if(adSceneShowCount >= adScenesBeforeInterstitial)
				{
					ShowInterstitialAd();
				}
				else
				{
					SceneTransitionManager.StartFadeToNextScreen(PlayerPrefs.GetString("PostAdScene"),true);
				}
			}
	
			purchaseResultOverlay.transform.GetChild(0).GetComponent<TextMesh>().text = IapInterface.iapStatus;
			if(unlockButton.IsTapped())
			{
				iapInterface.DoPurchase();
				
				purchaseResultOverlay.SetActive(true);
				purchaseResultOverlay.GetComponent<Fade>().ResetAndStart();
			}
		}
	}
	
	void ShowInterstitialAd ()
	{
		amazonAdsInterface.ShowInterstitialAd();
		// After this, Update stops reading taps and polls for completion instead.
		isInterstitialAdShowing = true;
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(10, 0, 800, 40), adStatus);
		GUI.Label(new Rect(10, 20, 800, 40), IapInterface.iapStatus);
	}
}
