/*
 * Stores the texture from a finished download under a reference count, and UseTexture and
 * UnuseTexture must be called in pairs. Cleanup drops the texture only when the count is zero,
 * after which the base can mark the record for re-download.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class TallenorTextureRefData : TallenorAssetRefData
{
	public TallenorTextureRefData(string pUrl, int pVersion)
		: base(pUrl, pVersion)
	{
		this.mRCTexture = null;
	}

	protected override void ObtainDatasFromWWW(WWW pWWW)
	{
		base.ObtainDatasFromWWW(pWWW);
		this.mRCTexture = new TallenorRCObject<Texture2D>(pWWW.texture);
	}

	protected override bool HasUsingDatas
	{
		get {
			if(this.mRCTexture != null && this.mRCTexture.hasReferences) {
				return true;
			}

			return base.HasUsingDatas;
		}
	}

	protected override void CleanUnusedDatas()
	{
		if(this.mRCTexture != null && !this.mRCTexture.hasReferences) {
			this.mRCTexture = null;
		}

		base.CleanUnusedDatas();
	}

	public Texture2D UseTexture()
	{
		// This is null before the download completes, or after cleanup has released the texture.
		if(this.mRCTexture == null) {
			return null;
		}

		this.mRCTexture.Reference();

		return this.mRCTexture.ObjectEnerty;
	}

	public void UnuseTexture()
	{
		if(this.mRCTexture == null) {
			return;
		}

		this.mRCTexture.Unreference();
	}

	protected TallenorRCObject<Texture2D> mRCTexture;
}
