/*
 * Buys a product, adds 1 to its stored record and restarts. The record's key is the decimal string
 * of the bundle id's GetHashCode. A fresh content then loads its purchase status and must stay
 * unobtained.
 */
using RenreRia.GlobalCommon;
using UnityEngine;
using Xunit;

public class StoreRecordTests : WorldTest
{
	private class Content : TallenorStoreProductItemContentBaseData
	{
		/// <summary>
		/// The flag is set only by Obtain, so it shows whether LoadPurchaseStatus granted the
		/// content.
		/// </summary>
		public bool obtained;
		public override bool IsObtained() { return obtained; }
		public override void Obtain(bool pIsPurchasedNew) { obtained = true; }
	}

	private static TallenorStoreProductItemData Product(Content pContent)
	{
		return new TallenorStoreProductItemData("prefix", "com.example.game.spa", "title", null, "", new TallenorStoreProductItemContentBaseData[] { pContent });
	}

	[Fact]
	public void AChangedPurchaseRecordIsRefusedAfterARestart()
	{
		Product(new Content()).Purchase();
		string tKey = "com.example.game.spa".GetHashCode().ToString();
		PlayerPrefs.SetInt(tKey, PlayerPrefs.GetInt(tKey) + 1);
		// The save comes before Restart, because Restart rereads PlayerPrefs from their file.
		PlayerPrefs.Save();
		Restart();

		Content tTampered = new Content();
		Product(tTampered).LoadPurchaseStatus();
		Assert.False(tTampered.obtained);
	}
}
