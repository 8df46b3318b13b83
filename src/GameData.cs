/*
 * Holds the game's shared configuration tables and a small amount of saved player state behind one
 * lazily created instance. Init must run before anything else is used: it builds music, character
 * animation, dress UI, asset-manager registrations, store products, red-carpet flows, fan sign
 * animations and NPC names in a fixed order, then LoadRecord reads saved state from PlayerPrefs.
 * Four saved values use a two-entry scheme: the invitation count, the daily present date, scene
 * unlocks and ad removal. Each value is stored under a hashed key, next to a check value that is
 * the hash of EncryptionPrefix plus the value's text, and a value whose check does not match is
 * ignored on load. Popularity points live only in memory, per scene. Most getters return the
 * stored collections themselves, so callers share them with this class.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using System;

using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using RenreRia.DressOrganization;

#region Supporting Types

/// <summary>
/// 游戏中的场景ID.
/// </summary>
public enum GameSceneId
{
    /// <summary>
    /// Values are implicit from Non = -1, so Main is 0 and Map is 9. Member names, not numbers, end
    /// up in saved keys: MakeSceneAllowEnterKey and GestureIconUsed format the enum as text.
    /// Renaming Spa, Photo or Prince would therefore make their stored unlock and gesture flags
    /// unreachable. Non has no entry in mSceneName, so indexing it with Non throws.
    /// </summary>
    Non = -1,
    Main,
    Role,
    Spa,
    MakeUp,
    Dress,
    Store,
    /// <summary>
    /// Prince is the scene gated by invitations. IsSceneAllowEnter lets it through while
    /// InvitationHasRemainingTimes is true. ReleaseSceneAllowEnter lifts the invitation limit
    /// whenever Prince is in its list. Its mSceneName entry is the same string as Dance's.
    /// </summary>
    Prince,
    Photo,
    Dance,
    Map
}

/// <summary>
/// 游戏中子的换装类型.
/// </summary>
public enum GameDressSubCategory
{
    /// <summary>
    /// Numbering starts at 1 and runs to facepainting = 30, so 0, the default value of the enum, is
    /// not a member. Other tables are keyed by the strings assigned in InitDressUICategoryInfos,
    /// not by these members, so renaming a member leaves every key unchanged while changing its
    /// string does not.
    /// </summary>
    Longdress = 1,
    Shortdress,
    Hair,
    Crown,
    Necklace,
    Earrings,
    Gloves,
    Handchain,
    Stockings,
    Shoes,
    Stick,
    Skin,
    /// <summary>
    /// These two coat members are not placed in any main category in InitDressUICategoryInfos.
    /// GetCategoryName therefore returns string.Empty for them, and none of the name-keyed tables
    /// has an entry.
    /// </summary>
    long_sleeve_coat,
    short_sleeve_coat,
    /// <summary>
    /// cleanser through perfume are the Spa tools and eyeshadow through facepainting the Makeup
    /// items. Each sub-category is placed in exactly one main category, which GetCategoryName
    /// relies on to return a single name.
    /// </summary>
    cleanser,
    mask,
    picker,
    steam,
    ball_pen,
    concealer,
    perfume,
    eyeshadow,
    eyeline,
    eyelash,
    eyebrows_shap,
    lipstick,
    lip_gloss,
    pupil,
    rouge,
    facepainting,
}

/// <summary>
/// 接收场景动画流程过程的结果.
/// </summary>
public enum GameRedCarpetFlowResult
{
    /// <summary>
    /// None of these members has an explicit value, so they number 0 to 6 in the order shown;
    /// inserting or reordering members changes those numbers.
    /// </summary>
    AtDoorOpening,
    AtSlideOpening,
    BeginGotoffCar,
    EndGotoffCar,
    BeginCloseDoor,
    EndCloseDoor,
    EndFlowFinished
}

/// <summary>
/// 场景中动画流程的种类.
/// </summary>
public enum GameRedCarpetFlowClipType
{
    /// <summary>
    /// Every member here is a key in mSceneAnimFlowInfos, filled by InitSceneAnimFlowInfos.
    /// AvailabelRoleAnimFlowClipInfos therefore returns a list for each named value and null only
    /// for an integer cast outside 0 to 6. A new member added without a matching entry there would
    /// return null.
    /// </summary>
    RedCarpet_CarEnter,
    RedCarpet_OpenDoor,
    RedCarpet_GotoffCar,
    RedCarpet_CloseDoor,
    RedCarpet_ShowPose,
    WallSignIn,
    WallSigning
}


#endregion Supporting Types - class/enum/struct/interface

/// <summary>
/// 游戏数据对象，记录游戏所需数据.
/// </summary>
public class GameData
{
    #region fields - public consts and static fields

    /// <summary>
    /// 场景ID对应的场景名称.
    /// </summary>
    public Dictionary<GameSceneId, string> mSceneName;

    #endregion fields - public consts and static fields

    #region fields - private and internal

    /// <summary>
    /// Written by UpdateRecordVersion and compared by RecordVersionIsChanged. Raising it makes
    /// every existing install report a changed record on its next LoadRecord, after which the new
    /// number is stored.
    /// </summary>
    private const int RECORD_VERSION = 1;
    
    /// <summary>
    /// Backing field for SharedData. It is created on first access, and nothing in this class sets
    /// it back to null, so it lasts for the whole process.
    /// </summary>
    private static GameData mSharedInstance;

    /// <summary>
    /// Salt mixed into every check hash. SharedData sets it to empty, and the EncryptionPrefix
    /// getter replaces a null or empty value with the platform settings' UUID on first read. All
    /// saved check values therefore depend on that UUID string.
    /// </summary>
    private string mEncryptionPrefix;
    /// <summary>
    /// Set by LoadRecrodVersion to the stored version, or to -1 when the key is missing. It is not
    /// changed after UpdateRecordVersion writes the current version. RecordVersionIsChanged and
    /// RecordIsNewInstalled therefore keep describing the state found at load for the rest of the
    /// session.
    /// </summary>
    private int mLoadedRecordVersion;

    /// <summary>
    /// Unlike the keys below, this name is used unhashed as the PlayerPrefs key.
    /// </summary>
    private string mRecordVersionKey = "record_version";
    /// <summary>
    /// These names are never stored as they stand. Each is passed through string.GetHashCode, after
    /// first being combined with the scene name in the case of mSceneAllowEnterKey, and the decimal
    /// text of the hash is the real PlayerPrefs key. The same name with "_verification" appended,
    /// hashed the same way, holds the check value. Changing the spelling makes previously saved
    /// values unreachable.
    /// </summary>
    private string mInvitationRemainngTimesKey = "invitation_remaining_times";
    private string mDailyPresentLastDayKey = "daily_present_last_date";
    private string mSceneAllowEnterKey = "scene_allow_enter_id";
    private string mRemoveAdsStateKey = "remove_ads";

    /// <summary>
    /// Invitations left for the Prince scene. It starts at 0 and stays 0 if no valid count is
    /// saved. int.MaxValue is a sentinel meaning the limit has been lifted.
    /// </summary>
    private int mInvitationRemainingTimes;
    /// <summary>
    /// Scenes that are locked until released. InitStoreProductInfos builds it with Spa, Photo and
    /// Prince set to false, and scenes without an entry are always enterable. LoadSceneLimitation
    /// reads only the keys already present here, so this table must exist before LoadRecord runs.
    /// </summary>
    private Dictionary<GameSceneId, bool> mSceneAllowEnterLimitation;

    /// <summary>
    /// In-memory ad-removal flag. LoadRemoveAdsState reloads it from PlayerPrefs and RemoveAds sets
    /// it.
    /// </summary>
    private bool mAdsIsRemoved;

    #endregion fields - private and internal

    #region creators - public and internal

    /// <summary>
    /// Initializes a new instance of the <see cref="GameData"/> class.
    /// </summary>
    public GameData()
    {
    }
    #endregion creators - public and internal

    #region sharedData

    /// <summary>
    /// Gets the shared data.
    /// </summary>
    /// <value>The shared data.</value>
    public static GameData SharedData
    {
        // Lazy creation with no locking. The first caller gets a fresh instance whose tables stay
        // null until Init is called on it. Instances made with the public constructor do not share
        // this state.
        get
        {
            if (mSharedInstance == null)
            {
                mSharedInstance = new GameData();
                // Starting the prefix empty makes the EncryptionPrefix getter fetch the UUID on
                // first use rather than at construction.
                mSharedInstance.mEncryptionPrefix = string.Empty;
            }
            return mSharedInstance;
        }
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        // Order matters here. InitMainCharacerInfos must run before InitDressConfigurationInfos,
        // which hands mCharacterDressPoseAnimPlayerData to the asset manager.
        // InitDressUICategoryInfos must run before it too, because it builds the name table that
        // registration reads. InitDressUICategoryInfos also creates the popularity tables and the
        // palette map used further down.
        InitBgMusicInfos();
        InitMainCharacerInfos();
        InitDressUICategoryInfos();
        InitDressConfigurationInfos();
        // Rebuilds the scene lock table with the three gated scenes locked. An unlock applied only
        // in memory before this call is lost; LoadRecord, below, restores the saved unlocks.
        InitStoreProductInfos();
        InitSceneAnimFlowInfos();
		InitSceneSignAnimInfos();
        InitAwardSceneNpcNameInfo();
        // Saved state is read last because every load step depends on tables built by the calls
        // above: the scene lock keys and the two product collections.
        LoadRecord();


    }
    
    /// <summary>
    /// Gets the encryption prefix.
    /// </summary>
    /// <value>The encryption prefix.</value>
    public string EncryptionPrefix
    {
        get
        {
            // Checking for empty as well as null lets SharedData's initial string.Empty be
            // replaced on first read. It also covers instances made with the constructor, whose
            // field starts null. If the UUID itself is empty, the lookup repeats on every read.
            if (string.IsNullOrEmpty(mEncryptionPrefix))
            {
                mEncryptionPrefix = TallenorPlatformSpecialSettings.UUID;;
            }
            
            return mEncryptionPrefix;
        }
    }

    /// <summary>
    /// 从系统记录中载入存储的数据.
    /// </summary>
    public void LoadRecord()
    {
        // The version step runs first, so RecordVersionIsChanged is settled before any other value
        // is read. Each loader after it keeps its default when a saved value is missing or fails
        // its check.
        LoadRecrodVersion();
        UpdateRecordVersion();
        InvitationLoadRemainingTimes();
        LoadSceneLimitation();
        LoadRemoveAdsState();

        // Each product item restores its own purchase state. This loop runs after the scene,
        // invitation and ad loaders, so those values are already in place when the items load.
        foreach (TallenorStoreProductItemData zItemData in mStoreProductDatas)
        {
            zItemData.LoadPurchaseStatus();
        }
        // InitStoreProductInfos clears mHiddenProductDatas and adds nothing, so after Init this
        // loop visits no items.
        foreach (TallenorStoreProductItemData zItemData in mHiddenProductDatas.Values)
        {
            zItemData.LoadPurchaseStatus();
        }
    }

    /// <summary>
    /// 保存数据到设备记录.
    /// </summary>
    public void SaveRecord()
    {
        // PlayerPrefs.Save flushes every pending preference write, not only this class's. Most
        // setters here call PlayerPrefs.Set* without saving; their values reach disk only when
        // this runs or when Unity writes preferences by itself.
        PlayerPrefs.Save();
    }

    #region Confirm record Version

    /// <summary>
    /// Gets a value indicating whether this <see cref="GameData"/> record version is changed.
    /// </summary>
    /// <value><c>true</c> if record version is changed; otherwise, <c>false</c>.</value>
    public bool RecordVersionIsChanged
    {
        get
        {
            // Compares the version read at load, not the one stored afterwards. Example: a record
            // saved with version 1 gives false; a fresh install gives -1 != 1, so true.
            return mLoadedRecordVersion != RECORD_VERSION;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether the record file is new installed.
    /// </summary>
    /// <value><c>true</c> if record is new installed; otherwise, <c>false</c>.</value>
    public bool RecordIsNewInstalled
    {
        get
        {
            // Only the -1 used for a missing key is negative, so this is true just for a first
            // run. A stored older version is non-negative and reads as changed but not new.
            return mLoadedRecordVersion < 0;
        }
    }

    /// <summary>
    /// Captures the old version into mLoadedRecordVersion before UpdateRecordVersion overwrites the
    /// stored one.
    /// </summary>
    private void LoadRecrodVersion()
    {
        // HasKey is needed because GetInt returns 0 for a missing key, which could not be told
        // apart from a stored 0.
        if (PlayerPrefs.HasKey(mRecordVersionKey))
        {
            mLoadedRecordVersion = PlayerPrefs.GetInt(mRecordVersionKey);
        }
        else
        {
            mLoadedRecordVersion = -1;
        }
    }

    /// <summary>
    /// Stores RECORD_VERSION and flushes only when the loaded version differs, so an up-to-date
    /// record causes no disk write at launch.
    /// </summary>
    private void UpdateRecordVersion()
    {
        if (!RecordVersionIsChanged)
        {
            return;
        }
        
        // The new version is written and flushed at once, before the other loaders run. Example: a
        // fresh install has -1 in memory and 1 on disk from here on.
        PlayerPrefs.SetInt(mRecordVersionKey, RECORD_VERSION);
        SaveRecord();
    }
    #endregion Confirm record Version

    #endregion sharedData

    #region DressUI
    
    private Dictionary<GameDressMainCategory, Dictionary<GameDressSubCategory, string>> mDressCategoryStepInfos;
    private GameDressMainCategory[] mDressCategoryStepOrders;
    private HashSet<string> mDressAllowCleanUICategories;
    private HashSet<string> mDressAllowMakuupCategories;
    private HashSet<string> mDressOnceMakeUpCategories;
    private HashSet<string> mDressMakeUpEaseMode;
    private Dictionary<string, int> mDressMakeUpIndex;
    private Dictionary<string, string> mDressMakeUpPropName;
    private List<string> mDressSupportChangeColorCategories;

    /// <summary>
    /// Builds the name-keyed dress tables and, in the same pass, the popularity and colour-palette
    /// tables. Every later name lookup relies on the strings set here, and each call creates new
    /// collections instead of clearing old ones.
    /// </summary>
    private void InitDressUICategoryInfos()
    {
        // Every other table in this method indexes into this main-to-sub name table with the
        // indexer rather than TryGetValue. Removing an entry here therefore makes the later
        // lookups throw. Four main categories are filled: Dressup, Makeup, Spa and Skins.
        mDressCategoryStepInfos = new Dictionary<GameDressMainCategory, Dictionary<GameDressSubCategory, string>>();

        Dictionary<GameDressSubCategory, string> dressMenuContentNames = null;
        dressMenuContentNames = new Dictionary<GameDressSubCategory, string>();
        // The string values are the UI category names. They act as keys for the sets below, for
        // the asset-manager registrations and for callers of AddPopularValue. Dictionary.Add
        // throws if a sub-category is added twice.
        dressMenuContentNames.Add(GameDressSubCategory.Longdress, "longdress");
        dressMenuContentNames.Add(GameDressSubCategory.Shortdress, "shortdress");
        dressMenuContentNames.Add(GameDressSubCategory.Hair, "hair");
        dressMenuContentNames.Add(GameDressSubCategory.Crown, "crown");
        dressMenuContentNames.Add(GameDressSubCategory.Necklace, "necklace");
        dressMenuContentNames.Add(GameDressSubCategory.Earrings, "earrings");
        dressMenuContentNames.Add(GameDressSubCategory.Gloves, "gloves");
        dressMenuContentNames.Add(GameDressSubCategory.Handchain, "handchain");
        dressMenuContentNames.Add(GameDressSubCategory.Stockings, "stockings");
        dressMenuContentNames.Add(GameDressSubCategory.Shoes, "shoes");
        dressMenuContentNames.Add(GameDressSubCategory.Stick, "stick");   
        mDressCategoryStepInfos.Add(GameDressMainCategory.Dressup, dressMenuContentNames);

        // A new inner dictionary is created for each main category instead of clearing the old
        // one, because the outer table still holds the previous one.
        dressMenuContentNames = new Dictionary<GameDressSubCategory, string>();
        dressMenuContentNames.Add(GameDressSubCategory.eyeshadow, "eyeshadow");
        dressMenuContentNames.Add(GameDressSubCategory.eyeline, "eyeline");
        dressMenuContentNames.Add(GameDressSubCategory.eyelash, "eyelash");
        dressMenuContentNames.Add(GameDressSubCategory.eyebrows_shap, "eyebrows_shap");
        dressMenuContentNames.Add(GameDressSubCategory.lipstick, "lipstick");
        dressMenuContentNames.Add(GameDressSubCategory.lip_gloss, "lip_gloss");
        dressMenuContentNames.Add(GameDressSubCategory.pupil, "pupil");
        dressMenuContentNames.Add(GameDressSubCategory.rouge, "rouge");
        dressMenuContentNames.Add(GameDressSubCategory.facepainting, "facepainting");
        mDressCategoryStepInfos.Add(GameDressMainCategory.Makeup, dressMenuContentNames);
        
        dressMenuContentNames = new Dictionary<GameDressSubCategory, string>();
        dressMenuContentNames.Add(GameDressSubCategory.cleanser, "cleanser");
        dressMenuContentNames.Add(GameDressSubCategory.mask, "mask");
        dressMenuContentNames.Add(GameDressSubCategory.picker, "picker");
        dressMenuContentNames.Add(GameDressSubCategory.steam, "steam");
        dressMenuContentNames.Add(GameDressSubCategory.ball_pen, "ball_pen");
        dressMenuContentNames.Add(GameDressSubCategory.concealer, "concealer");
        dressMenuContentNames.Add(GameDressSubCategory.perfume, "perfume");
        mDressCategoryStepInfos.Add(GameDressMainCategory.Spa, dressMenuContentNames);

        // Skins has a single sub-category and appears in none of the sets built below.
        dressMenuContentNames = new Dictionary<GameDressSubCategory, string>();
        dressMenuContentNames.Add(GameDressSubCategory.Skin, "skin");
        mDressCategoryStepInfos.Add(GameDressMainCategory.Skins, dressMenuContentNames);

        // Only Dressup is listed, so DressCategoryStepOrders yields one step even though four main
        // categories exist.
        mDressCategoryStepOrders = new GameDressMainCategory[]
        {
            GameDressMainCategory.Dressup,
        };

        // Earrings, necklace and facepainting are the only names DressUICategoryAllowCleaned
        // accepts. The names are fetched from the table above rather than typed again, so they
        // stay in step with it.
        mDressAllowCleanUICategories = new HashSet<string>();
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Earrings]);
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Necklace]);
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.facepainting]);

        // Mixes Makeup and Spa names.
        mDressAllowMakuupCategories = new HashSet<string>();
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.rouge]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeline]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.mask]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.picker]);
        // "cotton_bud" has no enum member and exists only as this literal. The same literal is
        // repeated in the index, ease-mode and prop tables below, so all four spellings must
        // match.
        mDressAllowMakuupCategories.Add("cotton_bud");
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.ball_pen]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer]);
        mDressAllowMakuupCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser]);

        // Indices count from 0 separately within Makeup (lip_gloss 0 to eyeline 4) and within the
        // Spa tools plus cotton_bud (mask 0 to cleanser 5). The same number therefore appears in
        // both groups, and a caller must know which group a name belongs to. Example: "rouge"
        // gives 1 and "picker" also gives 1. Ball_pen is 4 here, although it comes before
        // concealer in the allow-makeup set.
        mDressMakeUpIndex = new Dictionary<string, int>();
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss], 0);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.rouge], 1);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow], 2);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick], 3);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeline], 4);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.mask], 0);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.picker], 1);
        mDressMakeUpIndex.Add("cotton_bud", 2);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer], 3);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.ball_pen], 4);
        mDressMakeUpIndex.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser], 5);
        
        // Left empty, so DressUICategoryAllowOnceMakeup returns false for every name.
        mDressOnceMakeUpCategories = new HashSet<string>();

        // Picker, cotton_bud, concealer and ball_pen are in the smear-style set. Mask and cleanser
        // allow makeup but are not in it.
        mDressMakeUpEaseMode = new HashSet<string>();
        mDressMakeUpEaseMode.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.picker]);
        mDressMakeUpEaseMode.Add("cotton_bud");
        mDressMakeUpEaseMode.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer]);
        mDressMakeUpEaseMode.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.ball_pen]);

        // Prop paths mostly repeat the category name under "Prop/", with four exceptions: lipstick
        // maps to "Prop/lipsticks", rouge to "Prop/blushbrush", eyeline to "Prop/eyeliner" and
        // eyeshadow to "Prop/eyeshadowbrush". Eyelash, eyebrows_shap, pupil and facepainting have
        // no entry.
        mDressMakeUpPropName = new Dictionary<string, string>();
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.ball_pen], "Prop/ball_pen");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser], "Prop/cleanser");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer], "Prop/concealer");
        mDressMakeUpPropName.Add("cotton_bud", "Prop/cotton_bud");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.mask], "Prop/mask");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.perfume], "Prop/perfume");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.picker], "Prop/picker");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.steam], "Prop/steam");
        // Perfume and steam have prop paths here but are absent from the index and allow-makeup
        // tables, so GetDressMakeUpIndex throws for them while GetDressMakeUpPropName does not.
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick], "Prop/lipsticks");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss], "Prop/lip_gloss");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.rouge], "Prop/blushbrush");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeline], "Prop/eyeliner");
        mDressMakeUpPropName.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow], "Prop/eyeshadowbrush");
        
        // This is a List, so GetDressSupportChangeColor checks it with a linear Contains over its
        // six entries.
        mDressSupportChangeColorCategories = new List<string>();
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Longdress]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shortdress]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Gloves]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Stockings]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes]);

        // Every Spa and Makeup name starts out uncounted. AddPopularValue ignores names missing
        // from this table, and AddRedCarpetPopularValue adds its interaction names to the same
        // table at run time.
        mDressAddPopularValueCategories = new Dictionary<string, bool>();
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.mask], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.picker], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.steam], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.ball_pen], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.perfume], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeline], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrows_shap], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.pupil], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.rouge], false);
        mDressAddPopularValueCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.facepainting], false);

        // Only these four scenes hold popularity. TotalPopularValues sums them, and
        // GetScenePopularValue returns 0 for any other scene.
        mScenePopularValues = new Dictionary<GameSceneId, int>();
        mScenePopularValues.Add(GameSceneId.Spa, 0);
        mScenePopularValues.Add(GameSceneId.MakeUp, 0);
        mScenePopularValues.Add(GameSceneId.Dress, 0);
        mScenePopularValues.Add(GameSceneId.Dance, 0);

        // Bonus points added to the base of 30 in UpdateDressPopularValue. Dress names not listed
        // add nothing.
        mDressCategoryPopularValue = new Dictionary<string, int>();
        mDressCategoryPopularValue.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Stockings], 6);
        mDressCategoryPopularValue.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Necklace], 5);
        mDressCategoryPopularValue.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Earrings], 5);

        // The hair palette is the same string as the default, so GetDressColorSliderPalette
        // returns this one palette for every input.
        mDressColorSliderDefaultPalette = "princess_dressup_uibiansetiao1";
        mDressColorSliderPalettes = new Dictionary<string, string>();
        mDressColorSliderPalettes.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], "princess_dressup_uibiansetiao1");
    }

    /// <summary>
    /// 指定的换装类型包含的子分类.
    /// </summary>
    /// <returns>The user interface sub category infos.</returns>
    /// <param name="pMainCategory">P main category.</param>
    public Dictionary<GameDressSubCategory, string> DressUISubCategoryInfos(GameDressMainCategory pMainCategory)
    {
        // Returns null only for a main category with no entry.
        if (!mDressCategoryStepInfos.ContainsKey(pMainCategory))
        {
            return null;
        }

        // Returns the stored inner dictionary itself, so a caller that changes it changes every
        // later lookup too.
        return mDressCategoryStepInfos[pMainCategory];
    }

    /// <summary>
    /// 换装主分类根据次序排列.
    /// </summary>
    /// <value>The dress category step orders.</value>
    public GameDressMainCategory[] DressCategoryStepOrders
    {
        get
        {
            // Returns the array itself; writing into it changes the order every later caller sees.
            return mDressCategoryStepOrders;
        }
    }

    /// <summary>
    /// 判断指定子换装类别允许清除.
    /// </summary>
    /// <returns><c>true</c>, if user interface clean is allowed, <c>false</c> otherwise.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public bool DressUICategoryAllowCleaned(string pUICategoryName)
    {
        // Null and empty both answer false rather than throwing. The same guard opens each
        // name-based query below.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }

        return mDressAllowCleanUICategories.Contains(pUICategoryName);
    }

    /// <summary>
    /// 判断指定子换装类别允许能上妆.
    /// </summary>
    /// <returns><c>true</c>, if user interface make up is allowed, <c>false</c> otherwise.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public bool DressUICategoryAllowMakeup(string pUICategoryName)
    {
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }

        return mDressAllowMakuupCategories.Contains(pUICategoryName);
    }

    /// <summary>
    /// 判断指定子换装类别一经上妆，不能被修改.
    /// </summary>
    /// <returns><c>true</c>, if user interface make up is only once, <c>false</c> otherwise.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public bool DressUICategoryAllowOnceMakeup(string pUICategoryName)
    {
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }

        return mDressOnceMakeUpCategories.Contains(pUICategoryName);
    }

    /// <summary>
    /// 指定子换装类别是否是涂抹模式上妆(是指类似于妆扫.create这种上妆模式).
    /// </summary>
    /// <returns><c>true</c>, if user interface need many times to change again, <c>false</c> otherwise.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public bool DressUICategoryMakeupEaseMode(string pUICategoryName)
    {
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }
        
        // This is a separate flag from AllowMakeup. Every name in this set also answers true
        // there, but mask and cleanser answer true only there.
        return mDressMakeUpEaseMode.Contains(pUICategoryName);
    }

    /// <summary>
    /// 获取换装主分类的Index，以此索引确定分类对应的资源.
    /// </summary>
    /// <returns>The dress make up asset index.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public int GetDressMakeUpIndex(string pUICategoryName)
    {
        // Empty input returns 0, the same value as the valid index of lip_gloss and of mask.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return 0;
        }
        
        // A non-empty name not in mDressMakeUpIndex makes the indexer throw KeyNotFoundException,
        // so only the eleven registered names may be passed.
        return mDressMakeUpIndex[pUICategoryName];
    }

    /// <summary>
    /// 获取指定换装类别对应的无限套资源路径.
    /// </summary>
    /// <returns>The dress make up prop name.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public string GetDressMakeUpPropName(string pUICategoryName)
    {
        // Empty input gives string.Empty.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return string.Empty;
        }
        
        // Same rule as GetDressMakeUpIndex: a non-empty unregistered name throws. Example:
        // "lipstick" gives "Prop/lipsticks", while "eyelash" throws.
        return mDressMakeUpPropName[pUICategoryName];
    }

    /// <summary>
    /// 获取指定换装类别部分支持修改颜色.
    /// </summary>
    /// <returns>The dress support change color.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public bool GetDressSupportChangeColor(string pUICategoryName)
    {
        // Null or empty gives false. Otherwise the answer is list membership: "hair" gives true,
        // "crown" false.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }
        
        return mDressSupportChangeColorCategories.Contains(pUICategoryName);
    }

    /// <summary>
    /// 获取指定换装类别的颜色值调色板.
    /// </summary>
    /// <returns>The dress color slider palette.</returns>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public string GetDressColorSliderPalette(string pUICategoryName)
    {
        // Null, empty and unlisted names all fall back to the default, so this method never throws
        // on input.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return mDressColorSliderDefaultPalette;
        }
        
        if (!mDressColorSliderPalettes.ContainsKey(pUICategoryName))
        {
            return mDressColorSliderDefaultPalette;
        }
        
        // Reached only for "hair", whose palette equals the default.
        return mDressColorSliderPalettes[pUICategoryName];
    }

    /// <summary>
    /// Gets the name of the category.
    /// </summary>
    /// <returns>The category name.</returns>
    /// <param name="pSubCategory">P sub category.</param>
    public string GetCategoryName(GameDressSubCategory pSubCategory)
    {
        // Scans each main category in turn and returns the first name found. Each sub-category is
        // placed in only one main category, so the order of the scan does not change the result.
        foreach (KeyValuePair<GameDressMainCategory, Dictionary<GameDressSubCategory, string>> zItem in mDressCategoryStepInfos)
        {
            if (zItem.Value.ContainsKey(pSubCategory))
            {
                return zItem.Value[pSubCategory];
            }
        }
        
        // Sub-categories placed in no main category, Skin aside, return string.Empty: the two coat
        // members are the cases.
        return string.Empty;
    }

    /// <summary>
    /// Registers UI categories, model-pack settings, light-effect categories and the dress pose
    /// animation player with the shared dress asset manager. It reads mDressCategoryStepInfos and
    /// mCharacterDressPoseAnimPlayerData, so InitDressUICategoryInfos and InitMainCharacerInfos
    /// must have run first.
    /// </summary>
    private void InitDressConfigurationInfos()
    {
        //Ass Class
        TallenorDressAssetManager zAssManager = TallenorDressAssetManager.SharedManager;
        // Each registration pairs a UI category name with three button sprite names and an array
        // of asset category names. The UI name matches its asset name except for the two cases
        // noted below.
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Longdress], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Dress", "princess_dressup_ui_Dress", "princess_dressup_ui_Dress_s"),
                                                                       new string[]{"longdress"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shortdress], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Skirt", "princess_dressup_ui_Skirt", "princess_dressup_ui_Skirt_s"),
                                                                       new string[]{"shortdress"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Hair", "princess_dressup_ui_Hair", "princess_dressup_ui_Hair_s"),
                                                                       new string[]{"hair"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Crown], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Crown", "princess_dressup_ui_Crown", "princess_dressup_ui_Crown_s"),
                                                                       new string[]{"crown"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Necklace], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Necklace", "princess_dressup_ui_Necklace", "princess_dressup_ui_Necklace_s"),
                                                                       new string[]{"necklace"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Earrings], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Earrings", "princess_dressup_ui_Earrings", "princess_dressup_ui_Earrings_s"),
                                                                       new string[]{"earrings"}));
        // The gloves button covers two asset categories, "gloves" and "handchain". Handchain has
        // no button of its own.
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Gloves], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Handwear", "princess_dressup_ui_Handwear", "princess_dressup_ui_Handwear_s"),
                                                                       new string[]{"gloves","handchain"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Stockings], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Stockings", "princess_dressup_ui_Stockings", "princess_dressup_ui_Stockings_s"),
                                                                       new string[]{"stockings"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Shoes", "princess_dressup_ui_Shoes", "princess_dressup_ui_Shoes_s"),
                                                                       new string[]{"shoes"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Stick], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_dressup_ui_Stick", "princess_dressup_ui_Stick", "princess_dressup_ui_Stick_s"),
                                                                       new string[]{"stick"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_yanying", "princess_makeup_ui_yanying", "princess_makeup_ui_yanying1"),
                                                                       new string[]{"eyeshadow"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeline], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_yanxian", "princess_makeup_ui_yanxian", "princess_makeup_ui_yanxian1"),
                                                                       new string[]{"eyeline"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_jiemao", "princess_makeup_ui_jiemao", "princess_makeup_ui_jiemao1"),
                                                                       new string[]{"eyelash"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrows_shap], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_meimao", "princess_makeup_ui_meimao", "princess_makeup_ui_meimao1"),
                                                                       new string[]{"eyebrows_shap"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_kouhong", "princess_makeup_ui_kouhong", "princess_makeup_ui_kouhong1"),
                                                                       new string[]{"lipstick"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_chuncai", "princess_makeup_ui_chuncai", "princess_makeup_ui_chuncai1"),
                                                                       new string[]{"lip_gloss"}));
        // The pupil button points at the asset category "eye", not at "pupil".
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.pupil], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_meitong", "princess_makeup_ui_meitong", "princess_makeup_ui_meitong1"),
                                                                       new string[]{"eye"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.rouge], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_saihong", "princess_makeup_ui_saihong", "princess_makeup_ui_saihong1"),
                                                                       new string[]{"rouge"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.facepainting], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_makeup_ui_caihui", "princess_makeup_ui_caihui", "princess_makeup_ui_caihui1"),
                                                                       new string[]{"facepainting"}));
        // The Spa tool buttons share the same second and third sprite names and differ only in the
        // first.
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.ball_pen], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_quheiyanquan", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"ball_pen"}));
        //scene-spa-face
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_ximiannai", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"cleanser"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_zhexiagao", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"concealer"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.mask], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_mianmo", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"mask"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.perfume], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_xiangshui", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"perfume"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.picker], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_tiaodoudou", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"picker"}));
        zAssManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.steam], 
                                                                       new TallenorUIFrameSpriteButtonData("princess_SPA_ui_zhenglianqi", "princess_SPA_ui_chuwuban", "princess_SPA_ui_xuanzhong"),
                                                                       new string[]{"steam"}));
        
        //store-showcase//Configuration Class
        Dictionary<string, TallenorDressModelPackConfigurationData> zModelPackConfigurations = new Dictionary<string, TallenorDressModelPackConfigurationData>();
        // Every model pack is registered with the same pair of flags, (true, false). The keys are
        // the pack names that the store products list in zAllDressPacks.
        zModelPackConfigurations.Add("model_longdress_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_shortdress_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_hair_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_crown_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_necklace_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_earrings_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_gloves_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_handchain_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_stockings_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_shoes_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_stick_002", new TallenorDressModelPackConfigurationData(true, false));
        zModelPackConfigurations.Add("model_basic_002", new TallenorDressModelPackConfigurationData(true, false)); 
        zModelPackConfigurations.Add("model_makeup_002", new TallenorDressModelPackConfigurationData(true, false)); 
        // The configuration dictionary is handed over whole after all thirteen entries are added.
        zAssManager.InitConfigurationDatas(zModelPackConfigurations);

        // Seven clothing categories get light-effect settings, all false.
        Dictionary<string,bool> lLightCategoryDPs = new Dictionary<string, bool>();
        lLightCategoryDPs.Add("shortdress",false);
        lLightCategoryDPs.Add("shoes",false);
        lLightCategoryDPs.Add("longdress",false);
        lLightCategoryDPs.Add("stockings",false);
        lLightCategoryDPs.Add("necklace",false);
        lLightCategoryDPs.Add("earrings",false);
        lLightCategoryDPs.Add("crown",false);
        // Shortdress is the only category in the second set passed to the light-effect call.
        HashSet<string> lLightCategoryHasPosesDPs = new HashSet<string>();
        lLightCategoryHasPosesDPs.Add("shortdress");
        // The role animation setup, on the next line, hands over the dress pose player built in
        // InitMainCharacerInfos; if that method had not run, null would be passed.
        zAssManager.InitLightEffectCategoryConfigurationDatas(lLightCategoryDPs, lLightCategoryHasPosesDPs);
        //初始化角色动画配置信息
        zAssManager.InitRoleAnimationConfigurationDatas(mCharacterDressPoseAnimPlayerData);
    }
    #endregion DressUI

    #region BgMusicInfo

    /// <summary>
    /// Each music type maps to an array of candidate tracks, so BgMusicResourceName can pick one at
    /// random when a type has several.
    /// </summary>
    private Dictionary<GameBgMusicType, GameBgMusicContentInfo[]> mBgMusicResNamess;

    /// <summary>
    /// 获取指定背景音乐类型对应的一首背景音乐资源名，如果配置了多个音乐资源则随机获取一首.
    /// </summary>
    /// <returns>The resource name.</returns>
    /// <param name="pMusicType">P music type.</param>
    public GameBgMusicContentInfo BgMusicResourceName(GameBgMusicType pMusicType)
    {
        // Unregistered types return null, so callers must handle a missing track.
        if (!mBgMusicResNamess.ContainsKey(pMusicType))
        {
            return null;
        }

        GameBgMusicContentInfo[] zBgResNames = mBgMusicResNamess[pMusicType];
        // A null or empty array also returns null, the same result as an unregistered type.
        if (zBgResNames == null || zBgResNames.Length <= 0)
        {
            return null;
        }
        // A single entry is returned directly, without drawing a random number.
        if (zBgResNames.Length == 1)
        {
            return zBgResNames[0];
        }

        // The int overload of Random.Range excludes its upper bound, so three tracks give index 0,
        // 1 or 2. Every type registered in InitBgMusicInfos has one track, so this line is not
        // reached with the present data.
        return zBgResNames[UnityEngine.Random.Range(0, zBgResNames.Length)];

    }

    /// <summary>
    /// Registers eight music types, and several share a track name: DressUpScene and MakeUpScene
    /// both use "dress_up". A new dictionary is made on each call, so running Init again does not
    /// hit a duplicate-key error here.
    /// </summary>
    private void InitBgMusicInfos()
    {
        mBgMusicResNamess = new Dictionary<GameBgMusicType, GameBgMusicContentInfo[]>();
        // The second constructor argument is 1.0f for every track.
        mBgMusicResNamess.Add(GameBgMusicType.MapAndHome, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("map", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Spa, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("spa_face", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.DressUpScene, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("dress_up", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.MakeUpScene, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("dress_up", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.CinemaAndPhotoStudio, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("spa_face", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.BallRoomBG_Random, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("dance_2", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.BallRoomBG_Ending, 
                              new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("spa_face", 1.0f) });

		mBgMusicResNamess.Add(GameBgMusicType.StoreScene,
		                      new GameBgMusicContentInfo[] { new GameBgMusicContentInfo("map", 1.0f) });
    }

    #endregion BgMusicInfo

    #region SceneAnimFlow

    /// <summary>
    /// 游戏来宾骨骼点，绑定公主的骨骼节点.
    /// </summary>
    /// <value>The name of the red carpet car root bone.</value>
    public string RedCarpetCarRootBoneName
    {
        get
        {
            // The bone name is fixed and not read from configuration.
            return "limo_002";
        }
    }

    /// <summary>
    /// 红毯场景的Camera追随流程Flow动画1开始的起点路径名称，此路径在场景中每次随机摆放控制点
    /// </summary>
    /// <value>The name of the red carpet car root bone.</value>
    public string RedCarpetInitCameraFollowPath
    {
        get
        {
            // The CarEnter flow in InitSceneAnimFlowInfos reads this property and
            // RedCarpetInitCameraFocusPath, so changing the path strings here also changes that
            // flow.
            return "camera_motion_1_CarEnter";
        }
    }

    /// <summary>
    /// 红毯场景的Camera聚焦流程Flow动画1开始的起点路径名称，此路径在场景中每次随机摆放控制点
    /// </summary>
    /// <value>The name of the red carpet car root bone.</value>
    public string RedCarpetInitCameraFocusPath
    {
        get
        {
            return "camera_focus_1_CarEnter";
        }
    }

    /// <summary>
    /// Each clip type maps to a list of alternative flows, and each flow is an array of flow clip
    /// infos. Every list built in InitSceneAnimFlowInfos holds one flow with one entry.
    /// </summary>
    private Dictionary<GameRedCarpetFlowClipType, List<TallenorSceneRoleAnimFlowClipInfo[]>> mSceneAnimFlowInfos;

    /// <summary>
    /// 获取系列的动画流程，系列的意图是指动画流程会有多份，由策划制定.
    /// </summary>
    /// <returns>The available role animation flow strip.</returns>
    /// <param name="pClipType">P clip type.</param>
    public List<TallenorSceneRoleAnimFlowClipInfo[]> AvailabelRoleAnimFlowClipInfos(GameRedCarpetFlowClipType pClipType)
    {
        // Returns the stored list itself, not a copy.
        if (mSceneAnimFlowInfos.ContainsKey(pClipType))
        {
            return mSceneAnimFlowInfos[pClipType];
        }
        
        return null;
    }

    #region AwardScenePrincessName

    /// <summary>
    /// Fills the pool returned by CharacterNpcNames with fifteen distinct names.
    /// </summary>
    private void InitAwardSceneNpcNameInfo()
    {
        mCharacterNpcNames = new List<string>();
        mCharacterNpcNames.Add("Amy");
        mCharacterNpcNames.Add("Angelina");
        mCharacterNpcNames.Add("Anne");
        mCharacterNpcNames.Add("Ava");
        mCharacterNpcNames.Add("Emma");
        mCharacterNpcNames.Add("Isabella");
        mCharacterNpcNames.Add("Jennifer");
        mCharacterNpcNames.Add("Judi");
        mCharacterNpcNames.Add("Julia");
        mCharacterNpcNames.Add("Mania");
        mCharacterNpcNames.Add("Mary");
        mCharacterNpcNames.Add("Sally");
        mCharacterNpcNames.Add("Sandra");
        mCharacterNpcNames.Add("Sara");
        mCharacterNpcNames.Add("Sophie");
    }

    /// <summary>
    /// Null until Init runs InitAwardSceneNpcNameInfo.
    /// </summary>
    private List<string> mCharacterNpcNames;

    /// <summary>
    /// 获取配置的备选的NPC角色名称集合.
    /// </summary>
    /// <value>The character npc names.</value>
    public List<string> CharacterNpcNames
    {
        get
        {
            // Returns the list itself; removing names from it shrinks the pool for every later
            // caller.
            return mCharacterNpcNames;
        }
    }
    #endregion AwardScenePrincessName

    /// <summary>
    /// Builds the seven camera-and-clip flows in the order of GameRedCarpetFlowClipType, each as a
    /// one-entry list holding a one-element flow array.
    /// </summary>
    private void InitSceneAnimFlowInfos()
    {
        // Creates a new dictionary on each call, so repeating Init replaces the flows instead of
        // throwing on duplicate keys.
        mSceneAnimFlowInfos = new Dictionary<GameRedCarpetFlowClipType, List<TallenorSceneRoleAnimFlowClipInfo[]>>();

        //CarEnter
        List<TallenorSceneRoleAnimFlowClipInfo[]> zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        // The car steps use two-slot name arrays, with one slot empty in CarEnter, OpenDoor and
        // GotoffCar and both filled in CloseDoor. The two trailing numbers are 1 and 1 for every
        // single-clip flow.
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{string.Empty, "map_Limo_CarEnter"}, new TallenorSceneRoleAnimFlowFollowInfoByPath(RedCarpetInitCameraFocusPath, iTween.EaseType.easeOutQuint), 0.0f)
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath(RedCarpetInitCameraFollowPath, iTween.EaseType.easeOutQuint)
                                                                  }, 
                                                                  1, 
                                                                  1)
                           });
        // The whole variant list is stored, so adding a second flow array to zClipTypeInfos before
        // this line would give callers an alternative to choose from.
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.RedCarpet_CarEnter, zClipTypeInfos);
        
        //OpenDoor
        zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{string.Empty, "map_Limo_OpenDoor"}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_OpenCarDoor", iTween.EaseType.linear), 0.0f)
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_motion_1_OpenCarDoor", iTween.EaseType.linear)
                                                                  }, 
                                                                  1, 
                                                                  1)
			});
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.RedCarpet_OpenDoor, zClipTypeInfos);

        //GotoffCar
        zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetShow_001", string.Empty}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_CharacterGotoffCar", iTween.EaseType.easeOutQuad), 0.0f)
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_motion_1_CharacterGotoffCar", iTween.EaseType.easeOutQuad)
                                                                  }, 
                                                                  1, 
                                                                  1)
			});
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.RedCarpet_GotoffCar, zClipTypeInfos);

        //CloseDoor
        zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetPOSS_006", "map_Limo_CloseDoor"}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_ClosedCarDoor", iTween.EaseType.linear), 0.0f)
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_motion_1_ClosedCarDoor", iTween.EaseType.linear)
                                                                  }, 
                                                                  1, 
                                                                  1)
			});
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.RedCarpet_CloseDoor, zClipTypeInfos);

        //ShowPost
        zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        // ShowPose is the only flow with several clips: five poses, carpetPOSS_001 to 005, all
        // using the same focus path. It passes 3 and 5 where the others pass 1 and 1.
        // carpetPOSS_006 is played by the CloseDoor step instead.
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetPOSS_001", string.Empty}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_ShowPose", iTween.EaseType.linear), 0.0f),
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetPOSS_002", string.Empty}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_ShowPose", iTween.EaseType.linear), 0.0f),
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetPOSS_003", string.Empty}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_ShowPose", iTween.EaseType.linear), 0.0f),
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetPOSS_004", string.Empty}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_ShowPose", iTween.EaseType.linear), 0.0f),
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"carpetPOSS_005", string.Empty}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_ShowPose", iTween.EaseType.linear), 0.0f),
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_motion_1_ShowPose", iTween.EaseType.linear)
                                                                  }, 
                                                                  3,
                                                                  5)
			});
        // Each flow block starts by replacing zClipTypeInfos with a new list, because the previous
        // list is still held by the dictionary.
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.RedCarpet_ShowPose, zClipTypeInfos);
        //WallSignIn
        zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        // The wall signing flows use one-slot name arrays, unlike the two-slot arrays of the car
        // steps.
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"Signature_001"}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_WallSignIn", iTween.EaseType.linear), 0.0f)
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_motion_1_WallSignIn", iTween.EaseType.linear)
                                                                  }, 
                                                                  1, 
                                                                  1)
			});
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.WallSignIn, zClipTypeInfos);
        //WallSigning
        zClipTypeInfos = new List<TallenorSceneRoleAnimFlowClipInfo[]>();
        zClipTypeInfos.Add(new TallenorSceneRoleAnimFlowClipInfo[] 
                           { 
                                new TallenorSceneRoleAnimFlowClipInfo(new TallenorSceneRoleAnimClipInfo[]
                                                                  {
                                                                        new TallenorSceneRoleAnimClipInfo(new string[]{"Signature_002"}, new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_focus_1_WallSigning", iTween.EaseType.linear), 0.0f)
                                                                  }, 
                                                                  new TallenorSceneRoleAnimFlowFollowInfoBase[]
                                                                  {
                                                                        new TallenorSceneRoleAnimFlowFollowInfoByPath("camera_motion_1_WallSigning", iTween.EaseType.easeInQuart)
                                                                  }, 
                                                                  1, 
                                                                  1)
			});
        // WallSigning is the only flow whose camera motion easing (easeInQuart) differs from its
        // focus easing (linear); every other flow uses one easing for both.
        mSceneAnimFlowInfos.Add(GameRedCarpetFlowClipType.WallSigning, zClipTypeInfos);
        
    }

    #endregion SceneAnimFlow

    #region InvitationRemainingTimes

    /// <summary>
    /// Writes the count and its check value, without calling PlayerPrefs.Save.
    /// </summary>
    private void InvitationSaveRemainingTimes()
    {
        // The key is recomputed from the field on every save and load, so both sides must hash the
        // same string for the value to be found.
        string zInvitationRemainingTimesKey = mInvitationRemainngTimesKey.GetHashCode().ToString();
        PlayerPrefs.SetInt(zInvitationRemainingTimesKey, mInvitationRemainingTimes);
        
        // The check is hash(EncryptionPrefix + count as text). Example: for a count of 3 it is the
        // hash of the prefix followed by "3", and InvitationLoadRemainingTimes recomputes the same
        // hash to accept the value.
        string zInvitationRemainingTimesVerificationKey = (mInvitationRemainngTimesKey + "_verification").GetHashCode().ToString();
        int zInvitationRemainingTimesHashCode = (EncryptionPrefix + mInvitationRemainingTimes.ToString()).GetHashCode();
        PlayerPrefs.SetInt(zInvitationRemainingTimesVerificationKey, zInvitationRemainingTimesHashCode);
    }
    
    /// <summary>
    /// Leaves the current count unchanged when nothing is saved or the check does not match, so an
    /// edited count is ignored rather than reset.
    /// </summary>
    private void InvitationLoadRemainingTimes()
    {
        string zInvitationRemainingTimesKey = mInvitationRemainngTimesKey.GetHashCode().ToString();
        // HasKey avoids reading GetInt's default 0 as a saved count.
        if (!PlayerPrefs.HasKey(zInvitationRemainingTimesKey))
        {
            return;
        }
        
        int zInvitationRemainingTimes = PlayerPrefs.GetInt(zInvitationRemainingTimesKey);
        string zInvitationRemainingTimesVerificationKey = (mInvitationRemainngTimesKey + "_verification").GetHashCode().ToString();
        int zInvitationRemainingTimesHashCode = (EncryptionPrefix + zInvitationRemainingTimes.ToString()).GetHashCode();
        // GetInt returns 0 for a missing check key, so a count saved without a check is accepted
        // only if its hash happens to be 0.
        if (zInvitationRemainingTimesHashCode == PlayerPrefs.GetInt(zInvitationRemainingTimesVerificationKey))
        {
            mInvitationRemainingTimes = zInvitationRemainingTimes;
        }
    }

    /// <summary>
    /// 王子：是否剩余次数已被释放或解锁.
    /// </summary>
    /// <value><c>true</c> if this <see cref="GameData"/> invitation remaining times limitation is released; otherwise, <c>false</c>.</value>
    public bool InvitationTimesLimitationIsReleased
    {
        get
        {
            // int.MaxValue is the released sentinel; a count that reaches exactly int.MaxValue
            // through addition also reads as released.
            return mInvitationRemainingTimes == int.MaxValue;
        }
    }
    
    /// <summary>
    /// 王子：释放解锁次数.
    /// </summary>
    public void InvitationReleaseRemainingTimesLimitation()
    {
        // Already released, so nothing is rewritten.
        if (InvitationTimesLimitationIsReleased)
        {
            return;
        }
        
        // The sentinel is saved with its check, so the release survives a restart as long as it
        // verifies on load.
        mInvitationRemainingTimes = int.MaxValue;
        InvitationSaveRemainingTimes();
    }
    
    /// <summary>
    /// 王子：是否还有剩余邀请次数.
    /// </summary>
    /// <value><c>true</c> if this <see cref="GameData"/> invitation has remaining times; otherwise, <c>false</c>.</value>
    public bool InvitationHasRemainingTimes
    {
        get
        {
            // Once released this is always true; otherwise any positive count allows entry.
            if (InvitationTimesLimitationIsReleased)
            {
                return true;
            }
            
            return mInvitationRemainingTimes > 0;
        }
    }
    
    /// <summary>
    /// 王子：剩余邀请次数.
    /// </summary>
    /// <value>The invitation remaining times.</value>
    public int InvitationRemainingTimes
    {
        get
        {
            // Returns int.MaxValue after release, so a caller showing a count should check
            // InvitationTimesLimitationIsReleased first.
            return mInvitationRemainingTimes;
        }
    }
    
    /// <summary>
    /// 王子：增加剩余邀请次数.
    /// </summary>
    /// <param name="pTimes">P number.</param>
    public void InvitationAddRemainingTimes(int pTimes)
    {
        // Added amounts are ignored after release, which keeps the sentinel intact.
        if (InvitationTimesLimitationIsReleased)
        {
            return;
        }
        
        // A negative pTimes lowers the count: 2 plus -1 leaves 1, which is saved at once.
        mInvitationRemainingTimes += pTimes;
        InvitationSaveRemainingTimes();
    }
    #endregion InvitationRemainingTimes

    #region DailyPresenTime

    /// <summary>
    /// （每日奖励）保存当前获取日期.
    /// </summary>
    public void DailyPresentSaveDate()
    {
        // The date key is hashed like the other protected values, and the stored date text is the
        // input to the check hash.
        string zLastDayKey = mDailyPresentLastDayKey.GetHashCode().ToString();
        string zSaveDate = PlayerPrefs.GetString(zLastDayKey);
        // zTomorrow holds today's date as a short date string in the current culture's format.
        string zTomorrow = System.DateTime.Today.ToShortDateString();
        // When today is already stored, nothing is rewritten, so repeated claims on one day leave
        // both keys untouched.
        if (zSaveDate == zTomorrow)
        {
            return;
        }
        PlayerPrefs.SetString(zLastDayKey, zTomorrow);

        // The check is hash(EncryptionPrefix + date text), stored as a string, unlike the int
        // check values of the other protected fields.
        string zDailyPresentLastDayVerificationKey = (mDailyPresentLastDayKey + "_verification").GetHashCode().ToString();
        string zDailyPresentRemainingDaysHashCode = (EncryptionPrefix + zTomorrow).GetHashCode().ToString();
        PlayerPrefs.SetString(zDailyPresentLastDayVerificationKey, zDailyPresentRemainingDaysHashCode);
    }

    /// <summary>
    /// （每日奖励）与上次领取相差天数.
    /// </summary>
    /// <value>The last daily time.</value>
    public int DailyPresentIntervalDays
    {
        get
        {
            string zLastDayKey = mDailyPresentLastDayKey.GetHashCode().ToString();
            string zSaveDate = PlayerPrefs.GetString(zLastDayKey);
            // With no saved date the result is 1, so a first-time player counts as one day since
            // the last present.
            if (string.IsNullOrEmpty(zSaveDate))
            {
                return 1;
            }

            System.DateTime zSaveTime;
            // TryParse reads with the current culture, the same culture ToShortDateString used
            // when saving. An unparseable string yields 0.
            if (!System.DateTime.TryParse(zSaveDate, out zSaveTime))
            {
                return 0;
            }

            string zDailyPresentLastDayVerificationKey = (mDailyPresentLastDayKey + "_verification").GetHashCode().ToString();
            string zDailyPresentRemainingDaysHashCode = (EncryptionPrefix + zSaveDate).GetHashCode().ToString();
            // A date whose check does not match also gives 0 days, the same result as a claim made
            // today.
            if (zDailyPresentRemainingDaysHashCode != PlayerPrefs.GetString(zDailyPresentLastDayVerificationKey))
            {
                return 0;
            }

            // Whole-day difference between two midnight dates. Example: a date saved three days
            // ago gives 3 and today's date gives 0. A date in the future gives a negative number.
            return (System.DateTime.Today - zSaveTime).Days;
        }
    }
    #endregion DailyPresenTime

    #region SceneAllowEnterLimitation

    /// <summary>
    /// 判断指定的场景是否允许进入.
    /// </summary>
    /// <returns><c>true</c>, if scene allow enter was ised, <c>false</c> otherwise.</returns>
    /// <param name="pSceneId">P scene identifier.</param>
    public bool IsSceneAllowEnter(GameSceneId pSceneId)
    {
        // Prince can be entered while invitations remain even when its unlock flag is false. Once
        // invitations run out, it follows the lock table like any other scene.
        if (pSceneId == GameSceneId.Prince && InvitationHasRemainingTimes)
        {
            return true;
        }
        
        return IsSceneReleasedAllowEnter(pSceneId);
    }

    /// <summary>
    /// 判断指定的场景是否允许进入.
    /// </summary>
    /// <returns>The scene released allow enter.</returns>
    /// <param name="pSceneId">P scene identifier.</param>
    public bool IsSceneReleasedAllowEnter(GameSceneId pSceneId)
    {
        // A missing entry means unrestricted. Only Spa, Photo and Prince have entries, so Dress,
        // for example, always returns true.
        if (mSceneAllowEnterLimitation.ContainsKey(pSceneId))
        {
            return mSceneAllowEnterLimitation[pSceneId];
        }
        
        return true;
    }

    /// <summary>
    /// 设置指定场景是否允许进入.
    /// </summary>
    /// <param name="pSceneIds">P scene identifiers.</param>
    /// <param name="pAllowEnter">If set to <c>true</c> p allow enter.</param>
    public void ReleaseSceneAllowEnter(GameSceneId[] pSceneIds, bool pAllowEnter)
    {
        // Each scene's flag is set in memory and written to PlayerPrefs right away, but not
        // flushed with PlayerPrefs.Save. A null array throws in the foreach.
        foreach (GameSceneId zSceneId in pSceneIds)
        {
            mSceneAllowEnterLimitation[zSceneId] = pAllowEnter;
            
            // Listing Prince also lifts the invitation limit, whatever pAllowEnter is.
            if (zSceneId == GameSceneId.Prince)
            {
                InvitationReleaseRemainingTimesLimitation();
            }
            
            // Saving a false value writes 0, which LoadSceneLimitation skips, so a scene locked
            // this way loads as locked.
            SaveSceneLimitation(zSceneId, pAllowEnter);
        }
    }

    /// <summary>
    /// Restores unlocks only. Entries start false from InitStoreProductInfos and can only change to
    /// true here.
    /// </summary>
    private void LoadSceneLimitation()
    {
        List<GameSceneId> zSceneIds = new List<GameSceneId>();
        // The keys are copied first so the loop can write into the dictionary without enumerating
        // it at the same time.
        zSceneIds.AddRange(mSceneAllowEnterLimitation.Keys);
        
        foreach (GameSceneId zSceneId in zSceneIds)
        {
            string  zSceneKey = MakeSceneAllowEnterKey(zSceneId);
            if (!PlayerPrefs.HasKey(zSceneKey))
            {
                continue;
            }
            
            int zAllowEnter = PlayerPrefs.GetInt(zSceneKey);
            // A stored 0 is skipped, so loading never turns a scene to false.
            if (zAllowEnter == 0)
            {
                continue;
            }
            
            string zSceneKeyVerification = (zSceneKey + "_verification").GetHashCode().ToString();
            int zHashCode = (EncryptionPrefix + zAllowEnter.ToString()).GetHashCode();
            // For an unlock the check is hash(EncryptionPrefix + "1"); a mismatch leaves the scene
            // locked.
            if (zHashCode == PlayerPrefs.GetInt(zSceneKeyVerification))
            {
                mSceneAllowEnterLimitation[zSceneId] = true;
            }
        }
    }

    /// <summary>
    /// Writes 1 or 0 together with the matching check value.
    /// </summary>
    private void SaveSceneLimitation(GameSceneId pSceneId, bool pAllowEnter)
    {
        string  zSceneKey = MakeSceneAllowEnterKey(pSceneId);
        int zAllowEnter = pAllowEnter ? 1 : 0;
        PlayerPrefs.SetInt(zSceneKey, zAllowEnter);
        
        string zSceneKeyVerification = (zSceneKey + "_verification").GetHashCode().ToString();
        int zHashCode = (EncryptionPrefix + zAllowEnter.ToString()).GetHashCode();
        PlayerPrefs.SetInt(zSceneKeyVerification, zHashCode);
    }
    
    /// <summary>
    /// Builds text such as "scene_allow_enter_id_Spa" from the enum name and returns its hash as
    /// decimal text, so each scene gets its own key.
    /// </summary>
    private string MakeSceneAllowEnterKey(GameSceneId pSceneId)
    {
        string roomKey = string.Format("{0}_{1}", mSceneAllowEnterKey, pSceneId);
        return roomKey.GetHashCode().ToString();
    }
    #endregion SceneAllowEnterLimitation
    //============================================================================================
    #region AdsRemoved

    /// <summary>
    /// Gets a value indicating whether this <see cref="GameData"/> ads is removed.
    /// </summary>
    /// <value><c>true</c> if ads is removed; otherwise, <c>false</c>.</value>
    public bool AdsIsRemoved
    {
        get
        {
            return mAdsIsRemoved;
        }
    }

    /// <summary>
    /// Removes the ads.
    /// </summary>
    public void RemoveAds()
    {
        // Once ads are removed, further calls do nothing, and no method here turns ads back on.
        if (mAdsIsRemoved)
        {
            return;
        }
        
        mAdsIsRemoved = true;
        SaveRemoveAdsState(mAdsIsRemoved);
    }
    
    /// <summary>
    /// Same two-entry scheme as the invitation count, storing 1 or 0.
    /// </summary>
    private void SaveRemoveAdsState(bool pRemoveAds)
    {
        string zRemoveAdsStateKey = mRemoveAdsStateKey.GetHashCode().ToString();
        int pRemoveAdsAsInt = pRemoveAds ? 1 : 0;
        PlayerPrefs.SetInt(zRemoveAdsStateKey, pRemoveAdsAsInt);
        
        string zRemoveAdsStateVerificationKey = (mRemoveAdsStateKey + "_verification").GetHashCode().ToString();
        int zRemoveAdsHashCode = (EncryptionPrefix + pRemoveAdsAsInt.ToString()).GetHashCode();
        PlayerPrefs.SetInt(zRemoveAdsStateVerificationKey, zRemoveAdsHashCode);
    }

    /// <summary>
    /// Reads the saved flag and accepts it only when the check matches.
    /// </summary>
    private void LoadRemoveAdsState()
    {
        // Cleared first, so a missing or unverified record leaves ads on and an earlier true does
        // not carry over.
        mAdsIsRemoved = false;

        string zRemoveAdsStateKey = mRemoveAdsStateKey.GetHashCode().ToString();
        if (!PlayerPrefs.HasKey(zRemoveAdsStateKey))
        {
            return;
        }
        
        int zRemoveAds = PlayerPrefs.GetInt(zRemoveAdsStateKey);
        string zRemoveAdsStateVerificationKey = (mRemoveAdsStateKey + "_verification").GetHashCode().ToString();
        int zRemoveAdsHashCode = (EncryptionPrefix + zRemoveAds.ToString()).GetHashCode();
        if (zRemoveAdsHashCode == PlayerPrefs.GetInt(zRemoveAdsStateVerificationKey))
        {
            // Only exactly 1 counts as removed; any other verified value gives false.
            mAdsIsRemoved = zRemoveAds == 1;
        }
    }
    #endregion AdsRemoved

    #region Purchase

    #region PackageConfiguration

    /// <summary>
    /// The five products the store shows, in the order they are added.
    /// </summary>
    private List<TallenorStoreProductItemData> mStoreProductDatas;
    /// <summary>
    /// Products kept out of the store list. InitStoreProductInfos clears this and adds nothing, so
    /// HiddenStoreData returns null for every id after Init.
    /// </summary>
    private Dictionary<GameStoreProductId, TallenorStoreProductItemData> mHiddenProductDatas;

    /// <summary>
    /// Builds the scene lock table and the store products together; the three locked scenes are the
    /// ones the products unlock.
    /// </summary>
    private void InitStoreProductInfos()
    {
        // Clearing an existing table instead of replacing it keeps the same dictionary instance
        // when Init runs again.
        if (mSceneAllowEnterLimitation == null)
        {
            mSceneAllowEnterLimitation = new Dictionary<GameSceneId, bool>();
        }
        else
        {
            mSceneAllowEnterLimitation.Clear();
        }
        // Spa, Photo and Prince start locked; LoadSceneLimitation later turns saved unlocks back
        // to true.
        mSceneAllowEnterLimitation.Add(GameSceneId.Spa, false);
        mSceneAllowEnterLimitation.Add(GameSceneId.Photo, false);
        mSceneAllowEnterLimitation.Add(GameSceneId.Prince, false);

        // The plugin manager supplies the bundle identifier for each product id.
        // PurchaseStoreProduct later matches on that identifier.
        GamePluginManager zSharePluginManager = GamePluginManager.ShareManager;
        TallenorStoreProductItemData zItemData = null;

        if (mStoreProductDatas == null)
        {
            mStoreProductDatas = new List<TallenorStoreProductItemData>();
        }
        else
        {
            mStoreProductDatas.Clear();
        }
        
        //解锁全部服装
        string[] zAllDressPacks = { "model_makeup_002", "model_basic_002", "model_crown_002", "model_earrings_002", "model_gloves_002",
            "model_hair_002", "model_handchain_002", "model_necklace_002", "model_shoes_002", "model_shortdress_002",
            "model_stick_002", "model_stockings_002", "model_longdress_002", "model_basic_002",  "model_makeup_002" };
        // Unlock_All bundles four contents: every dress pack, lifting the invitation limit,
        // unlocking Prince, Spa and Photo, and ad removal. Every product receives EncryptionPrefix
        // through the getter, so the prefix is resolved before the first product is built.
        zItemData = new TallenorStoreProductItemData(EncryptionPrefix, 
                                                 zSharePluginManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All), 
                                                 "txt_store_product_title_01", 
                                                 new TallenorUISpriteButtonData("princess_store_ui_block_all", string.Empty), 
                                                 string.Empty,
                                                 new TallenorStoreProductItemContentBaseData[]
                                                 { 
                                                     new GameStoreProductItemContentDressModelPackData(zAllDressPacks),
                                                     new GameStoreProductItemContentInvitationLimitationData(),
                                                     new GameStoreProductItemContentSceneLimitationData(new GameSceneId[]
                                                                                                        {
                                                                                                            GameSceneId.Prince, 
                                                                                                            GameSceneId.Spa, 
                                                                                                            GameSceneId.Photo
                                                                                                        }),
                                                     new GameStoreProductItemContentRemoveAdsData()
                                                 });
        mStoreProductDatas.Add(zItemData);

        //解锁舞厅
        zItemData = new TallenorStoreProductItemData(EncryptionPrefix, 
                                                 zSharePluginManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Ballroom), 
                                                 "txt_store_product_title_02", 
                                                 new TallenorUISpriteButtonData("princess_store_ui_block_ballroom", string.Empty), 
                                                 string.Empty,
                                                 new TallenorStoreProductItemContentBaseData[]
                                                 { 
                                                     new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.Prince})
                                                 });
        // The ballroom product lists GameSceneId.Prince, the same scene that invitations also
        // open.
        mStoreProductDatas.Add(zItemData);

        //解锁SPA
        zItemData = new TallenorStoreProductItemData(EncryptionPrefix, 
                                                 zSharePluginManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Spa), 
                                                 "txt_store_product_title_03", 
                                                 new TallenorUISpriteButtonData("princess_store_ui_block_spa", string.Empty), 
                                                 string.Empty,
                                                 new TallenorStoreProductItemContentBaseData[]
                                                 { 
                                                     new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.Spa})
                                                 });
        mStoreProductDatas.Add(zItemData);

        //解锁摄影
        zItemData = new TallenorStoreProductItemData(EncryptionPrefix, 
                                                 zSharePluginManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo), 
                                                 "txt_store_product_title_04", 
                                                 new TallenorUISpriteButtonData("princess_store_ui_block_photo", string.Empty), 
                                                 string.Empty,
                                                 new TallenorStoreProductItemContentBaseData[]
                                                 { 
                                                     new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.Photo})
                                                 });
        mStoreProductDatas.Add(zItemData);

        //服装模型包
        zItemData = new TallenorStoreProductItemData(EncryptionPrefix, 
                                                 zSharePluginManager.StoreProductBundleIdentifier(GameStoreProductId.Dresses), 
                                                 "txt_store_product_title_05", 
                                                 new TallenorUISpriteButtonData("princess_store_ui_block_dressup_makeup", string.Empty), 
                                                 string.Empty,
                                                 new TallenorStoreProductItemContentBaseData[]
                                                 { 
                                                     new GameStoreProductItemContentDressModelPackData(zAllDressPacks)
                                                 });
        // The Dresses product carries the same pack list as Unlock_All.
        mStoreProductDatas.Add(zItemData);
        
        //去广告
        zItemData = new GameStoreProductItemData(EncryptionPrefix, 
                                                 zSharePluginManager.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds), 
                                                 "txt_store_remove_ads", 
                                                 new TallenorUISpriteButtonData("princess_store_ui_btn_background", string.Empty),
                                                 string.Empty,
                                                 new TallenorStoreProductItemContentBaseData[]
                                                 { 
                                                     new GameStoreProductItemContentRemoveAdsData()
                                                 },
                                                 "txt_store_no_ads");
        // The ad-removal product is built as GameStoreProductItemData with one extra text key and
        // is stored in the same list as the other items.
        mStoreProductDatas.Add(zItemData);

        // The hidden product table is cleared or created here, not filled.
        if (mHiddenProductDatas == null)
        {
            mHiddenProductDatas = new Dictionary<GameStoreProductId, TallenorStoreProductItemData>();
        }
        else
        {
            mHiddenProductDatas.Clear();
        }
    }

    /// <summary>
    /// 系统中支持的所有内购产品.
    /// </summary>
    /// <value>The store product datas.</value>
    public List<TallenorStoreProductItemData> StoreProductDatas
    {
        get
        {
            // Returns the list itself, so callers see the products in the order they were added.
            return mStoreProductDatas;
        }
    }

    /// <summary>
    /// 系统隐藏的内购产品，UI系统并不展示的内购产品数据.
    /// </summary>
    /// <returns>The store data.</returns>
    /// <param name="pProductId">P product identifier.</param>
    public TallenorStoreProductItemData HiddenStoreData(GameStoreProductId pProductId)
    {
        // Unknown ids return null.
        if (!mHiddenProductDatas.ContainsKey(pProductId))
        {
            return null;
        }
        
        return mHiddenProductDatas[pProductId];
    }

    /// <summary>
    /// 成功购买指定产品，设置产品的购买状态.
    /// </summary>
    /// <param name="pProductBundleId">P product bundle identifier.</param>
    public void PurchaseStoreProduct(string pProductBundleId)
    {
        // Matches on the bundle identifier and stops at the first hit. An unknown id changes
        // nothing and saves nothing.
        foreach (TallenorStoreProductItemData zData in mStoreProductDatas)
        {
            if (zData.BundleId != pProductBundleId)
            {
                continue;
            }
            
            // Purchase is called on the stored item itself, so later reads of StoreProductDatas
            // see the new state.
            zData.Purchase();
            
            // Flushed right after Purchase, so preference writes made during the purchase reach
            // disk.
            SaveRecord();
            break;
        }
    }
    #endregion PackageConfiguration
    #endregion Purchase

    #region Character

    /// <summary>
    /// 游戏角色骨骼点.
    /// </summary>
    /// <value>The name of the character root bone.</value>
    public string CharacterRootBoneName
    {
        get
        {
            // The bone name is fixed and not read from configuration.
            return "character";
        }
    }

    /// <summary>
    /// 游戏角色基本的Idle动作数据.
    /// </summary>
    /// <value>The character basic idle anim data.</value>
    private TallenorRoleIdleAnimData mCharacterBasicIdleAnimData;


    /// <summary>
    /// 游戏角色基本的Idle动作数据(拿着魔法棒）.
    /// </summary>
    /// <value>The character basic idle anim data.</value>
    private TallenorRoleIdleAnimData mCharacterWithStickBasicIdleAnimData;

    /// <summary>
    /// 游戏角色基本的上妆Idle.
    /// </summary>
    private TallenorRoleIdleAnimData mCharacterMakeupIdleAnimData;

    /// <summary>
    /// 游戏角色基本walk动作数据.
    /// </summary>
    /// <value>The character walk anim data.</value>
    private TallenorRoleIdleAnimData mCharacterWalkAnimData;
    
    /// <summary>
    /// 游戏角色基本award动作数据.
    /// </summary>
    /// <value>The character award anim data.</value>
    private TallenorRoleIdleAnimData mCharacterAwardAnimData;

    /// <summary>
    /// 游戏角色闭眼数据
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterCloseEyesLong;
    
    /// <summary>
    /// 游戏角色低头 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterBow;
    /// <summary>
    /// 游戏角色重新低头 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterReBow;
    /// <summary>
    /// 游戏角色仰头 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterLookUp;
    /// <summary>
    /// 游戏角色重新仰头 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterReLookUp;

    /// <summary>
    /// 游戏角色闭眼 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterClosedEyes;
    /// <summary>
    /// 游戏角色睁眼 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterOpenEyes;
    /// <summary>
    /// 游戏角色：疼状态的眼部 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterPain;
    /// <summary>
    /// 游戏角色：闻气 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterSmell;
    /// <summary>
    /// 游戏角色：左右观察 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterLeftORRight;

    /// <summary>
    /// 游戏角色睁开眼睛淡入 的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterOpenEyeAfterSteam;
    /// <summary>
    /// 游戏角色睁开眼睛淡出  的数据.
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterCloseEyeAfterSteam;

    /// <summary>
    /// 游戏角色拿出魔法学
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterOnStickAppear;

    /// <summary>
    /// 游戏角色放回魔法学
    /// </summary>
    public TallenorRoleIdleAnimData mCharacterOnStickDisappear;
    /// <summary>
    /// 记录前一帧的
    /// </summary>
    public GameObject mLastStickObj;


    //============================================================================================
    #region CharacterRandomPlayerDatas

    private TallenorRoleIdleAnimPlayerData mCharacterDressPoseAnimPlayerData;
    /// <summary>
    /// Each player object pairs a base idle clip with a pool of extra clips and a switch mode. All
    /// are built once in InitMainCharacerInfos, and the getters below return those same instances.
    /// </summary>
    private TallenorRoleIdleAnimPlayerData mCharacterDressWithStickPoseAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterMakeupPoseAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterSpaEyeAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterPhotoPoseAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterPhotoWithStickPoseAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterFreeWalkAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterRedCarpetAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterRedCarpetPoseOneByOneData;
    private TallenorRoleIdleAnimPlayerData mCharacterRedCarpetGetOffData;
    private TallenorRoleIdleAnimPlayerData mCharacterCupIdelAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterCupPoseAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterCupAwardAnimPlayerData;
    private TallenorRoleIdleAnimPlayerData mCharacterCupLoseAnimPlayerData;

    /// <summary>
    /// Some clip lists are shared. mCharacterCarpetPoseAnimDatas feeds three players: red carpet
    /// random, red carpet one by one and cup pose. mCharacterDressWithStickPoseAnimDatas feeds two.
    /// Editing one of these lists changes every player that uses it.
    /// </summary>
    private List<TallenorRoleIdleAnimData> mCharacterDressPoseAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterDressWithStickPoseAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterMakeupPoseAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterSpaEyePoseAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterCarpetPoseAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterGetOffAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterCarpetWaveAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterPhotoPoseAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterWalkStopAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterCupRandomAnimDatas;
    private List<TallenorRoleIdleAnimData> mCharacterLoseAnimDatas;

    /// <summary>
    /// 游戏角色基本展示换装 的Idle数据.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterDressPoseAnimPlayerData
    {
        get
        {
            // Every getter in this region returns null until Init has run InitMainCharacerInfos.
            return mCharacterDressPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 游戏角色基本展示换装,拿魔法棒的Idle数据.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterDressWithStickPoseAnimPlayerData
    {
        get
        {
            return mCharacterDressWithStickPoseAnimPlayerData;
        }
    }
    
    /// <summary>
    /// 游戏角色基本的上妆 Idle数据.
    /// </summary>
    /// <value>The character makeup pose anim clips.</value>
    public TallenorRoleIdleAnimPlayerData CharacterMakeupPoseAnimPlayerData
    {
        get
        {
            return mCharacterMakeupPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 游戏角色分敷眼膜 的Idle数据.
    /// </summary>
    /// <value>The character makeup pose anim clips.</value>
    public TallenorRoleIdleAnimPlayerData CharacterSpaEyeAnimPlayerData
    {
        get
        {
            return mCharacterSpaEyeAnimPlayerData;
        }
    }

    /// <summary>
    ///  游戏角色基本的摄影 Idle数据.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterPhotoPoseAnimPlayerData
    {
        get
        {
            return mCharacterPhotoPoseAnimPlayerData;
        }
    }
    /// <summary>
    ///  游戏角色基本的摄影 拿魔法棒 的 Idle数据.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterPhotoWithStickPoseAnimPlayerData
    {
        get
        {
            return mCharacterPhotoWithStickPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 游戏角色基本走动的Idle数据.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterFreeWalkAnimPlayerData
    {
        get
        {
            return mCharacterFreeWalkAnimPlayerData;
        }
    }

    /// <summary>
    /// 游戏角色基本的红毯PS系列的Idle数据.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterRedCarpetAnimPlayerData
    {
        get
        {
            return mCharacterRedCarpetAnimPlayerData;
        }
    }

    /// <summary>
    /// 一个一个顺序地播放 Pose动画.
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterRedCarpetOneByOnePlayerData
    {
        get
        {
            return mCharacterRedCarpetPoseOneByOneData;
        }
    }

    /// <summary>
    /// 公主下车
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterRedCarpetGetOffData
    {
        get
        {
            return mCharacterRedCarpetGetOffData;
        }
    }

    /// <summary>
    /// 游戏王子待机
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterCupIdelAnimPlayerData
    {
        get
        {
            return mCharacterCupIdelAnimPlayerData;
        }
    }
    /// <summary>
    /// 游戏王子邀请
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterCupPoseAnimPlayerData
    {
        get
        {
            return mCharacterCupPoseAnimPlayerData;
        }
    }
    /// <summary>
    /// 游戏王子颁奖
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterCupAwardPlayerData
    {
        get
        {
            return mCharacterCupAwardAnimPlayerData;
        }
    }
    
    /// <summary>
    /// 游戏王子落选
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterCupLosePlayerData
    {
        get
        {
            return mCharacterCupLoseAnimPlayerData;
        }
    }

    
    #endregion CharacterRandomPlayerDatas
    //============================================================================================
    
    private void InitMainCharacerInfos()
    {
        // Base clips are built first because several players below reuse them as their idle clip.
        // The second and third constructor arguments are an optional audio entry and an optional
        // list of appended content, null when absent.
        mCharacterBasicIdleAnimData = new TallenorRoleIdleAnimData("Standby", null, null);
        mCharacterWithStickBasicIdleAnimData = new TallenorRoleIdleAnimData("FairyGold02", null, null);
        mCharacterMakeupIdleAnimData = new TallenorRoleIdleAnimData("facestandby", null, null);
        mCharacterWalkAnimData = new TallenorRoleIdleAnimData("Walk_001", null, null);
        mCharacterAwardAnimData = new TallenorRoleIdleAnimData("award_001", null, null);
        // Fields set from here on are public, so any holder of the instance can replace them after
        // Init.
        mCharacterCloseEyesLong = new TallenorRoleIdleAnimData("close_eyesLong", null, null);

        mCharacterBow = new TallenorRoleIdleAnimData("headdown", null, null);
        mCharacterReBow = new TallenorRoleIdleAnimData("headdown0", null, null);
        mCharacterLookUp = new TallenorRoleIdleAnimData("headup", null, null);
        mCharacterReLookUp = new TallenorRoleIdleAnimData("headup0", null, null);
        mCharacterClosedEyes = new TallenorRoleIdleAnimData("close_eyes", null, null);
        mCharacterOpenEyes = new TallenorRoleIdleAnimData("open_eyes", null, null);
        // The spa reaction clips carry audio entries, and their identifiers are passed through
        // unchanged.
        mCharacterPain = new TallenorRoleIdleAnimData("spa03", new TallenorRoleIdleAnimAudioData("3.12", false), null);
        mCharacterSmell = new TallenorRoleIdleAnimData("spa02", new TallenorRoleIdleAnimAudioData("3.13", false), null);
        mCharacterLeftORRight = new TallenorRoleIdleAnimData("spa01", new TallenorRoleIdleAnimAudioData("3.4", false), null);
        mCharacterOpenEyeAfterSteam = new TallenorRoleIdleAnimData("spa040", null, null);
        mCharacterCloseEyeAfterSteam = new TallenorRoleIdleAnimData("spa04", new TallenorRoleIdleAnimAudioData("3.10", false), null);
        // The stick appear and disappear clips carry identical audio entries.
        mCharacterOnStickAppear = new TallenorRoleIdleAnimData("FairyGold01", new TallenorRoleIdleAnimAudioData("1.5", false), null);
        mCharacterOnStickDisappear = new TallenorRoleIdleAnimData("FairyGold06", new TallenorRoleIdleAnimAudioData("1.5", false), null);

        mCharacterDressPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        // Only the last dress pose, changeclothes06, carries appended content: one "magic_all_001"
        // entry with a clone-target map from "princess" to itself.
        List<TallenorRoleIdleAnimAppendContentData> zDressContentPlayers = new List<TallenorRoleIdleAnimAppendContentData>();
        Dictionary<string, string[]> zCloneTargetDressCategorys = new Dictionary<string, string[]>();
        zCloneTargetDressCategorys.Add("princess", new string[]{"princess"});
        zDressContentPlayers.Add(new TallenorRoleIdleAnimAppendContentData("magic_all_001", zCloneTargetDressCategorys));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes01", new TallenorRoleIdleAnimAudioData("3.4", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes02", new TallenorRoleIdleAnimAudioData("3.3", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes03", new TallenorRoleIdleAnimAudioData("3.1", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes04", new TallenorRoleIdleAnimAudioData("3.3", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes05", new TallenorRoleIdleAnimAudioData("3.2", false), null));
        // changeclothes05 is listed twice, so it fills two of the seven slots in the dress pool.
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes05", new TallenorRoleIdleAnimAudioData("3.2", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes06", new TallenorRoleIdleAnimAudioData("3.2", false), zDressContentPlayers));

        mCharacterDressWithStickPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterDressWithStickPoseAnimDatas.Add(new TallenorRoleIdleAnimData("FairyGold03", new TallenorRoleIdleAnimAudioData("3.4", false), null));
        mCharacterDressWithStickPoseAnimDatas.Add(new TallenorRoleIdleAnimData("FairyGold04", new TallenorRoleIdleAnimAudioData("3.3", false), null));
        mCharacterDressWithStickPoseAnimDatas.Add(new TallenorRoleIdleAnimData("FairyGold05", new TallenorRoleIdleAnimAudioData("3.1", false), null));

        mCharacterMakeupPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("faceblink01", new TallenorRoleIdleAnimAudioData("3.3", false), null)); 
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("faceblink02", new TallenorRoleIdleAnimAudioData("3.8", false), null));
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("faceblink03", new TallenorRoleIdleAnimAudioData("3.5", false), null));
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("faceblink04", new TallenorRoleIdleAnimAudioData("3.11", false), null));
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("faceblink05", new TallenorRoleIdleAnimAudioData("3.9", false), null));
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("facenotblink01", new TallenorRoleIdleAnimAudioData("3.9", false), null));
        // The last two makeup poses have no audio entry.
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("facenotblink02", null, null));
        mCharacterMakeupPoseAnimDatas.Add(new TallenorRoleIdleAnimData("facenotblink03", null, null));

        // The spa eye pool holds only facestandby, the same clip that player uses as its idle.
        mCharacterSpaEyePoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterSpaEyePoseAnimDatas.Add(new TallenorRoleIdleAnimData("facestandby", null, null));

        mCharacterCarpetPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterCarpetPoseAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_001", null, null));
        mCharacterCarpetPoseAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_002", null, null));
        mCharacterCarpetPoseAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_003", null, null));
        mCharacterCarpetPoseAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_004", null, null));
        mCharacterCarpetPoseAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_005", null, null));
        // carpetPOSS_006 is in this pose pool, while the ShowPose flow uses only 001 to 005.
        mCharacterCarpetPoseAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_006", null, null));

        mCharacterCarpetWaveAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterCarpetWaveAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_006", null, null));

        // The photo pool reuses changeclothes04 and changeclothes05 from the dress pool, with the
        // same audio entries.
        mCharacterPhotoPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("photopose01", new TallenorRoleIdleAnimAudioData("3.6", false), null));
        mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("photopose02", new TallenorRoleIdleAnimAudioData("3.7", false), null));
        mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("photopose03", new TallenorRoleIdleAnimAudioData("3.8", false), null));
        mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes04", new TallenorRoleIdleAnimAudioData("3.3", false), null));
        mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("changeclothes05", new TallenorRoleIdleAnimAudioData("3.2", false), null));

        mCharacterGetOffAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterGetOffAnimDatas.Add(new TallenorRoleIdleAnimData("carpetShow_001", null, null));

        mCharacterWalkStopAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterWalkStopAnimDatas.Add(new TallenorRoleIdleAnimData("Walk_001", null, null));

        mCharacterCupRandomAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterCupRandomAnimDatas.Add(new TallenorRoleIdleAnimData("carpetPOSS_001", null, null));

        mCharacterLoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        // The lose pool has four entries, in the order award_0010, award_0011, award_0011,
        // award_0010.
        mCharacterLoseAnimDatas.Add(new TallenorRoleIdleAnimData("award_0010", null, null));
        mCharacterLoseAnimDatas.Add(new TallenorRoleIdleAnimData("award_0011", null, null));
        mCharacterLoseAnimDatas.Add(new TallenorRoleIdleAnimData("award_0011", null, null));
        mCharacterLoseAnimDatas.Add(new TallenorRoleIdleAnimData("award_0010", null, null));


        //============================================================================================
        mCharacterDressPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
                                                                           0.4f, 
                                                                           mCharacterBasicIdleAnimData, 
                                                                           mCharacterDressPoseAnimDatas, 
                                                                           null,
                                                                           null);

        // The stick variants use FairyGold02 as their idle instead of Standby. The float argument
        // differs per player and is passed through unchanged: 0.4 for dress, 0.5 for makeup, 0.8
        // for spa eye, 0.6 for photo, 0.1 for red carpet and 1 for the one-by-one players.
        mCharacterDressWithStickPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
                                                                           0.4f,
                                                                           mCharacterWithStickBasicIdleAnimData,
                                                                           mCharacterDressWithStickPoseAnimDatas,
                                                                           null,
                                                                           null);
        mCharacterMakeupPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
                                                                            0.5f,
                                                                            mCharacterMakeupIdleAnimData, 
                                                                            mCharacterMakeupPoseAnimDatas,
                                                                            null,
                                                                            null);
        // Spa eye shares mCharacterMakeupIdleAnimData with the makeup player, so both start from
        // the same idle instance.
        mCharacterSpaEyeAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
                                                                        0.8f, 
                                                                        mCharacterMakeupIdleAnimData, 
                                                                        mCharacterSpaEyePoseAnimDatas,
                                                                        null,
                                                                        null);
        mCharacterPhotoPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
                                                                           0.6f, 
                                                                           mCharacterBasicIdleAnimData, 
                                                                           mCharacterPhotoPoseAnimDatas, 
                                                                           null,
                                                                           null);
        // The photo-with-stick player reuses the dress-with-stick pool, with a different float
        // argument.
        mCharacterPhotoWithStickPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
                                                                           0.6f,
                                                                           mCharacterWithStickBasicIdleAnimData,
                                                                           mCharacterDressWithStickPoseAnimDatas,
                                                                           null,
                                                                           null);

        // Walk uses the one-by-one-once mode with -1, no clip pool and only the walk clip as idle.
        // The cup idle and cup award players follow the same pattern.
        mCharacterFreeWalkAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
                                                                          -1,
                                                                          mCharacterWalkAnimData,
                                                                          null,
                                                                          null,
                                                                          null);

        // The red carpet random player draws from the six-pose carpet pool.
        mCharacterRedCarpetAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
                                                                           0.1f, 
                                                                           mCharacterBasicIdleAnimData,
                                                                           mCharacterCarpetPoseAnimDatas,
                                                                           null,
                                                                           null);

        // The same six-pose pool, here in one-by-one mode.
        mCharacterRedCarpetPoseOneByOneData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne, 
                                                                             1f, 
                                                                             mCharacterBasicIdleAnimData,
                                                                             mCharacterCarpetPoseAnimDatas,
                                                                             null,
                                                                             null);

        // The get-off player's pool holds only carpetShow_001, the clip the GotoffCar flow also
        // names.
        mCharacterRedCarpetGetOffData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne,
                                                                       1f,
                                                                       mCharacterBasicIdleAnimData,
                                                                       mCharacterGetOffAnimDatas,
                                                                       null,
                                                                       null);


        // Cup idle has no pool, only the Standby idle.
        mCharacterCupIdelAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
                                                                       -1f,
                                                                       mCharacterBasicIdleAnimData,
                                                                       null,
                                                                       null,
                                                                       null);
        mCharacterCupPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
                                                                       1f,
                                                                       mCharacterBasicIdleAnimData,
                                                                       mCharacterCarpetPoseAnimDatas,
                                                                       null,
                                                                       null);
        // The award player uses award_001 as its idle and has no pool.
        mCharacterCupAwardAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
                                                                       -1f,
                                                                       mCharacterAwardAnimData,
                                                                       null,
                                                                       null,
                                                                       null);
        // The lose player runs the four-entry lose pool in one-by-one mode over the Standby idle.
        mCharacterCupLoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne,
                                                                       1f,
                                                                       mCharacterBasicIdleAnimData,
                                                                       mCharacterLoseAnimDatas,
                                                                       null,
                                                                       null);
        //============================================================================================
        mRandPimplePos = new float[,]
        {
            { 0.4140625f, 0.36523438f },
            { 0.6171875f, 0.41992188f },
            { 0.31835938f, 0.4453125f },
            { 0.5761719f, 0.4765625f },
            { 0.37109375f, 0.5058594f },
            { 0.49609375f, 0.7285156f }
        };
        // Ten flags, all false by default. The position table above has six rows, so the two
        // arrays differ in length and index ranges must be checked separately.
        mIsCanEaserPimple = new bool[10];
        // mSceneName is a public field created here, so it is null until Init runs. Main and Map
        // map to string.Empty, while Prince and Dance both map to "Dance Scene". Non has no entry.
        mSceneName = new Dictionary<GameSceneId, string>();
        mSceneName.Add(GameSceneId.Main, string.Empty);
        mSceneName.Add(GameSceneId.Role, "Tallenor's Home Scene");
        mSceneName.Add(GameSceneId.Spa, "Spa Scene");
        mSceneName.Add(GameSceneId.MakeUp, "MakeUp Scene");
        mSceneName.Add(GameSceneId.Dress, "DressUp Scene");
        mSceneName.Add(GameSceneId.Store, "Store Scene");
        mSceneName.Add(GameSceneId.Prince, "Dance Scene");
        mSceneName.Add(GameSceneId.Photo, "Photo Scene");
        mSceneName.Add(GameSceneId.Dance, "Dance Scene");
        mSceneName.Add(GameSceneId.Map, string.Empty);
    }

    #endregion Character
    #region culture

    /// <summary>
    /// 记录指定场景中的手势已经被使用过.
    /// </summary>
    /// <param name="pSceneId">P scene identifier.</param>
    /// <param name="pGestureType">P gesture type.</param>
    public void GestureIconUsed(GameSceneId pSceneId,TallenorGestureType pGestureType)
    {
        // The key is the scene name, an underscore and the gesture name, for example "Spa_"
        // followed by the gesture member. Unlike the protected values above, it is neither hashed
        // nor verified, and it is not flushed here.
        PlayerPrefs.SetInt(pSceneId + "_"+pGestureType, 1);
    }

    /// <summary>
    /// 判定特定场景中的提示手势是否已经使用过.
    /// </summary>
    /// <returns><c>true</c>, if icon is used was gestured, <c>false</c> otherwise.</returns>
    /// <param name="pSceneId">P scene identifier.</param>
    public bool GestureIconIsUsed(GameSceneId pSceneId, TallenorGestureType pGestureType)
    {
        // GetInt returns 0 for a missing key, so an unseen gesture reads as unused; any non-zero
        // value reads as used.
        return !(PlayerPrefs.GetInt(pSceneId + "_" + pGestureType) == 0);
    }

	#endregion culture

	#region Scene-Signee&Fans Anim

	/// <summary>
	/// Fan animation players built by InitSceneSignAnimInfos; null until Init.
	/// </summary>
	private TallenorRoleIdleAnimPlayerData mFansSignInAnimPlayerData;
	private TallenorRoleIdleAnimPlayerData mFansSigningAnimPlayerData;

	/// <summary>
	/// 游戏签到和签名的Anim-fan签名
	/// </summary>
	private void InitSceneSignAnimInfos()
	{
		// The same local is reused for both pools, each time replaced by a new list, so the two
		// players do not share a pool.
		List<TallenorRoleIdleAnimData> fansList = null;
		//sign_in
		fansList = new List<TallenorRoleIdleAnimData>();
		fansList.Add(new TallenorRoleIdleAnimData("sign_in", null, null));
		// Both fan players have no base idle (null) and a single-clip pool in one-by-one-once
		// mode.
		mFansSignInAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
		                                                           1f,
		                                                           null,
		                                                           fansList,
		                                                           null,
		                                                           null);
		//signing
		fansList = new List<TallenorRoleIdleAnimData>();
		fansList.Add(new TallenorRoleIdleAnimData("signing", null, null));
		mFansSigningAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
		                                                            1f,
		                                                            null,
		                                                            fansList,
		                                                            null,
		                                                            null);
	}

	/// <summary>
	/// Fan 签到2
	/// </summary>
	public TallenorRoleIdleAnimPlayerData FansSignInAnimPlayerData
	{
		// Returns the stored instance, shared with every caller.
		get
		{
			return mFansSignInAnimPlayerData;
		}
	}
	/// <summary>
	/// Fan 签名
	/// </summary>
	public TallenorRoleIdleAnimPlayerData FansSigningAnimPlayerData
	{
		get
		{
			return mFansSigningAnimPlayerData;
		}
	}
	#endregion Scene-Signee&Fans Anim

	#region PopularValue
	/// <summary>
	/// Records, per name, whether its popularity has been counted since the last reset. Names come
	/// from InitDressUICategoryInfos and from AddRedCarpetPopularValue.
	/// </summary>
	private Dictionary<string, bool> mDressAddPopularValueCategories;
    /// <summary>
    /// Per-scene popularity totals, kept in memory only; nothing in this class writes them to
    /// PlayerPrefs.
    /// </summary>
    private Dictionary<GameSceneId, int> mScenePopularValues;
    /// <summary>
    /// Bonus points per dress name for UpdateDressPopularValue.
    /// </summary>
    private Dictionary<string, int> mDressCategoryPopularValue;

    /// <summary>
    /// 增加相关场景的人气值.
    /// </summary>
    /// <param name="pSceneId">P scene identifier.</param>
    /// <param name="pUICategoryName">P user interface category name.</param>
    public void AddPopularValue(GameSceneId pSceneId, string pUICategoryName)
    {
        // Unregistered or empty names are ignored without a log, unlike the scene checks below,
        // which log errors.
        if (string.IsNullOrEmpty(pUICategoryName) || !mDressAddPopularValueCategories.ContainsKey(pUICategoryName))
        {
            return;
        }

        // This check comes before the scene check, so a name counts once in total, not once per
        // scene.
        if (mDressAddPopularValueCategories[pUICategoryName])
        {
            Debug.Log("[ PopularValue: " + TotalPopularValues + " ]category-" + pUICategoryName + " has added.");
            return;
        }

        // Only Spa, MakeUp, Dress and Dance pass; any other scene is rejected with an error log.
        if (!mScenePopularValues.ContainsKey(pSceneId))
        {
            Debug.LogError("SceneId is Valid");
            return;
        }

        int zPopularValue = 0;
        switch (pSceneId)
        {
            // Fixed points per scene: Spa adds 6 and MakeUp adds 5. Example: "cleanser" in Spa
            // raises Spa from 0 to 6 and marks cleanser counted, so a second call only logs.
            case GameSceneId.Spa:
                zPopularValue = 6;
                break;
            case GameSceneId.MakeUp:
                zPopularValue = 5;
                break;
            // Dress and Dance are valid keys but are handled by their own methods. These cases
            // return without marking the name counted.
            case GameSceneId.Dress:
                Debug.LogError("Call UpdateDressPopularValue() instead.");
                return;
            case GameSceneId.Dance:
                Debug.LogError("Call AddRedCarpetPopularValue() instead.");
                return;
            default:
                Debug.LogError("Invalid SceneId.");
                return;
        }

        // The name is marked only after the value changes, so every early return leaves it
        // available for a later call.
        mScenePopularValues[pSceneId] += zPopularValue;
        mDressAddPopularValueCategories[pUICategoryName] = true;
        Debug.Log("[ PopularValue: " + TotalPopularValues + " ]category-" + pUICategoryName + " successfully added.");
    }

    /// <summary>
    /// Adds the red carpet popular value.
    /// </summary>
    /// <param name="pInteractionName">P interaction name.</param>
    /// <param name="pPopularValue">P popular value.</param>
    public void AddRedCarpetPopularValue(string pInteractionName, int pPopularValue)
    {
        // Null or empty names are ignored without a log.
        if (string.IsNullOrEmpty(pInteractionName))
        {
            return;
        }
        
        // Unknown interaction names are registered on the spot, so any non-empty name counts once
        // until ResetPopularValue.
        if (!mDressAddPopularValueCategories.ContainsKey(pInteractionName))
        {
            mDressAddPopularValueCategories.Add(pInteractionName, false);
        }
        
        if (mDressAddPopularValueCategories[pInteractionName])
        {
            Debug.Log("[ PopularValue: " + TotalPopularValues + " ]category-" + pInteractionName + " has added.");
            return;
        }
        
        // Adds the caller's amount to Dance without checking its sign. Example: ("wave", 10)
        // raises Dance by 10; a later ("wave", 20) only logs.
        mScenePopularValues[GameSceneId.Dance] += pPopularValue;
        mDressAddPopularValueCategories[pInteractionName] = true;
        Debug.Log("[ PopularValue: " + TotalPopularValues + " ]category-" + pInteractionName + " successfully added.");
    }

    /// <summary>
    /// Updates the dress popular value.
    /// </summary>
    /// <param name="pDressCategorys">P dress categorys.</param>
    public void UpdateDressPopularValue(List<string> pDressCategorys)
    {
        // Dress is added in InitDressUICategoryInfos, so after Init this guard passes.
        if (!mScenePopularValues.ContainsKey(GameSceneId.Dress))
        {
            return;
	            
        }
        
        // Replaces rather than adds: the Dress value becomes 30 plus the bonuses of the listed
        // names. Example: {"stockings", "earrings", "hair"} gives 30 + 6 + 5 = 41. An empty list
        // gives 30, a name listed twice counts twice, and a null list throws in the foreach.
        int zPopularValue = 30;
        foreach (string zCategoryName in pDressCategorys)
        {
            if (!mDressCategoryPopularValue.ContainsKey(zCategoryName))
            {
                continue;
            }
            
            zPopularValue += mDressCategoryPopularValue[zCategoryName];
        }
        
        // No name is marked counted, so a later call recomputes the value from its own list.
        mScenePopularValues[GameSceneId.Dress] = zPopularValue;
        Debug.Log("[ PopularValue: " + TotalPopularValues + " ] dress scene successfully update.");
    }

    /// <summary>
    /// 重置人气值.
    /// </summary>
    public void ResetPopularValue()
    {
        // The keys are copied before the loop so values can be set without enumerating the
        // dictionary, and the ContainsKey check always passes because they come from the same
        // dictionary. Names stay registered and are only marked uncounted.
        List<string> zUICategoryNames = new List<string>();
        zUICategoryNames.AddRange(mDressAddPopularValueCategories.Keys);
        foreach (string zUICategoryName in zUICategoryNames)
        {
            if (!mDressAddPopularValueCategories.ContainsKey(zUICategoryName))
            {
                continue;
            }
            
            mDressAddPopularValueCategories[zUICategoryName] = false;
        }
        
        // Scene entries are kept and set to 0, so the four scenes stay valid for the Add methods.
        List<GameSceneId> zPopularValueSceneIds = new List<GameSceneId>();
        zPopularValueSceneIds.AddRange(mScenePopularValues.Keys);
        foreach (GameSceneId zPopularValueSceneId in zPopularValueSceneIds)
        {
            if (!mScenePopularValues.ContainsKey(zPopularValueSceneId))
            {
                continue;
            }
            
            mScenePopularValues[zPopularValueSceneId] = 0;
        }
    }

    /// <summary>
    /// 获取场景的人气值.
    /// </summary>
    /// <returns>The scene popular value.</returns>
    /// <param name="pSceneId">P scene identifier.</param>
    public int GetScenePopularValue(GameSceneId pSceneId)
    {
        // Scenes without a total give 0.
        if (mScenePopularValues.ContainsKey(pSceneId))
        {
            return mScenePopularValues[pSceneId];
        }
        
        return 0;
    }

    /// <summary>
    /// 获取系统总人气值.
    /// </summary>
    /// <value>The total popular values.</value>
    public int TotalPopularValues
    {
        get
        {
            // Sums the four scene totals on every read, including inside the log messages above.
            // Example: Spa 6, MakeUp 5, Dress 41 and Dance 10 give 62.
            int zValue = 0;
            foreach (int zScenePopularValue in mScenePopularValues.Values)
            {
                zValue += zScenePopularValue;
            }
            
            return zValue;
        }
    }
    #endregion PopularValue

    #region Uisliderparamter

    /// <summary>
    /// Fallback palette for GetDressColorSliderPalette, set in InitDressUICategoryInfos.
    /// </summary>
    private string mDressColorSliderDefaultPalette;
    /// <summary>
    /// Per-name palettes. The only entry, hair, equals the default.
    /// </summary>
    private Dictionary<string, string> mDressColorSliderPalettes;

    /// <summary>
    /// 花朵拖动位置的保存
    /// </summary>
    public float[] mUisliderValue = new float[]{ 0.5f,0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
    #endregion Uisliderparamter

    #region MakeupPrams
    /// <summary>
    /// 化妆的贴图如果你不需要这个参数，可以不设置，取相应的生成的贴图数据
    /// </summary>
    public UnityEngine.Texture mMakeupTexture;

    /// <summary>
    /// 化妆系统 UI 代表随机生成的小花的横纵坐标
    /// </summary>
    public float[,] mRandPimplePos;

    /// <summary>
    /// 是否异常上妆
    /// </summary>
    public bool[] mIsCanEaserPimple;
    #endregion MakeupPrams
    public string prince;

    #region CinemaData

    /// <summary>
    /// The interstitials finished time
    /// </summary>
    public float mInterstitialsFinishedTime;

    #endregion CinemaData

}
