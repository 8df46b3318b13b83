/*
 * Extends the asset bundle record so it pulls one typed object from the bundle's main asset and
 * hands it out under a reference count. The count keeps the bundle loaded. The base cleanup
 * unloads the bundle only when HasUsingDatas is false, and this class drops its object first once
 * nobody holds it.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class TallenorAssetBundleAssetRefData<T> : TallenorAssetBundleRefData where T : Object
{
	public TallenorAssetBundleAssetRefData(string pUrl, int pVersion)
		: base(pUrl, pVersion)
	{
		this.mRCAssetObject = null;
	}

	protected override void ObtainDatasFromWWW(WWW pWWW)
	{
		base.ObtainDatasFromWWW(pWWW);
		this.mAssetBundle = pWWW.assetBundle;
		if(this.mAssetBundle == null) {
			UnityEngine.Debug.LogWarning("AssetBundleAssetRefData<" + typeof(T) + ">->ObtainDatasFromWWW: can NOT got assetbundle.");
		} else if(this.mAssetBundle.mainAsset == null) {
			UnityEngine.Debug.LogWarning("AssetBundleAssetRefData<" + typeof(T) + ">->ObtainDatasFromWWW: can NOT got main asset in assetbundle (" + this.mAssetBundle.name + ").");
		} else {
			T localObject = null;
			// A main asset of type T is used directly. A GameObject main asset yields its
			// component of type T, but only when T is a Component subclass.
			if(this.mAssetBundle.mainAsset as T != null) {
				localObject = (T)this.mAssetBundle.mainAsset;
			} else if(this.mAssetBundle.mainAsset as GameObject != null && typeof(T).IsSubclassOf(typeof(Component))) {
				GameObject localGameObject = (GameObject)this.mAssetBundle.mainAsset;
				localObject = localGameObject.GetComponent(typeof(T)) as T;
			}

			if(localObject == null) {
				UnityEngine.Debug.LogWarning("AssetBundleAssetRefData<T>->ObtainDatasFromWWW: can NOT got object enerty<" + typeof(T) + "> in assetbundle (" + this.mAssetBundle.name + ").");
			} else {
				this.mRCAssetObject = new TallenorRCObject<T>(localObject);
			}
		}
	}

	protected override bool HasUsingDatas
	{
		get {
			if(this.mRCAssetObject != null && this.mRCAssetObject.hasReferences) {
				return true;
			}

			return base.HasUsingDatas;
		}
	}

	protected override void CleanUnusedDatas()
	{
		// Dropping the holder before calling the base lets the base's HasUsingDatas check come out
		// false, so the bundle is unloaded in the same pass.
		if(this.mRCAssetObject != null && !this.mRCAssetObject.hasReferences) {
			this.mRCAssetObject = null;
		}

		base.CleanUnusedDatas();
	}

	public T UseAsset()
	{
		if(this.mRCAssetObject == null) {
			return default(T);
		}

		// Each call counts one use and must be matched by UnuseAsset; otherwise cleanup never
		// releases the object or its bundle.
		this.mRCAssetObject.Reference();

		return this.mRCAssetObject.ObjectEnerty;
	}

	public void UnuseAsset()
	{
		if(this.mRCAssetObject == null) {
			return;
		}

		this.mRCAssetObject.Unreference();
	}

	protected TallenorRCObject<T> mRCAssetObject;
}
