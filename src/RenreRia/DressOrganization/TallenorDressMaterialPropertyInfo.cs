/*
 * Material properties set on a dress material, as arrays side by side: texture properties with
 * the texture bundles and anisotropic levels, color properties with their colors, and float
 * properties with their values.
 */
using System;
using UnityEngine;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressMaterialPropertyInfo
{
    public string[] texturePropertys;
    public string[] textures;
    public int[] textureAnisoLevels;

    public string[] colorePropertys;
    public Color[] coloreValues;

    public string[] floatPropertys;
    public float[] floatValues;
}

}
