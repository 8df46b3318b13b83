/*
 * A style pack: its dress items, the model packs they come from, the backgrounds the photo scene
 * prefers when this pack weighs most in what is worn, and, at run time, the "newly unlocked" flags
 * of its items (one bit per item id, kept by the asset manager in PlayerPrefs).
 */
using System;

namespace RenreRia.DressOrganization
{
public class TallenorDressStylePackInfo : TallenorDressIconPackInfo
{
    public TallenorDressStyleItemInfo[] items;
    public string[] modelPacks;
    public string[] prioBgs;

    [NonSerialized]
    public byte[] itemNewFlags;
}

}
