// Stand-in for the Unibill billing library's data types (global namespace, as Unibill has them):
// the biller's state, a purchasable item of the inventory and the purchase events.

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public class PurchasableItem
{
	internal PurchasableItem(string pId, string pLocalId, string pName, string pLocalizedPriceString, string pIsoCurrencySymbol)
	{
		Id = pId;
		LocalId = pLocalId;
		name = pName;
		localizedPriceString = pLocalizedPriceString;
		isoCurrencySymbol = pIsoCurrencySymbol;
	}

	/// <summary>The item's id in the inventory.</summary>
	public string Id { get; private set; }
	/// <summary>The item's id in the store of this platform (the inventory's localId, else its id).</summary>
	public string LocalId { get; private set; }
	public string name { get; private set; }
	/// <summary>The price as the store shows it, e.g. "$0.99".</summary>
	public string localizedPriceString { get; private set; }
	/// <summary>The ISO 4217 code of the price's currency, e.g. "USD".</summary>
	public string isoCurrencySymbol { get; private set; }
}

public class PurchaseEvent
{
	internal PurchaseEvent(PurchasableItem pItem, string pReceipt)
	{
		PurchasedItem = pItem;
		Receipt = pReceipt;
	}

	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}

public class PurchaseFailedEvent
{
}
