/*
 * A model pack: its model items (an asset with a material) and its model assets (a skinned mesh
 * bundle, or an additional item drawn into the material of another asset).
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressModelPackInfo : TallenorDressPackInfoBase
{
    public TallenorDressModelItemInfo[] items;
    public TallenorDressModelAssetInfo[] assets;
}

}
