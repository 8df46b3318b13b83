// Stand-in for the Unibill billing library's entry point (global namespace, as Unibill has it). It reads
// the inventory from Resources ("unibillInventory.json", a TextAsset holding a JSON array of items:
// {"id", "name", "price"} and optionally "localId", "currency") and answers on later
// frames through its events. There is no store behind it: every purchase answers UNPAID (the
// purchase-failed event) and no setting makes it pay. The purchases the store account holds are its own
// record, which outlives an app restart; nothing here ever adds to it, and restoreTransactions reports
// what it holds.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Unibiller
{
	private const string kInventoryResource = "unibillInventory.json";
	private const string kDefaultCurrency = "USD";

	private static PurchasableItem[] sItems = new PurchasableItem[0];
	private static bool sReady;
	private static readonly Dictionary<string, int> sPurchaseCounts = new Dictionary<string, int>();

	static Unibiller()
	{
		// The engine stand-in's Player.Reset is a fresh app start.
		Player.Resetting += Reset;
	}

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	/// <summary>The player backed out of the store's purchase dialog. The stand-in has no such dialog and never raises it.</summary>
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<bool> onTransactionsRestored;

	/// <summary>Stand-in only: the LocalId of every item passed to initiatePurchase, in order.</summary>
	public static readonly List<string> InitiatedPurchases = new List<string>();

	/// <summary>The inventory's items (empty before Initialise).</summary>
	public static PurchasableItem[] AllPurchasableItems
	{
		get { return (PurchasableItem[])sItems.Clone(); }
	}

	/// <summary>
	/// Reads the inventory now and reports on the next frame: SUCCESS when it holds items,
	/// CRITICAL_ERROR when it is missing, unreadable or empty.
	/// </summary>
	public static void Initialise()
	{
		sItems = Unibill.InventoryReader.Read(kInventoryResource, kDefaultCurrency);
		sReady = sItems.Length > 0;
		UnibillState tState = sReady ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR;
		Debug.Log("Unibiller: " + sItems.Length + " items, " + tState);
		ServiceFrames.Later(1, () =>
		{
			if (onBillerReady != null) onBillerReady(tState);
		});
	}

	/// <summary>How many times the store has the item as bought (0 for null).</summary>
	public static int GetPurchaseCount(PurchasableItem pItem)
	{
		if (pItem == null)
		{
			return 0;
		}
		int tCount;
		return sPurchaseCounts.TryGetValue(pItem.Id, out tCount) ? tCount : 0;
	}

	/// <summary>
	/// Asks the store to buy the item. The stand-in has no store and no payment: the purchase fails
	/// (onPurchaseFailed on the next frame) and nothing is recorded as bought.
	/// </summary>
	public static void initiatePurchase(PurchasableItem pItem, string pDeveloperPayload)
	{
		InitiatedPurchases.Add(pItem == null ? null : pItem.LocalId);
		Debug.Log("Unibiller: purchase of " + (pItem == null ? "null" : pItem.LocalId) + " fails: not paid");
		ServiceFrames.Later(1, () =>
		{
			if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent());
		});
	}

	/// <summary>
	/// On the next frame raises onPurchaseCompleteEvent for each item the store has as bought, then
	/// onTransactionsRestored(true); onTransactionsRestored(false) when the biller is not ready.
	/// </summary>
	public static void restoreTransactions()
	{
		ServiceFrames.Later(1, () =>
		{
			if (!sReady)
			{
				if (onTransactionsRestored != null) onTransactionsRestored(false);
				return;
			}
			foreach (PurchasableItem tItem in sItems)
			{
				if (GetPurchaseCount(tItem) > 0 && onPurchaseCompleteEvent != null)
				{
					onPurchaseCompleteEvent(new PurchaseEvent(tItem, "restored:" + tItem.LocalId));
				}
			}
			if (onTransactionsRestored != null) onTransactionsRestored(true);
		});
	}

	/// <summary>
	/// Stand-in only: forgets the inventory, the event subscribers and InitiatedPurchases (a fresh app
	/// start). The store account's purchases stay. Player.Reset calls it too.
	/// </summary>
	public static void Reset()
	{
		sItems = new PurchasableItem[0];
		sReady = false;
		onBillerReady = null;
		onPurchaseCompleteEvent = null;
		onPurchaseDeferred = null;
		onPurchaseFailed = null;
		onPurchaseCancelled = null;
		onTransactionsRestored = null;
		InitiatedPurchases.Clear();
	}
}
