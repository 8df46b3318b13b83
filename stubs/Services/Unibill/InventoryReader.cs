// Stand-in for the Unibill billing library's implementation namespace (Unibill): here only the reader of
// the inventory that Unibiller.Initialise loads from Resources.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Unibill
{
	internal static class InventoryReader
	{
		/// <summary>
		/// The items of the TextAsset pResourceName: a JSON array of {"id", "name", "price"} with
		/// optional "localId" (default: the id) and "currency" (default: pDefaultCurrency).
		/// Empty when the asset is missing or unreadable.
		/// </summary>
		public static PurchasableItem[] Read(string pResourceName, string pDefaultCurrency)
		{
			TextAsset tAsset = Resources.Load(pResourceName) as TextAsset;
			if (tAsset == null)
			{
				Debug.LogError("Unibiller: no inventory " + pResourceName);
				return new PurchasableItem[0];
			}

			List<PurchasableItem> tItems = new List<PurchasableItem>();
			try
			{
				foreach (JToken tToken in JArray.Parse(tAsset.text))
				{
					JObject tObj = tToken as JObject;
					string tId = tObj == null ? null : (string)tObj["id"];
					if (string.IsNullOrEmpty(tId))
					{
						Debug.LogError("Unibiller: inventory item without id: " + tToken);
						continue;
					}
					tItems.Add(new PurchasableItem(tId,
						(string)tObj["localId"] ?? tId,
						(string)tObj["name"] ?? tId,
						(string)tObj["price"] ?? string.Empty,
						(string)tObj["currency"] ?? pDefaultCurrency));
				}
			}
			catch (Exception tEx)
			{
				Debug.LogError("Unibiller: unreadable inventory: " + tEx.Message);
				return new PurchasableItem[0];
			}
			return tItems.ToArray();
		}
	}
}
