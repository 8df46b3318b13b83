/*
 * A button of the dress panel's category bar: its name (the key GameData registers it under), the
 * look of its button, the categories whose items it shows and their item packs. It is shown in
 * the panel when any of those packs has items.
 */
using System.Collections.Generic;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
public abstract class TallenorUIDressCategoryData
{
    private string mName;
    private TallenorUIWidgetData mUIItemData;
    private string[] mCategories;

    protected TallenorUIDressCategoryData(string pName, TallenorUIWidgetData pUIItemData, string[] pCategories)
    {
        mName = pName;
        mUIItemData = pUIItemData;
        mCategories = pCategories;
    }

    public string Name
    {
        get
        {
            return mName;
        }
    }

    public TallenorUIWidgetData UIItemData
    {
        get
        {
            return mUIItemData;
        }
    }

    public string[] Categories
    {
        get
        {
            return mCategories;
        }
    }

    public bool IsNew
    {
        get;
        set;
    }

    public abstract List<TallenorDressCategoryItemPackData> CategoryItemPackDatas
    {
        get;
    }

    public bool ShouldShowInPanel
    {
        get
        {
            foreach (TallenorDressCategoryItemPackData tPackData in CategoryItemPackDatas) {
                if (tPackData.ItemDatas.Count > 0) {
                    return true;
                }
            }
            return false;
        }
    }
}

}
