/*
 * A skin pack: the skins the character can switch between.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressSkinPackInfo : TallenorDressIconPackInfo
{
    public TallenorDressSkinItemInfo[] items;
}

}
