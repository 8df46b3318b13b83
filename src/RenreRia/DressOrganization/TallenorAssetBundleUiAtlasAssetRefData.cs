/*
 * A UI atlas asset bundle that holds the icons of an icon pack.
 */
namespace RenreRia.DressOrganization
{
public class TallenorAssetBundleUiAtlasAssetRefData : TallenorAssetBundleAssetRefData<UIAtlas>
{
    public TallenorAssetBundleUiAtlasAssetRefData(string pUrl, int pVersion)
        : base(pUrl, pVersion)
    {
    }
}

}
