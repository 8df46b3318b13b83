/*
 * The global dress info, the first bundle the asset manager loads. It lists every pack of each
 * kind and every background (an embedded one is read from the app's own assets, any other from
 * the base URL of its kind), and the style categories with their slots, weights and focus.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressGlobalInfo : TallenorDressPackInfoBase
{
    public string stylePackBaseUrl;
    public string modelPackBaseUrl;
    public string skinPackBaseUrl;
    public string slotPackBaseUrl;
    public string bgBaseUrl;

    public TallenorDressGlobalItemInfo[] stylePackInfos;
    public TallenorDressGlobalItemInfo[] modelPackInfos;
    public TallenorDressGlobalItemInfo[] skinPackInfos;
    public TallenorDressGlobalItemInfo[] slotPackInfos;
    public TallenorDressGlobalItemInfo[] bgInfos;

    public TallenorDressGlobalCatetoryInfo[] categoryInfos;
}

}
