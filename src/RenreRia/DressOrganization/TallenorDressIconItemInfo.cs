/*
 * The part of a style or skin item that the dress panel shows: its name (the key of the item
 * everywhere), the sprite of its icon and the UI atlas bundle that holds that sprite.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressIconItemInfo
{
    public string name;
    public string icon;
    public string iconInUiAtlas;
}

}
