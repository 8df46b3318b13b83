/*
 * A material asset bundle of a model pack, shared by the items drawn with that shader.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
public class TallenorAssetBundleMaterialAssetRefData : TallenorAssetBundleAssetRefData<Material>
{
    public TallenorAssetBundleMaterialAssetRefData(string pUrl, int pVersion)
        : base(pUrl, pVersion)
    {
    }
}

}
