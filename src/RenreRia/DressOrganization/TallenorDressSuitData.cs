/*
 * A suit of a style pack: the items that name it in inSuits. It counts as dressed when every one
 * of its items is worn.
 */
using System.Collections.Generic;

namespace RenreRia.DressOrganization
{
public class TallenorDressSuitData
{
    private List<TallenorDressStyleCategoryItemData> mItemDatas = new List<TallenorDressStyleCategoryItemData>();
    private HashSet<TallenorDressStyleCategoryItemData> mDressedItemDatas = new HashSet<TallenorDressStyleCategoryItemData>();

    public TallenorDressSuitData(string pName)
    {
    }

    public bool AllItemIsDressed
    {
        get
        {
            if (mItemDatas.Count <= 0) {
                return false;
            }
            foreach (TallenorDressStyleCategoryItemData tItemData in mItemDatas) {
                if (!mDressedItemDatas.Contains(tItemData)) {
                    return false;
                }
            }
            return true;
        }
    }

    public void AddItem(TallenorDressStyleCategoryItemData pItemData)
    {
        if (mItemDatas.Contains(pItemData)) {
            return;
        }
        mItemDatas.Add(pItemData);

        if (pItemData.linkedSuitDatas == null) {
            pItemData.linkedSuitDatas = new List<TallenorDressSuitData>();
        }
        pItemData.linkedSuitDatas.Add(this);
    }

    // Called by the item when it is put on or taken off.
    internal void ItemDressed(TallenorDressStyleCategoryItemData pItemData, bool pDressed)
    {
        if (pDressed) {
            mDressedItemDatas.Add(pItemData);
        }
        else {
            mDressedItemDatas.Remove(pItemData);
        }
    }
}

}
