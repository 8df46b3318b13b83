/*
 * Base for dress pack bundles: after the WWW download it keeps the bundle's main asset as the pack
 * info. It also holds the asset manager whose shared dictionaries the subclasses fill.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
	public class TallenorDressPackInfoBaseBundleRefData : TallenorAssetBundleRefData
	{
		protected TallenorDressAssetManager mAssetManager = null;
		
		private TallenorDressPackInfoBase mPackInfo = null;
		
		public TallenorDressPackInfoBaseBundleRefData(TallenorDressAssetManager pAssetManager, 
		                                          string pUrl, 
		                                          int pVersion) 
			: base(pUrl, pVersion)
		{
			mAssetManager = pAssetManager;
			
			mPackInfo = null;
		}

		protected override void ObtainDatasFromWWW (WWW pWWW)
		{
			base.ObtainDatasFromWWW (pWWW);

			// This is read after the base handling; a main asset not derived from
			// TallenorDressPackInfoBase throws InvalidCastException.
			mPackInfo = (TallenorDressPackInfoBase)mAssetBundle.mainAsset;
		}
		
		protected override bool HasUsingDatas
		{
			get
			{
				if (mPackInfo != null)
				{
					return true;
				}
				
				return base.HasUsingDatas;
			}
		}
		
		public TallenorDressPackInfoBase PackInfo
		{
			get
			{
				return mPackInfo;
			}
		}
	}
}
