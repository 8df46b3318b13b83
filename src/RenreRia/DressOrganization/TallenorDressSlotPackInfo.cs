/*
 * A slot pack: the named slots (body places and their layers) that categories and model assets
 * occupy.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressSlotPackInfo : TallenorDressPackInfoBase
{
    public TallenorDressSlotItemInfo[] items;
}

}
