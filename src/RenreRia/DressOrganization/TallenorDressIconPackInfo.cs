/*
 * A pack whose items show an icon in the dress panel: the names of the UI atlas bundles that hold
 * its icons (each beside the pack's bundle).
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressIconPackInfo : TallenorDressPackInfoBase
{
    public string[] iconAtlases;
}

}
