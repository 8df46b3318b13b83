/*
 * A dress item at run time: beside the icon item data, the model pack bundle, model item and model
 * asset it wears, and the suits it belongs to (null when none). The controller tells the suits
 * when the item is put on or taken off.
 */
using System.Collections.Generic;

namespace RenreRia.DressOrganization
{
public class TallenorDressStyleCategoryItemData : TallenorDressIconCategoryItemData
{
    public TallenorDressModelPackBundleRefData linkedModelPackBundleData;
    public TallenorDressModelItemInfo linkedModelItemInfo;
    public TallenorDressModelAssetInfo linkedAssetItemInfo;
    public List<TallenorDressSuitData> linkedSuitDatas;

    public TallenorDressStyleItemInfo StyleItemInfo
    {
        get
        {
            return (TallenorDressStyleItemInfo)itemInfo;
        }
    }

    // Whether the item's material has properties of its own for the skin.
    public bool ContainSkin(string pSkinName)
    {
        if (linkedModelItemInfo == null || linkedModelItemInfo.materialInfo == null) {
            return false;
        }

        string[] tSkinNames = linkedModelItemInfo.materialInfo.skinNames;
        if (tSkinNames == null) {
            return false;
        }

        foreach (string tSkinName in tSkinNames) {
            if (tSkinName == pSkinName) {
                return true;
            }
        }
        return false;
    }

    public void LinkedSuitsDressed(bool pDressed)
    {
        if (linkedSuitDatas == null) {
            return;
        }

        foreach (TallenorDressSuitData tSuitData in linkedSuitDatas) {
            tSuitData.ItemDressed(this, pDressed);
        }
    }
}

}
