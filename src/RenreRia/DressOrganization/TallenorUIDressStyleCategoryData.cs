/*
 * A category button for style items: its item packs are the asset manager's style categories that
 * it names (those that exist).
 */
using System.Collections.Generic;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
/// <summary>
/// Builds a new list on each read: for every name in Categories, in order, it asks the asset
/// manager's shared instance for that style category and keeps the non-null results. With no
/// category names the list is empty, so ShouldShowInPanel is false. The constructor accepts only a
/// frame sprite button's data for the button's look.
/// </summary>
public class TallenorUIDressStyleCategoryData : TallenorUIDressCategoryData
{
    public TallenorUIDressStyleCategoryData(string pName, TallenorUIFrameSpriteButtonData pUIItemData, string[] pCategories)
        : base(pName, pUIItemData, pCategories)
    {
    }

    public override List<TallenorDressCategoryItemPackData> CategoryItemPackDatas
    {
        get
        {
            List<TallenorDressCategoryItemPackData> tPackDatas = new List<TallenorDressCategoryItemPackData>();
            if (Categories == null) {
                return tPackDatas;
            }

            TallenorDressAssetManager tAssetManager = TallenorDressAssetManager.SharedManager;
            foreach (string tCategory in Categories) {
                TallenorDressStyleCategoryItemPackData tPackData = tAssetManager.StyleCategoryData(tCategory);
                if (tPackData != null) {
                    tPackDatas.Add(tPackData);
                }
            }
            return tPackDatas;
        }
    }
}

}
