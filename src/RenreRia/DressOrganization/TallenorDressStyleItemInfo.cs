/*
 * A dress item of a style pack: its id in the pack (the bit of its "new" flag), its category, the
 * model item it wears (model pack and item name), whether it is a basic item (one of them per
 * category is put on at start), the suits it belongs to, and the idle animations it allows.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressStyleItemInfo : TallenorDressIconItemInfo
{
    public int id;
    public string category;
    public string modelPack;
    public string modelItem;
    public bool isBasic;
    public string[] inSuits;
    public string[] specAnims;
}

}
