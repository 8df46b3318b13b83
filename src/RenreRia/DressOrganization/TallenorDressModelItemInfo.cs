/*
 * A model item of a model pack: the model asset it shows and the material it is drawn with.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressModelItemInfo
{
    public string name;
    public string assetName;
    public TallenorDressMaterialInfo materialInfo;
}

}
