/*
 * Unlocks a dress icon by playing a rewarded video and, on success, plays a particle effect on the
 * icon. ShowRewardAdsUnlockItem stores the icon and the effect prefab in fields that the video
 * callback reads later. A second request made before that callback overwrites the first. Every
 * icon in the same grid refreshes its lock state whether the video succeeded or not.
 */
using UnityEngine;
using System.Collections;

using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

public class GameUnlockStyleItemController : MonoBehaviour
{
    GameUIDressIconSpriteButton mUnlockItemButton = null;
    GameObject mUnlockEffectObjectPrefab = null;

    public void ShowRewardAdsUnlockItem(GameUIDressIconSpriteButton pItem, GameObject pUnlockEffectPrefab)
    {
        if (pItem == null) return;

        mUnlockItemButton = pItem;
        mUnlockEffectObjectPrefab = pUnlockEffectPrefab;

        StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo(OnDressIconVideoPlayFinished));
    }

    void OnDressIconVideoPlayFinished(bool pSuccess)
    {
        if (mUnlockItemButton == null) return;

        // Refreshes every icon in the grid, including the chosen one, on both success and failure.
        UIGrid grid = mUnlockItemButton.GetComponentInParent<UIGrid>();
        if (grid != null)
        {
            GameUIDressIconSpriteButton[] otherItems = grid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
            foreach (GameUIDressIconSpriteButton item in otherItems)
            {
                item.UpdateLockFlag();
            }
        }

        if (pSuccess)
        {
            // On success the icon is unlocked on screen, and its model item is recorded with the
            // dress controller as a reward unlock.
            mUnlockItemButton.Locked = false;
            
            TallenorDressStyleCategoryItemData itemData = (TallenorDressStyleCategoryItemData)mUnlockItemButton.ItemData;
            TallenorDressController.SharedController.AddRewardUnlockDressItem(itemData.StyleItemInfo.modelItem);

			StartCoroutine(DressShowUnlockEffect(mUnlockItemButton, 2f));
        }

        // Cleared so that a repeated or late callback returns early.
        mUnlockItemButton = null;
    }

	IEnumerator DressShowUnlockEffect (GameUIDressIconSpriteButton pIconItem, float pDuration)
	{
		if (mUnlockEffectObjectPrefab == null) {
			Debug.LogWarning ("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
			yield break;
		}

        if (pIconItem == null) yield break;

        // Stops and destroys any particle system already under the icon, with its sound, so that
        // effects don't stack.
        ParticleSystem oldEffects = pIconItem.GetComponentInChildren<ParticleSystem>();
        if (oldEffects != null)
        {
            oldEffects.Stop();
            if (oldEffects.GetComponent<AudioSource>() != null)
            {
                oldEffects.GetComponent<AudioSource>().Stop();
            }
            Destroy(oldEffects.gameObject);
        }

        GameObject effectObj = GameObject.Instantiate(mUnlockEffectObjectPrefab) as GameObject;
        if (effectObj != null)
        {
            // Attaches the effect to the icon at its local origin, with no rotation and unit
            // scale.
            effectObj.transform.parent = pIconItem.transform;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localRotation = Quaternion.identity;
            effectObj.transform.localScale = Vector3.one;
        }

        ParticleSystem unlockEffect = effectObj != null ? effectObj.GetComponentInChildren<ParticleSystem>() : null;

		if (unlockEffect == null) {
			Debug.LogWarning ("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
			yield break;
		}

		if (unlockEffect.GetComponent<AudioSource>() != null)
		{
			unlockEffect.GetComponent<AudioSource>().Play();
		}

		unlockEffect.Play ();

		// After pDuration seconds (2 from the unlock callback), stops the effect and its sound and
		// destroys the effect's GameObject.
		yield return new WaitForSeconds (pDuration);

		unlockEffect.Stop ();

		if (unlockEffect.GetComponent<AudioSource>() != null)
		{
			unlockEffect.GetComponent<AudioSource>().Stop();
		}

        Destroy(unlockEffect.gameObject);
	}
}
