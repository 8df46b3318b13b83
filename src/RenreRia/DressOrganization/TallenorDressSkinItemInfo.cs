/*
 * A skin of a skin pack; a basic skin may be the character's skin at start.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressSkinItemInfo : TallenorDressIconItemInfo
{
    public bool isBasic;
}

}
