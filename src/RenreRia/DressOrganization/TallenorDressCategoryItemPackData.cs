/*
 * The items of one category at run time, by item name, and the slot the category occupies (null
 * when it occupies none).
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.DressOrganization
{
public class TallenorDressCategoryItemPackData
{
    private Dictionary<string, TallenorDressIconCategoryItemData> mItemDatas = new Dictionary<string, TallenorDressIconCategoryItemData>();

    public Dictionary<string, TallenorDressIconCategoryItemData> ItemDatas
    {
        get
        {
            return mItemDatas;
        }
    }

    public TallenorDressSlotItemInfo LinkedSlotItemInfo
    {
        get;
        set;
    }

    // Makes the run time data of an item of the icon pack and adds it under the item's name.
    public T AddItemData<T>(TallenorDressIconItemInfo pItemInfo, TallenorDressIconPackBundleRefData pIconPackBundleData) where T : TallenorDressIconCategoryItemData, new()
    {
        T tItemData = new T();
        tItemData.itemInfo = pItemInfo;
        tItemData.linkedIconPackBundleData = pIconPackBundleData;

        if (mItemDatas.ContainsKey(pItemInfo.name)) {
            Debug.LogWarning(this.GetType() + "->AddItemData: item [" + pItemInfo.name + "] already EXISTS, the new one replaces it!");
        }
        mItemDatas[pItemInfo.name] = tItemData;

        return tItemData;
    }
}

}
