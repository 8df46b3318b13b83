/*
 * Wraps a downloaded model pack bundle and exposes three name-keyed asset kinds: models, materials
 * and textures, each held in its own dictionary on the shared asset manager. For each kind, the
 * Is...Loaded method creates and registers an entry the first time a name is asked for. It builds
 * the entry's file path next to the pack's url and reports whether that entry is downloaded. The
 * Use and Unuse methods only look entries up, so for a name never passed to the matching
 * Is...Loaded they return null or do nothing.
 */
using UnityEngine;
using System;
using System.IO;

namespace RenreRia.DressOrganization
{
	public class TallenorDressModelPackBundleRefData : TallenorDressPackInfoBaseBundleRefData
	{
		public TallenorDressModelPackBundleRefData(TallenorDressAssetManager pAssetManager,
		                                       string pUrl, 
		                                       int pVersion)
			: base(pAssetManager, pUrl, pVersion)
		{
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
		
		public TallenorDressModelPackInfo ModelPackInfo
		{
			get
			{
				return (TallenorDressModelPackInfo)PackInfo;
			}
		}
		
		public bool IsModelLoaded(string pName)
		{
			// Returns false before the pack itself is downloaded, without registering anything;
			// after that, the first call for a name creates and stores its entry.
			if (IsDownloaded == false)
			{
				return false;
			}
			
			TallenorAssetBundleAssetRefData<TallenorDressModelHolder> ls_ModelRefData = null;
			if (mAssetManager.LoadedModelBundleDatas.ContainsKey(pName) == false)
			{
				// For the url "d/pack" and the name "boots", the path is "d/boots" plus the model
				// extension.
				string ls_FilePath = Path.GetDirectoryName(mUrl) + "/" + pName + TallenorDressAssetHelper.DressBundleModelExtension;
				
				ls_ModelRefData = new TallenorAssetBundleAssetRefData<TallenorDressModelHolder>(ls_FilePath, mVersion);
				
				mAssetManager.LoadedModelBundleDatas.Add(pName, ls_ModelRefData);
			}
			else
			{
				ls_ModelRefData = mAssetManager.LoadedModelBundleDatas[pName];
			}
			
			return ls_ModelRefData.IsDownloaded;
		}
		
		public TallenorDressModelHolder UseModel(string pName)
		{
			if (mAssetManager.LoadedModelBundleDatas.ContainsKey(pName) == false)
			{
				return null;
			}
			
			return mAssetManager.LoadedModelBundleDatas[pName].UseAsset();
		}
		
		public void UnuseModel(string pName)
		{
			if (mAssetManager.LoadedModelBundleDatas.ContainsKey(pName) == false)
			{
				return;
			}
			
			mAssetManager.LoadedModelBundleDatas[pName].UnuseAsset();
		}
		
		public bool IsMaterialLoaded(string pName)
		{
			if (IsDownloaded == false)
			{
				return false;
			}
			
			TallenorAssetBundleAssetRefData<Material> ls_MaterialRefData = null;
			if (mAssetManager.LoadedMaterialBundleDatas.ContainsKey(pName) == false)
			{
				// Slashes and spaces become underscores in the file name only, and the dictionary
				// key stays the raw name. So "Hair/Red Dye" loads "Hair_Red_Dye" but is stored
				// under "Hair/Red Dye", and names such as "a b" and "a/b" point at the same file
				// while getting separate entries.
				string ls_Name = pName.Replace('/', '_');
				ls_Name = ls_Name.Replace(' ', '_');
				
				string ls_FilePath = Path.GetDirectoryName(mUrl) + "/" + ls_Name + TallenorDressAssetHelper.DressBundleMaterialExtension;
				
				// Materials use the dedicated TallenorAssetBundleMaterialAssetRefData type, while
				// models and textures use the generic ref data.
				ls_MaterialRefData = new TallenorAssetBundleMaterialAssetRefData(ls_FilePath, mVersion);
				
				mAssetManager.LoadedMaterialBundleDatas.Add(pName, ls_MaterialRefData);
			}
			else
			{
				ls_MaterialRefData = mAssetManager.LoadedMaterialBundleDatas[pName];
			}
			
			return ls_MaterialRefData.IsDownloaded;
		}
		
		public Material UseMaterial(string pName)
		{
			if (mAssetManager.LoadedMaterialBundleDatas.ContainsKey(pName) == false)
			{
				return null;
			}
			
			return mAssetManager.LoadedMaterialBundleDatas[pName].UseAsset();
		}
		
		public void UnuseMaterial(string pName)
		{
			if (mAssetManager.LoadedMaterialBundleDatas.ContainsKey(pName) == false)
			{
				return;
			}
			
			mAssetManager.LoadedMaterialBundleDatas[pName].UnuseAsset();
		}

		public bool IsTextureLoaded(string pName)
		{
			if (IsDownloaded == false)
			{
				return false;
			}
			
			TallenorAssetBundleAssetRefData<Texture> ls_TextureRefData = null;
			if (mAssetManager.LoadedTextureBundleDatas.ContainsKey(pName) == false)
			{
				// Texture names go into the path unchanged, unlike material names.
				string ls_FilePath = Path.GetDirectoryName(mUrl) + "/" + pName + TallenorDressAssetHelper.DressBundleTextureExtension;
				
				ls_TextureRefData = new TallenorAssetBundleAssetRefData<Texture>(ls_FilePath, mVersion);
				
				mAssetManager.LoadedTextureBundleDatas.Add(pName, ls_TextureRefData);
			}
			else
			{
				ls_TextureRefData = mAssetManager.LoadedTextureBundleDatas[pName];
			}
			
			return ls_TextureRefData.IsDownloaded;
		}
		
		public Texture UseTexture(string pName)
		{
			if (mAssetManager.LoadedTextureBundleDatas.ContainsKey(pName) == false)
			{
				return null;
			}
			
			return mAssetManager.LoadedTextureBundleDatas[pName].UseAsset();
		}
		
		public void UnuseTexture(string pName)
		{
			if (mAssetManager.LoadedTextureBundleDatas.ContainsKey(pName) == false)
			{
				return;
			}
			
			mAssetManager.LoadedTextureBundleDatas[pName].UnuseAsset();
		}
	}
}
