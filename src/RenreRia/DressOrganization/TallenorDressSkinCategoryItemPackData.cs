/*
 * The skins of every skin pack.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressSkinCategoryItemPackData : TallenorDressCategoryItemPackData
{
    public TallenorDressSkinCategoryItemPackData()
    {
    }
}

}
