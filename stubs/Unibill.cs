// Stand-in for the Unibill in-app purchase plug-in: a store that answers unpaid. Every purchase
// fails and no item counts as bought. Its catalogue holds only the items the host registers.
using System;
using System.Collections.Generic;

namespace Unibill
{
	public enum UnibillState
	{
		SUCCESS,
		SUCCESS_WITH_ERRORS,
		CRITICAL_ERROR
	}

	// This store never reports an error.
	public enum UnibillError
	{
	}

	public class PurchasableItem
	{
		public string Id { get; private set; }
		public string name { get; private set; }
		public string description { get; private set; }
		public string localizedPriceString { get; private set; }
		public bool isConsumable { get; private set; }

		// Never set here: nothing is bought through this stand-in.
		public string receipt { get; private set; }

		public PurchasableItem(string id, string name, string description, string localizedPriceString, bool isConsumable = false)
		{
			this.Id = id;
			this.name = name;
			this.description = description;
			this.localizedPriceString = localizedPriceString;
			this.isConsumable = isConsumable;
		}
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public string Receipt { get; private set; }

		public PurchaseEvent(PurchasableItem purchasedItem, string receipt)
		{
			PurchasedItem = purchasedItem;
			Receipt = receipt;
		}
	}

	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<PurchasableItem> onPurchaseFailed;

		static List<PurchasableItem> catalogue = new List<PurchasableItem>();

		// Purchase counts by item Id. Nothing in this stand-in adds to it; only tests set it.
		static Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

		public static UnibillError[] Errors { get { return new UnibillError[0]; } }

		// The host registers the store's items here before Initialise, as Unibill's inventory would hold them.
		public static void AddCatalogueItem(PurchasableItem item)
		{
			catalogue.Add(item);
		}

		// Empties the catalogue, the purchase counts and the event handlers.
		public static void Reset()
		{
			catalogue.Clear();
			purchaseCounts.Clear();
			onBillerReady = null;
			onPurchaseCompleteEvent = null;
			onPurchaseFailed = null;
		}

		public static void Initialise(object unused)
		{
			if (onBillerReady != null)
				onBillerReady(UnibillState.SUCCESS);
		}

		public static PurchasableItem[] AllNonConsumablePurchasableItems
		{
			get { return catalogue.FindAll(item => !item.isConsumable).ToArray(); }
		}

		public static int GetPurchaseCount(PurchasableItem item)
		{
			int count;
			return purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
		}

		// The store is unpaid, so every purchase fails.
		public static void initiatePurchase(PurchasableItem item, string developerPayload)
		{
			if (onPurchaseFailed != null)
				onPurchaseFailed(item);
		}
	}
}
