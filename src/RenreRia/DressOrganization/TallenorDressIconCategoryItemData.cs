/*
 * An item of a category at run time: its info, the icon pack bundle it came from (for its icon
 * atlas and its pack), the icon widget that shows it now (if any), and the slot it occupies.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressIconCategoryItemData
{
    public TallenorDressIconItemInfo itemInfo;
    public TallenorDressIconPackBundleRefData linkedIconPackBundleData;
    public ITallenorUIDressIconWidget linkedUiIconItem;
    public TallenorDressSlotItemInfo linkedSlotItemInfo;
}

}
