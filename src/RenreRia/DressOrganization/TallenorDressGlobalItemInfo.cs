/*
 * One entry of the global info's lists: a pack or a background, found under path, read from the
 * app's own assets when embedded (always reloaded) or else downloaded and cached by version.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressGlobalItemInfo
{
    public int id;
    public string name;
    public string path;
    public int version;
    public bool embedded;
}

}
