/*
 * Store product record: the base constructor takes the shared product fields, and this type keeps
 * one extra string, obtainedTitle, set in the constructor.
 */
using RenreRia.GlobalCommon;


		class GameStoreProductItemData : TallenorStoreProductItemData
		{
			public GameStoreProductItemData(string pPrefix, string pBundleId, string pTitle, TallenorUIWidgetData pUiData, string pUiPreviewTexture, TallenorStoreProductItemContentBaseData[] pContents, string pObtainedTitle)
			:base(pPrefix, pBundleId, pTitle, pUiData, pUiPreviewTexture, pContents)
			{
				this.obtainedTitle = pObtainedTitle;
			}
			
			public string obtainedTitle;
		}
