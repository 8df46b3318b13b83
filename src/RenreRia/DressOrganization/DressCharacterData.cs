/*
 * The dress state of one character for TallenorDressController, which copies these references
 * into its own fields while the character is the one being dressed. Made for a character, it
 * starts with nothing worn and a random basic skin; it gives the character an idle animation
 * player (the one it already has, if any) and, from the shadow prefab, a shadow that follows the
 * root bone.
 */
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
public class DressCharacterData
{
    public TallenorRoleIdleAnimationPlayer characterAnimPlayer;
    public TallenorSceneObjectShadow characterShadow;

    /// <summary>
    /// The current worn items, plus the items waiting to be added, removed or have their skin
    /// switched; all start empty.
    /// </summary>
    public Dictionary<string, TallenorDressStyleCategoryItemData> currStyleItemDatas;
    public Dictionary<string, TallenorDressStyleCategoryItemData> willAddedStyleItemDatas;
    public Dictionary<string, TallenorDressStyleCategoryItemData> willRemovedStyleItemDatas;
    public Dictionary<string, TallenorDressStyleCategoryItemData> willSwitchedSkinStyleItemDatas;
    public Dictionary<string, TallenorOneToNObjectHolder<string>> currMainAdditionalItemMaps;
    /// <summary>
    /// Renderers of dressed items, keyed by string like the dictionaries above.
    /// </summary>
    public Dictionary<string, SkinnedMeshRenderer> dressedSytleItemLinkedRenderers;

    public TallenorDressSkinCategoryItemData currSkinItemData;
    /// <summary>
    /// Null while no skin switch is waiting.
    /// </summary>
    public TallenorDressSkinCategoryItemData willSwitchedSkinItemData;

    public DressCharacterData(Transform pCharacterTrans, string pRootBoneName, GameObject pShadowPrefab)
    {
        currStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
        willAddedStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
        willRemovedStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
        willSwitchedSkinStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
        currMainAdditionalItemMaps = new Dictionary<string, TallenorOneToNObjectHolder<string>>();
        dressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();

        currSkinItemData = TallenorDressAssetManager.SharedManager.DressRandomInitSkinItemData;
        willSwitchedSkinItemData = null;

        // Reuses the idle animation player the character already has; only a character without one
        // gets a new one.
        characterAnimPlayer = pCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
        if (characterAnimPlayer == null) {
            characterAnimPlayer = pCharacterTrans.gameObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
        }

        characterShadow = null;
        if (pShadowPrefab != null) {
            // An empty or unmatched bone name makes the character itself the root.
            Transform tRootBoneTrans = FindChildByName(pCharacterTrans, pRootBoneName);
            if (tRootBoneTrans == null) {
                tRootBoneTrans = pCharacterTrans;
            }

            GameObject tShadowObj = Object.Instantiate(pShadowPrefab);
            // The shadow goes under the root bone's parent; for example, with bone "doll Pelvis"
            // under "character", the shadow goes under "character". If the chosen root has no
            // parent, it goes under the character.
            tShadowObj.transform.parent = (tRootBoneTrans.parent != null) ? tRootBoneTrans.parent : pCharacterTrans;
            // The prefab's local position, rotation and scale are copied after parenting, so they
            // apply relative to the new parent.
            tShadowObj.transform.localPosition = pShadowPrefab.transform.localPosition;
            tShadowObj.transform.localRotation = pShadowPrefab.transform.localRotation;
            tShadowObj.transform.localScale = pShadowPrefab.transform.localScale;

            characterShadow = tShadowObj.GetComponent<TallenorSceneObjectShadow>();
            if (characterShadow == null) {
                characterShadow = tShadowObj.AddComponent<TallenorSceneObjectShadow>();
            }
            // The shadow follows the root bone and not the character's root object.
            characterShadow.followingRootTrans = tRootBoneTrans;
        }
    }

    private static Transform FindChildByName(Transform pTrans, string pName)
    {
        if (string.IsNullOrEmpty(pName)) {
            return null;
        }
        // Searches inactive objects too, and the character's own transform; the first name match
        // is returned.
        foreach (Transform tTrans in pTrans.GetComponentsInChildren<Transform>(true)) {
            if (tTrans.name == pName) {
                return tTrans;
            }
        }
        return null;
    }
}

}
