/*
 * Keeps the AssetBundle from a finished download. During cleanup, it unloads the bundle together
 * with the objects loaded from it, but only when no subclass reports data in use.
 */
using UnityEngine;

public class TallenorAssetBundleRefData : TallenorAssetRefData
{
	public TallenorAssetBundleRefData(string pUrl, int pVersion)
		: base(pUrl, pVersion)
	{
		this.mAssetBundle = null;
	}

	protected override void ObtainDatasFromWWW(WWW pWWW)
	{
		base.ObtainDatasFromWWW(pWWW);
		this.mAssetBundle = pWWW.assetBundle;
	}

	protected override void CleanUnusedDatas()
	{
		if(!this.HasUsingDatas) {
			if(this.mAssetBundle != null) {
				this.mAssetBundle.Unload(true);
				this.mAssetBundle = null;
			}
		}

		base.CleanUnusedDatas();
	}

	protected AssetBundle mAssetBundle;
}
