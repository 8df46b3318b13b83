/*
 * The items of one style category, with the category's info.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressStyleCategoryItemPackData : TallenorDressCategoryItemPackData
{
    private TallenorDressGlobalCatetoryInfo mInfo;

    public TallenorDressStyleCategoryItemPackData(TallenorDressGlobalCatetoryInfo pInfo)
    {
        mInfo = pInfo;
    }

    public TallenorDressGlobalCatetoryInfo Info
    {
        get
        {
            return mInfo;
        }
    }
}

}
