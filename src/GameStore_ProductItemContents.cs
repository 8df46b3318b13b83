/*
 * Four store product contents, each pairing a check of whether the player already owns its reward
 * with an action that grants it. The checks and grants read and write process-wide shared objects,
 * the dress asset manager for model packs and the game data for invitations, scenes and ads, so
 * ownership is held there rather than in these instances.
 */
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;


public class GameStoreProductItemContentDressModelPackData : TallenorStoreProductItemContentBaseData
{
    private string[] mModelPacks;
    public GameStoreProductItemContentDressModelPackData(params string[] pModelPacks)
    {
        this.mModelPacks = pModelPacks;
    }

    /// <summary>
    /// Obtained only when none of the packs is locked; a null or empty list counts as obtained, so
    /// with packs {"a","b"} and only "b" locked the loop returns false at "b".
    /// </summary>
    public override bool IsObtained()
    {
        if (this.mModelPacks != null)
        {
            TallenorDressAssetManager commonDressAssetManager = TallenorDressAssetManager.SharedManager;
            foreach (string modelPack in this.mModelPacks)
            {
                if (commonDressAssetManager.DressModelPackIsLocked(modelPack))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // Hands the whole array, together with the new-purchase flag, to the manager in a single
        // call.
        TallenorDressAssetManager.SharedManager.UnlockDressModelPack(this.mModelPacks, pIsPurchasedNew);
    }
}


public class GameStoreProductItemContentInvitationLimitationData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemContentInvitationLimitationData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.InvitationTimesLimitationIsReleased;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.InvitationReleaseRemainingTimesLimitation();
    }
}


public class GameStoreProductItemContentSceneLimitationData : TallenorStoreProductItemContentBaseData
{
    private GameSceneId[] mSceneIds;
    public GameStoreProductItemContentSceneLimitationData(params GameSceneId[] sceneIds)
    {
        this.mSceneIds = sceneIds;
    }

    /// <summary>
    /// Same rule as model packs: false at the first scene not yet released for entry, true for a
    /// null or empty list.
    /// </summary>
    public override bool IsObtained()
    {
        if (this.mSceneIds != null)
        {
            foreach (GameSceneId sceneId in this.mSceneIds)
            {
                if (!GameData.SharedData.IsSceneReleasedAllowEnter(sceneId))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // The second argument is always true here, whatever pIsPurchasedNew holds.
        GameData.SharedData.ReleaseSceneAllowEnter(this.mSceneIds, true);
    }
}


public class GameStoreProductItemContentRemoveAdsData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemContentRemoveAdsData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.AdsIsRemoved;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.RemoveAds();
    }
}
