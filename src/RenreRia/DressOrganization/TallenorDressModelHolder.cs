/*
 * The component on the main object of a model asset bundle: the model to copy onto the character
 * (a skinned mesh whose local transform is kept) and the names of the character's bones its mesh
 * is bound to, in order.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
public class TallenorDressModelHolder : MonoBehaviour
{
    public GameObject model;
    public string[] boneNames;
}

}
