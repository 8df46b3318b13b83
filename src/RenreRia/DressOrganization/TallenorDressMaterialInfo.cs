/*
 * How a model item's material is made: the material bundle (named after the shader), the
 * properties every skin gets, and per skin (skinNames and skinPropertyInfos side by side) the
 * properties of that skin.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressMaterialInfo
{
    public string shaderName;
    public TallenorDressMaterialPropertyInfo commonPropertyInfo;
    public string[] skinNames;
    public TallenorDressMaterialPropertyInfo[] skinPropertyInfos;
}

}
