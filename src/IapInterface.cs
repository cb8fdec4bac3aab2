/*
 * Detects and sells one non-consumable full-version item through Unibiller, and switches the game
 * to its paid state once the item is owned. Awake copies the inspector IDs into statics and, only
 * once per run, subscribes the static handlers and starts initialisation. onInitialized then calls
 * RefreshItemList to find the item and check for an earlier purchase. DoPurchase starts a
 * purchase, and its result returns through onPurchaseComplete or onPurchaseFailed.
 */
using System;
using UnityEngine;
using Unibill;

public class IapInterface : MonoBehaviour
{
	public  string    inAppPurchaseID;
	public  string    appleOnlyPurchaseID;
	/// <summary>
	/// Stays null until RefreshItemList finds a matching item, and every purchase path checks it
	/// first.
	/// </summary>
	private static PurchasableItem    fullVersionItem;
	public  bool      showDebug;
	
	//	Static constants to access public variables inside of static initialization & callback functions
	public static bool isInitialized = false;
	static string     staticIapID;
	static string     staticAppleIapID;
	/// <summary>
	/// Each stage overwrites this progress or error text, and OnGUI draws it when showDebug is set.
	/// </summary>
	public static string iapStatus = "";
	
	public void Awake()
	{
		iapStatus = "";
		staticIapID      = inAppPurchaseID;
		staticAppleIapID = appleOnlyPurchaseID;
		
		//	Initialize straight away so whatever other scripts are asking what IAP is available have info if needed
		if(!isInitialized)
		{
			// Set before Initialise is called, so it means setup has started, not that it
			// succeeded; a later Awake skips subscribing and initialising again.
			isInitialized = true;
			
			Unibiller.onBillerReady             += onInitialized;
			Unibiller.onPurchaseCompleteEvent   += onPurchaseComplete;
			Unibiller.onPurchaseFailed          += onPurchaseFailed;
			
			iapStatus = "Initializing IAP...";
			Debug.Log("Beginning UniBill Initializing for IAP");
			Unibiller.Initialise(null);
		}
	}

	static void onInitialized(UnibillState result)
	{
		// On either error state the errors are appended one per line and the item lookup is
		// skipped, so fullVersionItem keeps its previous value.
		if (result == UnibillState.CRITICAL_ERROR || result == UnibillState.SUCCESS_WITH_ERRORS) 
		{
			iapStatus = "UniBill initiialization had errors:";
			foreach (UnibillError error in Unibiller.Errors)
			{
				iapStatus += "\n" +error;
			}
			Debug.LogError (iapStatus);
			return;
		}
		
		RefreshItemList ();		
		Debug.Log("UniBill onInitialized complete: " + iapStatus);
	}
	
	static void RefreshItemList(){
		PurchasableItem[] Items = Unibiller.AllNonConsumablePurchasableItems;
		
		//	Full version item
		foreach(PurchasableItem item in Items){
			// The shared ID matches on any platform, and on an iPhone player with a non-empty
			// Apple ID that ID matches too; a later match in the list replaces an earlier one.
			if(item.Id == staticIapID)
			{
				fullVersionItem = item;
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer &&  staticAppleIapID != string.Empty && item.Id == staticAppleIapID)
			{
				//	IF we're using the APPLE ONLY override
				fullVersionItem = item;				
			}
		}
		
		//	Make sure the full version item was found
		if(fullVersionItem == null)
		{
			iapStatus = "Full Version Item '"+ staticIapID +"' not found!  AllNonConsumablePurchasableItems count = "+ Unibiller.AllNonConsumablePurchasableItems.Length;
			Debug.LogError(iapStatus);
			
			if(Application.platform == RuntimePlatform.IPhonePlayer &&  staticAppleIapID != string.Empty){
				//	IF we're using the APPLE ONLY override	
				iapStatus = "APPLE ONLY Full Version Item '"+ staticAppleIapID +"' not found!  AllNonConsumablePurchasableItems count = "+ Unibiller.AllNonConsumablePurchasableItems.Length;
				Debug.LogError(iapStatus);				
			}
		}
		else if(Unibiller.GetPurchaseCount(fullVersionItem) > 0)
		{
			//	If the item HAS been purchased already...
			iapStatus = "Full version reciept found: "+ fullVersionItem.name +" - "+ fullVersionItem.receipt;
			Debug.Log(iapStatus);
			
			// A purchase count above zero means the item was bought before, so the paid state is
			// restored at startup without a new purchase.
			ConvertToPaidVersion();
		}
		else
		{
			Debug.Log("Unibill initialization complete.   Full version item is: "+ fullVersionItem.name +" - "+ fullVersionItem.description);
			iapStatus = "IAP initialized.";
			
		}
	}
	
	public static void onPurchaseComplete(PurchaseEvent e) 
	{
		if(fullVersionItem == null){
			Debug.LogError("iapInterface onPurchaseComplete - full version item is NULL.  Attempting refresh...");
			// Retries the lookup in case the item was not found when initialisation ran.
			RefreshItemList();
			
			//	IF still NULL...
			if(fullVersionItem == null)
			{
				Debug.LogError("iapInterface onPurchaseComplete - full version item is still NULL after refresh!");
				return;
			}
		}
		
		/*
		 *	On completed purchase...
		 */
		if(e.PurchasedItem.Id == fullVersionItem.Id)
		{
			iapStatus = "Purchase successful!";
			Debug.Log("\n=========\nPurchase OK: " + e.PurchasedItem.Id);
			Debug.Log("Receipt: " + e.Receipt);
			Debug.Log(string.Format("{0} has now been purchased {1} times.", 
			                        e.PurchasedItem.name,
			                        Unibiller.GetPurchaseCount(e.PurchasedItem)));
			
			ConvertToPaidVersion();
		}
	}

	public static void onPurchaseFailed(PurchasableItem item) 
	{
		// Failures of any other item leave iapStatus unchanged.
		if(fullVersionItem != null && item.Id == fullVersionItem.Id){
			iapStatus = "Unable to purchase.\nCheck network, parental controls, payment settings, then restart the app.";
		}
	}
	
	
	private static void ConvertToPaidVersion(){
		//	Clear all the ad stuff & remove ads
		iapStatus = "Full version purchase detected.  Unlocking full game and stopping ads";
		Debug.Log(iapStatus);
		
		AmazonAdsInterface.RemoveAllAds();
		
		//	Adjust FreeVsPaidManager
		FreeVsPaidManager.SetToPaidVersion();
	}
	
	/*
	 *	Purchase methods
	 */
	public void DoPurchase()
	{
		//	If not intiialized...
		if(!isInitialized)
		{
			// Only sets a message; the item check below still runs and may replace it.
			Debug.LogError ("iapInterface DoPurchase called before initialization!");
			iapStatus = "In-app purchase attempted before iapInterface initialized.  Try again!";
		}
		
		//	If not full version item...
		if(fullVersionItem == null)
		{
			Debug.LogError ("iapInterface DoPurchase: fullVersionItem NULL or empty!");
			iapStatus = "In-app purchase item undefined.\nCheck network, parental controls, payment settings, then restart the app.";
		}
		else
		{
			Debug.Log("Purchasing '"+ fullVersionItem.name + "'");
			iapStatus = "Purchasing '"+ fullVersionItem.name + "'";
			// The outcome arrives later through the handlers subscribed in Awake.
			Unibiller.initiatePurchase(fullVersionItem, string.Empty);
		}
	}
	
	public string itemCost{
		get{
			if(fullVersionItem == null || fullVersionItem.localizedPriceString == null)
				return string.Empty;
			
			// Removes spaces only, so "$ 0.99" becomes "$0.99"; an empty result means no price is
			// known yet.
			return fullVersionItem.localizedPriceString.Replace (" ", string.Empty);
		}
	}
	
	//	DEBUG
	void OnGUI(){
		if(showDebug)
		{
			GUI.Label(new Rect(10,20,800,40), iapStatus);
		}
	}
}
