/*
 * A model asset of a model pack. A main asset is a skinned mesh bundle of the same name; an
 * additional asset has no mesh of its own and is drawn into the material of the main asset it
 * names in linkedAsset. linkedSlot overrides the slot of its category. When one of the assets in
 * OffsetLinkAsset is worn too, the material's "_PosOffset" is set to the matching entry of Offsets.
 */
using System;
using UnityEngine;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressModelAssetInfo
{
    public string name;
    public string linkedSlot;
    public bool isAdditional;
    public string linkedAsset;
    public string[] OffsetLinkAsset;
    public Vector4[] Offsets;
}

}
