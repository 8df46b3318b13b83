/*
 * The main asset of every dress info bundle (the global info and the style, skin, slot and model
 * packs). TallenorDressPackInfoBaseBundleRefData casts the bundle's main asset to it and the asset
 * manager casts it on to the kind of pack it asked for. The pack's name is the object's name.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
public class TallenorDressPackInfoBase : ScriptableObject
{
}

}
