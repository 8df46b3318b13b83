using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine stand-in with its own data folder, and with the game's
/// static singletons cleared, as on a new start of the program.
/// </summary>
public abstract class WorldTest : IDisposable
{
	protected readonly string mDataRoot;

	protected WorldTest()
	{
		mDataRoot = Path.Combine(Path.GetTempPath(), "dressup-tests", Guid.NewGuid().ToString("N"));
		Application.SetDataRoot(mDataRoot);
		Player.Reset();
		ClearStatics();
		StoreAccount().Clear();
		UnityEngine.Random.seed = 1;
	}

	public void Dispose()
	{
		Player.Reset();
	}

	/// <summary>As a restart: every object goes, the statics are cleared and PlayerPrefs are read again from their file.</summary>
	protected void Restart()
	{
		Player.Reset();
		ClearStatics();
		PlayerPrefs.Reload();
	}

	private static void ClearStatics()
	{
		ClearStatic(typeof(GameData), "mSharedInstance");
		ClearStatic(typeof(RenreRia.DressOrganization.TallenorDressController), "mSharedController");
		ClearStatic(typeof(RenreRia.DressOrganization.TallenorDressAssetManager), "mSharedManager");
		ClearStatic(typeof(GameDressColorController), "mColorController");
		typeof(GamePluginManager).GetField("mInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	/// <summary>The purchases the billing stand-in's store account holds, by product id.</summary>
	private static System.Collections.Generic.Dictionary<string, int> StoreAccount()
	{
		return (System.Collections.Generic.Dictionary<string, int>)typeof(Unibiller).GetField("sPurchaseCounts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
	}

	/// <summary>Test code only: the store account holds one more payment for the product, as after a paid purchase.</summary>
	protected static void Pay(string pProductId)
	{
		int tCount;
		StoreAccount().TryGetValue(pProductId, out tCount);
		StoreAccount()[pProductId] = tCount + 1;
	}

	protected static void ClearStatic(Type pType, string pField)
	{
		pType.GetField(pField, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
	}
}
