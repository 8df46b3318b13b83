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
		typeof(GamePluginManager).GetField("mInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	protected static void ClearStatic(Type pType, string pField)
	{
		pType.GetField(pField, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
	}
}
