/*
 * A skin at run time: beside the icon item data, the worn style items that use the skin, by item
 * name, while it is the character's skin.
 */
using System.Collections.Generic;

namespace RenreRia.DressOrganization
{
public class TallenorDressSkinCategoryItemData : TallenorDressIconCategoryItemData
{
    private Dictionary<string, TallenorDressStyleCategoryItemData> mUsingStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();

    public TallenorDressSkinItemInfo SkinItemInfo
    {
        get
        {
            return (TallenorDressSkinItemInfo)itemInfo;
        }
    }

    public void UseByStyleItem(string pItemName, TallenorDressStyleCategoryItemData pItemData)
    {
        mUsingStyleItemDatas[pItemName] = pItemData;
    }

    public void UnuseByStyleItem(string pItemName)
    {
        mUsingStyleItemDatas.Remove(pItemName);
    }
}

}
