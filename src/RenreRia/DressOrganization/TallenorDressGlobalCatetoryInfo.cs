/*
 * A style category (longdress, hair, ...): the slot its items occupy unless their asset names
 * another, its weight when the photo scene picks backgrounds, the chance that a random dress
 * leaves it out, the idle animations it allows, and where the camera focuses while it is edited
 * (position, scale of the content, angle).
 */
using System;
using UnityEngine;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressGlobalCatetoryInfo
{
    public string name;
    public string linkedSlot;
    public int weight;
    public float optionalProbability;
    public string[] specAnims;

    public Vector3 focusPos;
    public float focusScale = 1f;
    public float focusAngle;
}

}
