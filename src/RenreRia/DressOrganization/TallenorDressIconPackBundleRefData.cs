/*
 * Wraps a downloaded icon pack bundle and lazily creates UI atlas bundle entries in the asset
 * manager's LoadedUiAtlasBundleDatas, keyed by atlas name. IsUiAtlasLoaded must run for a name
 * before UseUiAtlas or UnuseUiAtlas can reach it; until then UseUiAtlas returns null and
 * UnuseUiAtlas does nothing.
 */
using UnityEngine;
using System.IO;

namespace RenreRia.DressOrganization
{
	public class TallenorDressIconPackBundleRefData : TallenorDressPackInfoBaseBundleRefData
	{
		private int mId;
		
		public TallenorDressIconPackBundleRefData(TallenorDressAssetManager pAssetManager,
		                                      string pUrl, 
		                                      int pVersion,
											  int pPackId)
			: base(pAssetManager, pUrl, pVersion)
		{
			mId = pPackId;
		}
		
		protected override bool HasUsingDatas
		{
			get
			{
				if (base.HasUsingDatas)
				{
					return true;
				}
				
				return false;
			}
		}
		
		public int PackId 
		{
			get
			{
				return mId;
			}
		}
		
		public TallenorDressIconPackInfo IconPackInfo
		{
			get
			{
				// This is an explicit cast, so a null PackInfo stays null and a pack info of
				// another type throws InvalidCastException.
				return (TallenorDressIconPackInfo)PackInfo;
			}
		}
		
		public bool IsUiAtlasLoaded(string pName)
		{
			if (IsDownloaded == false)
			{
				return false;
			}
			
			if (IconPackInfo.iconAtlases == null)
			{
				return false;
			}

			TallenorAssetBundleAssetRefData<UIAtlas> ls_UiAtlasRefData = null;
			if (mAssetManager.LoadedUiAtlasBundleDatas.ContainsKey(pName) == false)
			{
				// The atlas file sits beside the pack file: a url of "x/y/pack" and the name
				// "main" give "x/y/main" plus the atlas extension.
				string ls_FilePath = Path.GetDirectoryName(mUrl) + "/" + pName;
				ls_FilePath += TallenorDressAssetHelper.DressBundleUiAtlasExtension;
				
				ls_UiAtlasRefData = new TallenorAssetBundleUiAtlasAssetRefData(ls_FilePath, mVersion);
				
				// The entry is registered once per name on the manager, so later calls with any
				// ref data sharing that manager reuse it.
				mAssetManager.LoadedUiAtlasBundleDatas.Add(pName, ls_UiAtlasRefData);
			}
			else
			{
				ls_UiAtlasRefData = mAssetManager.LoadedUiAtlasBundleDatas[pName];
			}
			
			return ls_UiAtlasRefData.IsDownloaded;
		}
		
		public UIAtlas UseUiAtlas(string pName)
		{
			if (mAssetManager.LoadedUiAtlasBundleDatas.ContainsKey(pName) == false)
			{
				return null;
			}
			
			return mAssetManager.LoadedUiAtlasBundleDatas[pName].UseAsset();
		}
		
		public void UnuseUiAtlas(string pName)
		{
			if (mAssetManager.LoadedUiAtlasBundleDatas.ContainsKey(pName) == false)
			{
				return;
			}
			
			mAssetManager.LoadedUiAtlasBundleDatas[pName].UnuseAsset();
		}
	}
}
