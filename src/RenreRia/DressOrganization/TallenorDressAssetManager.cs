/*
 * Tracks and connects the data for a dress-up feature: asset bundle references, downloadable pack
 * descriptions, their cross-links, and small per-device settings. Loading is staged. Reading
 * GlobalDataProgress creates the global pack reference. Once that is ready, the style, skin, slot
 * and model progress getters build their pack references from the global info. After all four are
 * ready, CreatePackDataRelationships links categories, style items, model items, model assets and
 * slots into lookup tables that the query methods read. Four separate init calls each set one bit
 * of a flag set, and AllAssetDataInited reports when all four bits are set.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
/// <summary>
/// Reached through SharedManager; the private constructor stops other code from creating further
/// instances.
/// </summary>
public class TallenorDressAssetManager
{
    #region Single instance

    /// <summary>
    /// Holds the one shared instance, created on first access to SharedManager and never replaced
    /// or reset afterwards.
    /// </summary>
    private static TallenorDressAssetManager mSharedManager = null;

    /// <summary>
    /// Starts with no init bits set; the four Init/Add methods further down each add one bit.
    /// </summary>
    private TallenorDressAssetManager()
    {
        mAssetDataInited = AssetDataInitFlag.NoneInited;
    }

    #endregion 

    #region Static bundle datas

    /// <summary>
    /// Each named bit is set by exactly one method: UICategoryDataInited by AddUICategoryData,
    /// ConfigurationDataInited by InitConfigurationDatas, LightEffectDataInited by
    /// InitLightEffectCategoryConfigurationDatas and AnimationDataInited by
    /// InitRoleAnimationConfigurationDatas. AllDataInited is 1 | 2 | 4 | 8 = 15.
    /// </summary>
    [Flags]
    private enum AssetDataInitFlag {
        NoneInited = 0,
        UICategoryDataInited = 1 << 0,
        ConfigurationDataInited = 1 << 1,
        LightEffectDataInited = 1 << 2,
        AnimationDataInited = 1 << 3,
        AllDataInited = UICategoryDataInited | 
                        ConfigurationDataInited |
                        LightEffectDataInited |
                        AnimationDataInited,
    }

    /// <summary>
    /// Accumulates init bits with |= and is never cleared, so calling an Init method twice leaves
    /// the value unchanged.
    /// </summary>
    private AssetDataInitFlag mAssetDataInited = AssetDataInitFlag.NoneInited;

    public static TallenorDressAssetManager SharedManager
    {
        get
        {
            if (mSharedManager == null) {
                mSharedManager = new TallenorDressAssetManager();
            }
            return mSharedManager;
        }
    }

    /// <summary>
    /// True only when the value is exactly 15 (all four bits set). A partial set such as 1 | 2 = 3
    /// compares unequal and yields false.
    /// </summary>
    public bool AllAssetDataInited
    {
        get
        {
            return (mAssetDataInited == AssetDataInitFlag.AllDataInited);
        }
    }

    /// <summary>
    /// Created empty on first read of the public property. This class never adds entries to it or
    /// to the three dictionaries below; it only removes entries through the Clean methods.
    /// </summary>
    private Dictionary<string, TallenorAssetBundleAssetRefData<UIAtlas>> mLoadedUiAtlasBundleDatas;

    public Dictionary<string, TallenorAssetBundleAssetRefData<UIAtlas>> LoadedUiAtlasBundleDatas
    {
        get
        {
            if (mLoadedUiAtlasBundleDatas == null) {
                mLoadedUiAtlasBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<UIAtlas>>();
            }
            return mLoadedUiAtlasBundleDatas;
        }
    }

    private Dictionary<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>> mLoadedModelBundleDatas;

    public Dictionary<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>> LoadedModelBundleDatas
    {
        get
        {
            if (mLoadedModelBundleDatas == null) {
                mLoadedModelBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>>();
            }
            return mLoadedModelBundleDatas;
        }
    }

    private Dictionary<string, TallenorAssetBundleAssetRefData<Material>> mLoadedMaterialBundleDatas;

    public Dictionary<string, TallenorAssetBundleAssetRefData<Material>> LoadedMaterialBundleDatas
    {
        get
        {
            if (mLoadedMaterialBundleDatas == null) {
                mLoadedMaterialBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<Material>>();
            }
            return mLoadedMaterialBundleDatas;
        }
    }

    private Dictionary<string, TallenorAssetBundleAssetRefData<Texture>> mLoadedTextureBundleDatas;

    public Dictionary<string, TallenorAssetBundleAssetRefData<Texture>> LoadedTextureBundleDatas
    {
        get
        {
            if (mLoadedTextureBundleDatas == null) {
                mLoadedTextureBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<Texture>>();
            }
            return mLoadedTextureBundleDatas;
        }
    }

    /// <summary>
    /// Collects the keys first and removes them after the loop, because removing from a Dictionary
    /// while it is being enumerated throws InvalidOperationException. An entry is dropped when its
    /// CleanAllUnusedDatas call returns true. The method does nothing if the property was never
    /// read.
    /// </summary>
    public void CleanAllUnusedUiAtlasDatas()
    {
        if (mLoadedUiAtlasBundleDatas != null) {
            List<string> removeNames = new List<string>(mLoadedUiAtlasBundleDatas.Count);
            foreach (KeyValuePair<string, TallenorAssetBundleAssetRefData<UIAtlas>> pair in mLoadedUiAtlasBundleDatas) {
                if (pair.Value.CleanAllUnusedDatas()) {
                    removeNames.Add(pair.Key);
                }
            }
            foreach (string name in removeNames) {
                mLoadedUiAtlasBundleDatas.Remove(name);
            }
        }
    }

    /// <summary>
    /// Sweeps the texture, material and model dictionaries, in that order, with the same
    /// collect-then-remove pattern. A dictionary that was never created is skipped. The UI atlas
    /// dictionary is handled only by CleanAllUnusedUiAtlasDatas.
    /// </summary>
    public void CleanAllUnusedModelDatas()
    {
        if (mLoadedTextureBundleDatas != null) {
            List<string> removeNames = new List<string>(mLoadedTextureBundleDatas.Count);
            foreach (KeyValuePair<string, TallenorAssetBundleAssetRefData<Texture>> pair in mLoadedTextureBundleDatas) {
                if (pair.Value.CleanAllUnusedDatas()) {
                    removeNames.Add(pair.Key);
                }
            }
            foreach (string name in removeNames) {
                mLoadedTextureBundleDatas.Remove(name);
            }
        }

        if (mLoadedMaterialBundleDatas != null) {
            List<string> removeNames = new List<string>(mLoadedMaterialBundleDatas.Count);
            foreach (KeyValuePair<string, TallenorAssetBundleAssetRefData<Material>> pair in mLoadedMaterialBundleDatas) {
                if (pair.Value.CleanAllUnusedDatas()) {
                    removeNames.Add(pair.Key);
                }
            }
            foreach (string name in removeNames) {
                mLoadedMaterialBundleDatas.Remove(name);
            }
        }

        if (mLoadedModelBundleDatas != null) {
            List<string> removeNames = new List<string>(mLoadedModelBundleDatas.Count);
            foreach (KeyValuePair<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>> pair in mLoadedModelBundleDatas) {
                if (pair.Value.CleanAllUnusedDatas()) {
                    removeNames.Add(pair.Key);
                }
            }
            foreach (string name in removeNames) {
                mLoadedModelBundleDatas.Remove(name);
            }
        }
    }

    #endregion
 
    #region Pack datas
    
    /// <summary>
    /// The global pack reference is created lazily by GlobalDataProgress. The four dictionaries
    /// below are created on the first read of their matching progress getter and are keyed by the
    /// pack name taken from the global info.
    /// </summary>
    private TallenorDressPackInfoBaseBundleRefData mGlobalPackBundleData;
    private Dictionary<string, TallenorDressIconPackBundleRefData> mStylePackBundleDatas;
    private Dictionary<string, TallenorDressIconPackBundleRefData> mSkinPackBundleDatas;
    private Dictionary<string, TallenorDressPackInfoBaseBundleRefData> mSlotPackBundleDatas;
    private Dictionary<string, TallenorDressModelPackBundleRefData> mModelPackBundleDatas;

    /// <summary>
    /// Always returns -1, the same value GlobalItemInfoVersion returns for embedded items.
    /// GlobalInfoUrl likewise always points under the embedded root.
    /// </summary>
    public int GlobalInfoVersion
    {
        get
        {
            return -1;
        }
    }

    public string GlobalInfoUrl
    {
        get
        {
            return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleInfoDirectory + TallenorDressAssetHelper.DressBundleInfoName + TallenorDressAssetHelper.DressBundleInfoExtension;
        }
    }

    /// <summary>
    /// For embedded items the stored version is ignored and -1 is returned. Otherwise the item's
    /// own version is passed through to the reference data constructors.
    /// </summary>
    public int GlobalItemInfoVersion(TallenorDressGlobalItemInfo pInfo)
    {
        if (pInfo.embedded) {
            return -1;
        }
        return pInfo.version;
    }

    /// <summary>
    /// Casts the PackInfo of the global reference. GlobalDataProgress must therefore have run first
    /// (it creates that reference), and the loaded info must be a TallenorDressGlobalInfo, or the
    /// cast throws. Every URL builder below, except for embedded items, and every pack progress
    /// getter depend on this.
    /// </summary>
    private TallenorDressGlobalInfo GlobalPackInfo
    {
        get
        {
            return (TallenorDressGlobalInfo)mGlobalPackBundleData.PackInfo;
        }
    }

    /// <summary>
    /// Embedded packs resolve to the local embedded root plus the style pack directory.
    /// Downloadable packs resolve to the style base URL from the global info. In both cases the
    /// item's path and the info extension are appended.
    /// </summary>
    public string StylePackUrl(TallenorDressGlobalItemInfo pInfo)
    {
        if (pInfo.embedded) {
            return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleStylePackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
        }
        return GlobalPackInfo.stylePackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
    }

    /// <summary>
    /// Follows the same embedded-or-remote choice as StylePackUrl but uses the model directory and
    /// the model extension rather than the info extension.
    /// </summary>
    public string ModelPackUrl(TallenorDressGlobalItemInfo pInfo)
    {
        if (pInfo.embedded) {
            return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleModelPackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleModelExtension;
        }
        return GlobalPackInfo.modelPackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleModelExtension;
    }

    public string SkinPackUrl(TallenorDressGlobalItemInfo pInfo)
    {
        if (pInfo.embedded) {
            return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleSkinPackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
        }
        return GlobalPackInfo.skinPackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
    }

    public string SlotPackUrl(TallenorDressGlobalItemInfo pInfo)
    {
        if (pInfo.embedded) {
            return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleSlotPackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
        }
        return GlobalPackInfo.slotPackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
    }

    /// <summary>
    /// The low-end suffix is inserted between the path and the texture extension before choosing a
    /// root. For example, with path "beach" on a low-end device, the file part is "beach" + suffix
    /// + extension, whether it goes under the embedded background directory or under bgBaseUrl.
    /// </summary>
    public string BackgroundUrl(TallenorDressGlobalItemInfo pInfo)
    {
        string subFileName = pInfo.path + (TallenorPlatformSpecialSettings.IsLowEndDevice ? TallenorPlatformSpecialSettings.LowEndDeviceAssetSuffix : string.Empty) + TallenorDressAssetHelper.DressBundleTextureExtension;
        if (pInfo.embedded) {
            return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleBackgroundDirectory + subFileName;
        }
        return GlobalPackInfo.bgBaseUrl + subFileName;
    }

    /// <summary>
    /// Returns at the first reference that is downloading. It checks the global, style, model, skin
    /// and slot references in that order and skips any group not yet created. Background and asset
    /// dictionaries are not checked.
    /// </summary>
    public bool HasDatasIsDownloading
    {
        get
        {
            if (mGlobalPackBundleData != null && mGlobalPackBundleData.IsDownloading) {
                return true;
            }
            if (mStylePackBundleDatas != null) {
                foreach (TallenorDressIconPackBundleRefData refData in mStylePackBundleDatas.Values) {
                    if (refData.IsDownloading) {
                        return true;
                    }
                }
            }
            if (mModelPackBundleDatas != null) {
                foreach (TallenorDressModelPackBundleRefData refData in mModelPackBundleDatas.Values) {
                    if (refData.IsDownloading) {
                        return true;
                    }
                }
            }
            if (mSkinPackBundleDatas != null) {
                foreach (TallenorDressIconPackBundleRefData refData in mSkinPackBundleDatas.Values) {
                    if (refData.IsDownloading) {
                        return true;
                    }
                }
            }
            if (mSlotPackBundleDatas != null) {
                foreach (TallenorDressPackInfoBaseBundleRefData refData in mSlotPackBundleDatas.Values) {
                    if (refData.IsDownloading) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Reading this also triggers the lazy creation done in GlobalDataProgress.
    /// </summary>
    public bool GlobalDataIsReady
    {
        get
        {
            return (GlobalDataProgress >= 1.0f);
        }
    }

    /// <summary>
    /// The first read creates the global reference from GlobalInfoUrl and GlobalInfoVersion. After
    /// that it reports the reference's DownloadProgress until IsDownloaded is true, then a flat 1.
    /// </summary>
    public float GlobalDataProgress
    {
        get
        {
            if (mGlobalPackBundleData == null) {
                mGlobalPackBundleData = new TallenorDressPackInfoBaseBundleRefData(this, GlobalInfoUrl, GlobalInfoVersion);
            }
            if (!mGlobalPackBundleData.IsDownloaded) {
                return mGlobalPackBundleData.DownloadProgress;
            }
            return 1.0f;
        }
    }

    public bool StylePackDatasIsReady
    {
        get
        {
            return (StylePackDatasProgress >= 1.0f);
        }
    }

    /// <summary>
    /// On the first read, one icon pack reference is built per style entry in the global info and
    /// keyed by name; Dictionary.Add throws if two entries share a name. The result is the mean of
    /// all DownloadProgress values. For example, three packs at 1, 0.5 and 0 sum to 1.5, which is
    /// below 3, so 0.5 is returned. With no packs, the sum 0 is not below the count 0, so 1 is
    /// returned and no division by zero occurs.
    /// </summary>
    public float StylePackDatasProgress
    {
        get
        {
            // The global info must already be loaded here, because GlobalPackInfo is read;
            // StylePackDatasProgress should be polled only after GlobalDataIsReady.
            if (mStylePackBundleDatas == null) {
                TallenorDressGlobalItemInfo[] stylePackInfos = GlobalPackInfo.stylePackInfos;
                mStylePackBundleDatas = new Dictionary<string, TallenorDressIconPackBundleRefData>(stylePackInfos.Length);
                foreach (TallenorDressGlobalItemInfo stylePackInfo in stylePackInfos) {
                    TallenorDressIconPackBundleRefData refData = new TallenorDressIconPackBundleRefData(this, StylePackUrl(stylePackInfo), GlobalItemInfoVersion(stylePackInfo), stylePackInfo.id);
                    mStylePackBundleDatas.Add(stylePackInfo.name, refData);
                }
            }

            float downloadProgress = 0f;
            foreach (TallenorDressIconPackBundleRefData refData in mStylePackBundleDatas.Values) {
                downloadProgress += refData.DownloadProgress;
            }
            if (downloadProgress < mStylePackBundleDatas.Count) {
                return downloadProgress / mStylePackBundleDatas.Count;
            }
            return 1f;
        }
    }

    public bool SkinPackDatasIsReady
    {
        get
        {
            return (SkinPackDatasProgress >= 1.0f);
        }
    }

    /// <summary>
    /// Same lazy build and averaging as StylePackDatasProgress, applied to the skin pack entries
    /// and the skin URL.
    /// </summary>
    public float SkinPackDatasProgress
    {
        get
        {
            if (mSkinPackBundleDatas == null) {
                TallenorDressGlobalItemInfo[] skinPackInfos= GlobalPackInfo.skinPackInfos;
                mSkinPackBundleDatas = new Dictionary<string, TallenorDressIconPackBundleRefData>(skinPackInfos.Length);
                foreach (TallenorDressGlobalItemInfo skinPackInfo in skinPackInfos) {
                    TallenorDressIconPackBundleRefData refData = new TallenorDressIconPackBundleRefData(this, SkinPackUrl(skinPackInfo), GlobalItemInfoVersion(skinPackInfo), skinPackInfo.id);
                    mSkinPackBundleDatas.Add(skinPackInfo.name, refData);
                }
            }

            float downloadProgress = 0f;
            foreach (TallenorDressIconPackBundleRefData refData in mSkinPackBundleDatas.Values) {
                downloadProgress += refData.DownloadProgress;
            }
            if (downloadProgress < mSkinPackBundleDatas.Count) {
                return downloadProgress / mSkinPackBundleDatas.Count;
            }
            return 1f;
        }
    }

    public bool SlotPackDatasIsReady
    {
        get
        {
            return (SlotPackDatasProgress >= 1.0f);
        }
    }

    /// <summary>
    /// Same lazy build and averaging for slot packs. Slot references use the plain pack info
    /// reference type and are given no pack id.
    /// </summary>
    public float SlotPackDatasProgress
    {
        get
        {
            if (mSlotPackBundleDatas == null) {
                TallenorDressGlobalItemInfo[] slotPackInfos = GlobalPackInfo.slotPackInfos;
                mSlotPackBundleDatas = new Dictionary<string, TallenorDressPackInfoBaseBundleRefData>(slotPackInfos.Length);
                foreach (TallenorDressGlobalItemInfo slotPackInfo in slotPackInfos) {
                    TallenorDressPackInfoBaseBundleRefData refData = new TallenorDressPackInfoBaseBundleRefData(this, SlotPackUrl(slotPackInfo), GlobalItemInfoVersion(slotPackInfo));
                    mSlotPackBundleDatas.Add(slotPackInfo.name, refData);
                }
            }

            float downloadProgress = 0f;
            foreach (TallenorDressPackInfoBaseBundleRefData refData in mSlotPackBundleDatas.Values) {
                downloadProgress += refData.DownloadProgress;
            }
            if (downloadProgress < mSlotPackBundleDatas.Count) {
                return downloadProgress / mSlotPackBundleDatas.Count;
            }
            return 1f;
        }
    }

    public bool ModelPackDatasIsReady
    {
        get
        {
            return (ModelPackDatasProgress >= 1.0f);
        }
    }

    /// <summary>
    /// Same lazy build and averaging for model packs. Their URLs use the model extension.
    /// </summary>
    public float ModelPackDatasProgress
    {
        get
        {
            if (mModelPackBundleDatas == null) {
                TallenorDressGlobalItemInfo[] modelPackInfos = GlobalPackInfo.modelPackInfos;
                mModelPackBundleDatas = new Dictionary<string, TallenorDressModelPackBundleRefData>(modelPackInfos.Length);
                foreach (TallenorDressGlobalItemInfo modelPackInfo in modelPackInfos) {
                    TallenorDressModelPackBundleRefData refData = new TallenorDressModelPackBundleRefData(this, ModelPackUrl(modelPackInfo), GlobalItemInfoVersion(modelPackInfo));
                    mModelPackBundleDatas.Add(modelPackInfo.name, refData);
                }
            }
            
            float downloadProgress = 0f;
            foreach (TallenorDressModelPackBundleRefData refData in mModelPackBundleDatas.Values) {
                downloadProgress += refData.DownloadProgress;
            }
            if (downloadProgress < mModelPackBundleDatas.Count) {
                return downloadProgress / mModelPackBundleDatas.Count;
            }
            return 1f;
        }
    }
	
    #endregion

    #region Relationship datas

    /// <summary>
    /// Background references are built lazily by BackgroundBundleDatas. The category, suit,
    /// basic-item and slot-related tables below are rebuilt by CreatePackDataRelationships.
    /// </summary>
    private Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>> mBackgroundBundleDatas;

    private Dictionary<string, TallenorDressStyleCategoryItemPackData> mStyleCategoryDatas;
    private TallenorDressSkinCategoryItemPackData mSkinCategoryData;

    private Dictionary<string, TallenorUIDressCategoryData> mUICategoryDatas;

    /// <summary>
    /// Suits are grouped per style pack, with the pack info object as the outer key and the suit
    /// name as the inner key.
    /// </summary>
    private Dictionary<TallenorDressStylePackInfo, Dictionary<string, TallenorDressSuitData>> mSuitDatas;
    private Dictionary<string, Dictionary<string, TallenorDressStyleCategoryItemData>> mBasicCategoryStyleItemDatas;
    private List<TallenorDressSkinCategoryItemData> mBasicSkinItemDatas;
    private Dictionary<string, TallenorDressModelPackConfigurationData> mModelPackConfigurationDatas;

    /// <summary>
    /// Maps each category to whether its dressed effect loops. The set below lists the categories
    /// whose effect is shown in photo mode. Both are supplied by
    /// InitLightEffectCategoryConfigurationDatas.
    /// </summary>
    private Dictionary<string, bool> mLightEffectCategoriesByDressed;
    private HashSet<string> mLightEffectCategoriesByPhoto;

    private TallenorRoleIdleAnimPlayerData mRoleAvailableIdleAnimPlayerData;

    /// <summary>
    /// Needs the slot, model, style and skin pack dictionaries and the global info, so it should be
    /// called after all the pack progress getters report ready. Each call replaces the category,
    /// basic-item and suit tables with fresh ones. Broken references are logged as warnings and the
    /// item is kept with those links left unset, so the method keeps going.
    /// </summary>
    public void CreatePackDataRelationships()
    {
        // Generate slot info map
        Dictionary<string, TallenorDressSlotItemInfo> slotItemInfos = new Dictionary<string, TallenorDressSlotItemInfo>();
        // For slot names repeated across slot packs, the first one seen wins and later ones are
        // only logged.
        foreach (TallenorDressPackInfoBaseBundleRefData refData in mSlotPackBundleDatas.Values) {
            TallenorDressSlotPackInfo slotPackInfo = (TallenorDressSlotPackInfo)refData.PackInfo;
            foreach (TallenorDressSlotItemInfo slotItemInfo in slotPackInfo.items) {
                if (!slotItemInfos.ContainsKey(slotItemInfo.name)) {
                    slotItemInfos.Add(slotItemInfo.name, slotItemInfo);
                }
                else {
                    Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: slot info [" + slotItemInfo.name + "] already EXISTS in slotInfos!");
                }
            }
        }

        // Create style / skin category data
        mStyleCategoryDatas = new Dictionary<string, TallenorDressStyleCategoryItemPackData>();
        mSkinCategoryData = new TallenorDressSkinCategoryItemPackData();

        TallenorDressGlobalCatetoryInfo[] categoryInfos = GlobalPackInfo.categoryInfos;
        // Categories come from the global info. A repeated category name keeps the first
        // definition. A category's linked slot is optional and is resolved through the slot map
        // built above.
        foreach (TallenorDressGlobalCatetoryInfo categoryInfo in categoryInfos) {
            if (!mStyleCategoryDatas.ContainsKey(categoryInfo.name)) {
                TallenorDressStyleCategoryItemPackData categoryData = new TallenorDressStyleCategoryItemPackData(categoryInfo);
                mStyleCategoryDatas.Add(categoryInfo.name, categoryData);

                if (!string.IsNullOrEmpty(categoryInfo.linkedSlot)) {
                    if (slotItemInfos.ContainsKey(categoryInfo.linkedSlot)) {
                        categoryData.LinkedSlotItemInfo = slotItemInfos[categoryInfo.linkedSlot];
                    }
                    else {
                        Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: category data [" + categoryInfo.name + "] can NOT link to slot [" + categoryInfo.linkedSlot + "]!");
                    }
                }
            }
            else {
                Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: category info [" + categoryInfo.name + "] already EXISTS in mStyleCategoryDatas!");
            }
        }

        // Generate model & asset data maps
        Dictionary<string, Dictionary<string, TallenorDressModelItemInfo>> modelItemInfoMap = new Dictionary<string, Dictionary<string, TallenorDressModelItemInfo>>();
        Dictionary<string, Dictionary<string, TallenorDressModelAssetInfo>> modelAssetItemInfoMap = new Dictionary<string, Dictionary<string, TallenorDressModelAssetInfo>>();
        // Builds per-model-pack name maps for items and assets. They use the same key as
        // mModelPackBundleDatas, so whenever ContainsKey on that dictionary succeeds further down,
        // the lookups into these two maps succeed as well.
        foreach (KeyValuePair<string, TallenorDressModelPackBundleRefData> pair in mModelPackBundleDatas) {
            TallenorDressModelPackInfo modelPackInfo = pair.Value.ModelPackInfo;

            Dictionary<string, TallenorDressModelItemInfo> modelItemInfos = new Dictionary<string, TallenorDressModelItemInfo>();
            foreach (TallenorDressModelItemInfo modelItemInfo in modelPackInfo.items) {
                if (!modelItemInfos.ContainsKey(modelItemInfo.name)) {
                    modelItemInfos.Add(modelItemInfo.name, modelItemInfo);
                }
                else {
                    Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: model item info [" + modelItemInfo.name + "] already EXISTS in model pack [" + modelPackInfo.name + "]!");
                }
            }
            modelItemInfoMap.Add(pair.Key, modelItemInfos);

            Dictionary<string, TallenorDressModelAssetInfo> modelAssetItemInfos = new Dictionary<string, TallenorDressModelAssetInfo>();
            foreach (TallenorDressModelAssetInfo modelAssetInfo in modelPackInfo.assets) {
                if (!modelAssetItemInfos.ContainsKey(modelAssetInfo.name)) {
                    modelAssetItemInfos.Add(modelAssetInfo.name, modelAssetInfo);
                }
                else {
                    Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: model asset item info [" + modelAssetInfo.name + "] already EXISTS in model pack [" + modelPackInfo.name + "]!");
                }
            }
            modelAssetItemInfoMap.Add(pair.Key, modelAssetItemInfos);
        }

        mBasicCategoryStyleItemDatas = new Dictionary<string, Dictionary<string, TallenorDressStyleCategoryItemData>>();
        mSuitDatas = new Dictionary<TallenorDressStylePackInfo, Dictionary<string, TallenorDressSuitData>>();

        // Create all style item datas
        foreach (TallenorDressIconPackBundleRefData refData in mStylePackBundleDatas.Values) {
            TallenorDressStylePackInfo stylePackInfo = (TallenorDressStylePackInfo)refData.IconPackInfo;

            // Restores the persisted new-unlock bit flags for this style pack before its items are
            // processed.
            DressStylePackLoadItemNewUnlockFlags(stylePackInfo);

            Dictionary<string, TallenorDressSuitData> suitDatas = new Dictionary<string, TallenorDressSuitData>();
            mSuitDatas.Add(stylePackInfo, suitDatas);

            // Each style item is linked in a chain: model pack, then model item within that pack,
            // then the model asset named by that item, then a slot. The chain stops at the first
            // missing link and leaves the later fields unset.
            foreach (TallenorDressStyleItemInfo styleItemInfo in stylePackInfo.items) {
                if (mStyleCategoryDatas.ContainsKey(styleItemInfo.category)) {
                    TallenorDressStyleCategoryItemPackData categoryData = mStyleCategoryDatas[styleItemInfo.category];
                    TallenorDressStyleCategoryItemData itemData = categoryData.AddItemData<TallenorDressStyleCategoryItemData>(styleItemInfo, refData);

                    if (mModelPackBundleDatas.ContainsKey(styleItemInfo.modelPack)) {
                        itemData.linkedModelPackBundleData = mModelPackBundleDatas[styleItemInfo.modelPack];

                        Dictionary<string, TallenorDressModelItemInfo> modelItemInfos = modelItemInfoMap[styleItemInfo.modelPack];
                        if (modelItemInfos.ContainsKey(styleItemInfo.modelItem)) {
                            itemData.linkedModelItemInfo = modelItemInfos[styleItemInfo.modelItem];

                            Dictionary<string, TallenorDressModelAssetInfo> modelAssetItemInfos = modelAssetItemInfoMap[styleItemInfo.modelPack];
                            if (modelAssetItemInfos.ContainsKey(itemData.linkedModelItemInfo.assetName)) {
                                itemData.linkedAssetItemInfo = modelAssetItemInfos[itemData.linkedModelItemInfo.assetName];

                                TallenorDressModelAssetInfo assetItemInfo = itemData.linkedAssetItemInfo;
                                // An asset's own linked slot takes precedence. If the asset names
                                // no slot, or its slot is not in the map, the category's linked
                                // slot is used, which may itself be null.
                                if (!string.IsNullOrEmpty(assetItemInfo.linkedSlot)) {
                                    if (slotItemInfos.ContainsKey(assetItemInfo.linkedSlot)) {
                                        itemData.linkedSlotItemInfo = slotItemInfos[assetItemInfo.linkedSlot];
                                    }
                                    else {
                                        Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + refData.PackId + "-" + styleItemInfo.id + "] can NOT link to slot [" + assetItemInfo.linkedSlot + "]!");
                                    }
                                }
                                if (itemData.linkedSlotItemInfo == null) {
                                    itemData.linkedSlotItemInfo = categoryData.LinkedSlotItemInfo;
                                }
                            }
                            else {
                                Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + refData.PackId + "-" + styleItemInfo.id + "]  can NOT link to model asset item [" + styleItemInfo.modelPack + ", " + itemData.linkedModelItemInfo.assetName + "]!");
                            }
                        }
                        else {
                            Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + refData.PackId + "-" + styleItemInfo.id + "]  can NOT link to model item [" + styleItemInfo.modelPack + ", " + styleItemInfo.modelItem + "]!");
                        }
                    }
                    else {
                        Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + refData.PackId + "-" + styleItemInfo.id + "]  can NOT link to model pack [" + styleItemInfo.modelPack + "]!");
                    }

                    // Add to basic dictionary
                    if (styleItemInfo.isBasic) {
                        Dictionary<string, TallenorDressStyleCategoryItemData> basicItems = null;
                        if (mBasicCategoryStyleItemDatas.ContainsKey(styleItemInfo.category)) {
                            basicItems = mBasicCategoryStyleItemDatas[styleItemInfo.category];
                            if (!basicItems.ContainsKey(itemData.itemInfo.name)) {
                                basicItems.Add(itemData.itemInfo.name, itemData);
                            }
                        }
                        else {
                            basicItems = new Dictionary<string, TallenorDressStyleCategoryItemData>();
                            basicItems.Add(itemData.itemInfo.name, itemData);
                            mBasicCategoryStyleItemDatas.Add(styleItemInfo.category, basicItems);
                        }
                    }

                    // Add item data to suit
                    if (styleItemInfo.inSuits != null) {
                        foreach (string suitName in styleItemInfo.inSuits) {
                            TallenorDressSuitData suitData = null;
                            if (!suitDatas.ContainsKey(suitName)) {
                                suitData = new TallenorDressSuitData(suitName);
                                suitDatas.Add(suitName, suitData);
                            }
                            else {
                                suitData = suitDatas[suitName];
                            }

                            suitData.AddItem(itemData);
                        }
                    }
                }
                else {
                    Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + refData.PackId + "-" + styleItemInfo.id + "]  can NOT add to category data [" + styleItemInfo.category + "]!");
                }
            }
        }

        // Create all skin item datas
        mBasicSkinItemDatas = new List<TallenorDressSkinCategoryItemData>();
        foreach (TallenorDressIconPackBundleRefData refData in mSkinPackBundleDatas.Values) {
            TallenorDressSkinPackInfo skinPackInfo = (TallenorDressSkinPackInfo)refData.IconPackInfo;
            foreach (TallenorDressSkinItemInfo skinItemInfo in skinPackInfo.items) {
                TallenorDressSkinCategoryItemData itemData = mSkinCategoryData.AddItemData<TallenorDressSkinCategoryItemData>(skinItemInfo, refData);

                // Add to basic list
                if (skinItemInfo.isBasic) {
                    mBasicSkinItemDatas.Add(itemData);
                }
            }
        }
    }

    public bool StyleItemIsReady(TallenorDressStyleCategoryItemData pItemData, string pSkinName)
    {
        return (StyleItemProgress(pItemData, pSkinName) >= 1f);
    }

    /// <summary>
    /// Textures count for 0.6, the material for 0.1, and the loaded model completes the item to 1.
    /// For example, with 3 of 5 textures loaded the result is 0.6 × 3 / 5 = 0.36. With all textures
    /// but no material it is 0.6. With the material but no model it is 0.7. With no textures
    /// listed, the texture share is a full 0.6. Additional assets skip the material and model
    /// checks and reach 1 once their textures are in. The item must have its model item, asset and
    /// model pack links set.
    /// </summary>
    public float StyleItemProgress(TallenorDressStyleCategoryItemData pItemData, string pSkinName)
    {
        float progress = 0f;
        int textureLoadedCount = 0;
        List<String> materialTextureNames = StyleItemMaterialTextureNames(pItemData.linkedModelItemInfo.materialInfo, pSkinName);
        foreach (string materialTextureName in materialTextureNames) {
            if (pItemData.linkedModelPackBundleData.IsTextureLoaded(materialTextureName)) {
                ++textureLoadedCount;
            }
        }
        progress += (materialTextureNames.Count > 0) ? 0.6f * textureLoadedCount / materialTextureNames.Count : 0.6f;

        if (textureLoadedCount < materialTextureNames.Count) {
            return progress;
        }

        if (!pItemData.linkedAssetItemInfo.isAdditional) {
            if (!pItemData.linkedModelPackBundleData.IsMaterialLoaded(pItemData.linkedModelItemInfo.materialInfo.shaderName)) {
                return progress;
            }
            progress += 0.1f;

            if (!pItemData.linkedModelPackBundleData.IsModelLoaded(pItemData.linkedAssetItemInfo.name)) {
                return progress;
            }
        }

        return 1f;
    }

    /// <summary>
    /// Returns the common textures first, then the textures of the first skin entry whose name
    /// equals pSkinName. skinNames and skinPropertyInfos are read as parallel arrays by index. If
    /// no skin name matches, only the common textures are returned.
    /// </summary>
    public List<string> StyleItemMaterialTextureNames(TallenorDressMaterialInfo pMateralInfo, string pSkinName)
    {
        List<string> textureList = new List<string>();
        if (pMateralInfo.commonPropertyInfo != null) {
            textureList.AddRange(pMateralInfo.commonPropertyInfo.textures);
        }
        if (pMateralInfo.skinPropertyInfos != null) {
            for (int i = 0; i != pMateralInfo.skinNames.Length; ++i) {
                if (pMateralInfo.skinNames[i] == pSkinName) {
                    textureList.AddRange(pMateralInfo.skinPropertyInfos[i].textures);
                    break;
                }
            }
        }
        return textureList;
    }

    /// <summary>
    /// Built once, on first read, from the background entries in the global info and keyed by name;
    /// a repeated name makes Dictionary.Add throw. It requires the global info to be loaded.
    /// </summary>
    public Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>> BackgroundBundleDatas
    {
        get
        {
            if (mBackgroundBundleDatas == null) {
                TallenorDressGlobalItemInfo[] bgInfos = GlobalPackInfo.bgInfos;
                mBackgroundBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>>(bgInfos.Length);
                foreach (TallenorDressGlobalItemInfo bgInfo in bgInfos) {
                    TallenorAssetBundleAssetRefData<Texture2D> refData = new TallenorAssetBundleAssetRefData<Texture2D>(BackgroundUrl(bgInfo), GlobalItemInfoVersion(bgInfo));
                    mBackgroundBundleDatas.Add(bgInfo.name, refData);
                }
            }
            return mBackgroundBundleDatas;
        }
    }

    /// <summary>
    /// Returns null for an unknown name. The first call also builds the background dictionary.
    /// </summary>
    public TallenorAssetBundleAssetRefData<Texture2D> BackgroundbundleData(string pBackgroundName)
    {
        if (!BackgroundBundleDatas.ContainsKey(pBackgroundName)) {
            return null;
        }
        return BackgroundBundleDatas[pBackgroundName];
    }

    /// <summary>
    /// Reads the table built by CreatePackDataRelationships, so that method must have run first.
    /// Returns null for an unknown category.
    /// </summary>
    public TallenorDressGlobalCatetoryInfo GetDressCategoryInfo(string pCategoryName)
    {
        if (mStyleCategoryDatas.ContainsKey(pCategoryName)) {
            return mStyleCategoryDatas[pCategoryName].Info;
        }
        return null;
    }

    /// <summary>
    /// Entries are keyed by the data's Name, and a later entry with the same name replaces the
    /// earlier one.
    /// </summary>
    public void AddUICategoryData(TallenorUIDressCategoryData pUICategoryData)
    {
        if (mUICategoryDatas == null) {
            mUICategoryDatas = new Dictionary<string, TallenorUIDressCategoryData>();
        }
        mUICategoryDatas[pUICategoryData.Name] = pUICategoryData;

        mAssetDataInited |= AssetDataInitFlag.UICategoryDataInited;
    }

    /// <summary>
    /// The incoming dictionary is stored by reference. Clear runs on the previously stored
    /// dictionary first, so any other holder of that older instance sees it emptied.
    /// </summary>
    public void InitConfigurationDatas(Dictionary<string, TallenorDressModelPackConfigurationData> pModelPackConfigurationDatas)
    {
        if (mModelPackConfigurationDatas != null) {
            mModelPackConfigurationDatas.Clear();
        }
        mModelPackConfigurationDatas = pModelPackConfigurationDatas;

        mAssetDataInited |= AssetDataInitFlag.ConfigurationDataInited;
    }

    public Dictionary<string, TallenorUIDressCategoryData> DressUICategoryDatas
    {
        get
        {
            return mUICategoryDatas;
        }
    }

    /// <summary>
    /// Requires at least one AddUICategoryData call, since the dictionary is created there. Returns
    /// null for unknown names.
    /// </summary>
    public TallenorUIDressCategoryData DressUICategoryData(string pUICategory)
    {
        if (!mUICategoryDatas.ContainsKey(pUICategory)) {
            return null;
        }
        return mUICategoryDatas[pUICategory];
    }

    public TallenorDressStyleCategoryItemPackData StyleCategoryData(string pCategory)
    {
        if (!mStyleCategoryDatas.ContainsKey(pCategory)) {
            return null;
        }
        return mStyleCategoryDatas[pCategory];
    }

    public TallenorDressSkinCategoryItemPackData SkinCategoryData
    {
        get
        {
            return mSkinCategoryData;
        }
    }

    /// <summary>
    /// Builds a new dictionary on each read, with one randomly chosen basic item per category,
    /// keyed by item name. Random.Range with int arguments excludes the upper bound. For example,
    /// with a count of 3 the index is 0 to 2, and the loop counts it down to pick that position in
    /// enumeration order. Categories with no items are skipped.
    /// </summary>
    public Dictionary<string, TallenorDressStyleCategoryItemData> DressRandomInitStyleItemDatas
    {
        get
        {
            Dictionary<string, TallenorDressStyleCategoryItemData> dressItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();

            foreach (Dictionary<string, TallenorDressStyleCategoryItemData> basicDatas in mBasicCategoryStyleItemDatas.Values) {
                if (basicDatas.Count <= 0) {
                    continue;
                }
                int randomIndex = UnityEngine.Random.Range(0, basicDatas.Count);
                foreach (KeyValuePair<string, TallenorDressStyleCategoryItemData> pair in basicDatas) {
                    if (randomIndex <= 0) {
                        dressItemDatas.Add(pair.Key, pair.Value);
                        break;
                    }
                    randomIndex--;
                }
            }

            return dressItemDatas;
        }
    }

    /// <summary>
    /// Picks uniformly from the basic skin list built by CreatePackDataRelationships. A new pick is
    /// made on each read.
    /// </summary>
    public TallenorDressSkinCategoryItemData DressRandomInitSkinItemData
    {
        get
        {
            return mBasicSkinItemDatas[UnityEngine.Random.Range(0, mBasicSkinItemDatas.Count)];
        }
    }

    /// <summary>
    /// Names with no configuration entry are treated as not locked. The check on the next method
    /// treats such names as not hidden in the same way.
    /// </summary>
    public bool DressModelPackIsLocked(string pName)
    {
        if (mModelPackConfigurationDatas.ContainsKey(pName)) {
            return mModelPackConfigurationDatas[pName].IsLocked;
        }
        return false;
    }

    public bool DressModelPackIsHidden(string pName)
    {
        if (mModelPackConfigurationDatas.ContainsKey(pName)) {
            return mModelPackConfigurationDatas[pName].IsHidden;
        }
        return false;
    }

    /// <summary>
    /// For each name, a missing configuration entry is added, or an existing one is cleared of its
    /// locked and hidden flags. Either case counts as a change. Only on a change, and only when
    /// pUpdateNewFlags is true, is every style pack that lists this model pack given new-unlock
    /// flags for its items from that pack. That step needs the style pack dictionary to exist. A
    /// null array does nothing.
    /// </summary>
    public void UnlockDressModelPack(string[] pPackNames, bool pUpdateNewFlags = true)
    {
        if (pPackNames == null) {
            return;
        }

        foreach (string packName in pPackNames) {
            TallenorDressModelPackConfigurationData configuration = null;
            bool changed = false;
            if (!mModelPackConfigurationDatas.ContainsKey(packName)) {
                configuration = new TallenorDressModelPackConfigurationData(false, false);
                mModelPackConfigurationDatas.Add(packName, configuration);

                changed = true;
            }
            else {
                configuration = mModelPackConfigurationDatas[packName];
                if (configuration.IsLocked) {
                    configuration.IsLocked = false;
                    changed = true;
                }
                if (configuration.IsHidden) {
                    configuration.IsHidden = false;
                    changed = true;
                }
            }

            if (!changed || !pUpdateNewFlags) {
                continue;
            }

            foreach (TallenorDressIconPackBundleRefData iconPackData in mStylePackBundleDatas.Values) {
                TallenorDressStylePackInfo stylePackInfo = (TallenorDressStylePackInfo)iconPackData.IconPackInfo;
                foreach (string modelPackName in stylePackInfo.modelPacks) {
                    if (modelPackName == packName) {
                        DressStylePackSetItemNewUnlockFlags(stylePackInfo, packName);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs one bit per item id. The array needs at least (items + 7) / 8 bytes, so 10 items need
    /// 17 / 8 = 2 bytes. An existing shorter array is grown and keeps its current bits. Item id 11,
    /// for example, sets byte 11 / 8 = 1, bit 11 % 8 = 3, which is mask 0x08. The result is then
    /// persisted.
    /// </summary>
    private void DressStylePackSetItemNewUnlockFlags(TallenorDressStylePackInfo pStylePackInfo, string pModelPackName)
    {
        int flagCount = (pStylePackInfo.items.Length + 7) / 8;
        if (pStylePackInfo.itemNewFlags == null) {
            pStylePackInfo.itemNewFlags = new byte[flagCount];
        }
        else if (pStylePackInfo.itemNewFlags.Length < flagCount) {
            Array.Resize(ref pStylePackInfo.itemNewFlags, flagCount);
        }

        foreach (TallenorDressStyleItemInfo styleItemInfo in pStylePackInfo.items) {
            if (styleItemInfo.modelPack == pModelPackName) {
                pStylePackInfo.itemNewFlags[styleItemInfo.id / 8] |= (byte)(1 << (styleItemInfo.id % 8));
            }
        }

        DressStylePackSaveItemNewUnlockFlags(pStylePackInfo);
    }

    /// <summary>
    /// Persists the flag bytes as Base64 in PlayerPrefs under "new_unlock_flag_" plus the pack
    /// name, so each style pack has its own key.
    /// </summary>
    private void DressStylePackSaveItemNewUnlockFlags(TallenorDressStylePackInfo pStylePackInfo)
    {
        string stringValue = Convert.ToBase64String(pStylePackInfo.itemNewFlags);
        PlayerPrefs.SetString("new_unlock_flag_" + pStylePackInfo.name, stringValue);
    }

    /// <summary>
    /// Reads the string stored by DressStylePackSaveItemNewUnlockFlags for this pack and decodes it
    /// back into the pack's flag bytes.
    /// </summary>
    private void DressStylePackLoadItemNewUnlockFlags(TallenorDressStylePackInfo pStylePackInfo)
    {
        string stringValue = PlayerPrefs.GetString("new_unlock_flag_" + pStylePackInfo.name);
        if (string.IsNullOrEmpty(stringValue)) {
            pStylePackInfo.itemNewFlags = null;
        }
        pStylePackInfo.itemNewFlags = Convert.FromBase64String(stringValue);
    }

    /// <summary>
    /// Uses the same byte and bit addressing as the set method. A pack with no flags, or an id
    /// whose byte lies past the end of the array, reads as not new.
    /// </summary>
    public bool DressStylePackIsItemNewUnlocked(TallenorDressStylePackInfo pStylePackInfo, int pItemId)
    {
        if (pStylePackInfo.itemNewFlags == null) {
            return false;
        }
        if (pStylePackInfo.itemNewFlags.Length <= pItemId / 8) {
            return false;
        }
        return ((pStylePackInfo.itemNewFlags[pItemId / 8] & (byte)(1 << (pItemId % 8))) != 0);
    }

    /// <summary>
    /// Clears one item's bit by AND-ing with its inverted mask. For item 11 the mask is 0x08 and
    /// 255 ^ 0x08 = 0xF7. It saves only when that bit was actually set, so repeated cancels do not
    /// rewrite PlayerPrefs.
    /// </summary>
    public void DressStylePackCancelNewUnlockFlag(TallenorDressStylePackInfo pStylePackInfo, int pItemId)
    {
        if (pStylePackInfo.itemNewFlags == null) {
            return;
        }

        int flagIndex = pItemId / 8;
        if (pStylePackInfo.itemNewFlags.Length <= flagIndex) {
            return;
        }

        byte itemFlag = (byte)(1 << (pItemId % 8));
        if ((pStylePackInfo.itemNewFlags[flagIndex] & itemFlag) == 0) {
            return;
        }
        pStylePackInfo.itemNewFlags[flagIndex] &= (byte)(byte.MaxValue ^ itemFlag);

        DressStylePackSaveItemNewUnlockFlags(pStylePackInfo);
    }

    /// <summary>
    /// Both collections are stored by reference. Any previously stored instances are cleared first,
    /// and the light-effect init bit is then set.
    /// </summary>
    public void InitLightEffectCategoryConfigurationDatas(Dictionary<string, bool> pLightEffectCategoriesByDressed, HashSet<string> pLightEffectCategoriesByPhoto)
    {
        if (mLightEffectCategoriesByDressed != null) {
            mLightEffectCategoriesByDressed.Clear();
        }
        mLightEffectCategoriesByDressed = pLightEffectCategoriesByDressed;

        if (mLightEffectCategoriesByPhoto != null) {
            mLightEffectCategoriesByPhoto.Clear();
        }
        mLightEffectCategoriesByPhoto = pLightEffectCategoriesByPhoto;

        mAssetDataInited |= AssetDataInitFlag.LightEffectDataInited;
    }

    /// <summary>
    /// A category with no entry gives false with pLooped set to false. Otherwise it gives true with
    /// the stored looping value. InitLightEffectCategoryConfigurationDatas must have been called
    /// first.
    /// </summary>
    public bool ShouldShowDressedEffect(string pCategory, out bool pLooped)
    {
        if (!mLightEffectCategoriesByDressed.ContainsKey(pCategory)) {
            pLooped = false;
            return false;
        }
        pLooped = mLightEffectCategoriesByDressed[pCategory];
        return true;
    }

    public bool ShouldShowPhotoDressedEffect(string pCategory)
    {
        return mLightEffectCategoriesByPhoto.Contains(pCategory);
    }

    /// <summary>
    /// Stores the animation data as given and sets the last of the four init bits checked by
    /// AllAssetDataInited.
    /// </summary>
    public void InitRoleAnimationConfigurationDatas(TallenorRoleIdleAnimPlayerData pAnimPlayerData)
    {
        mRoleAvailableIdleAnimPlayerData = pAnimPlayerData;

        mAssetDataInited |= AssetDataInitFlag.AnimationDataInited;
    }

    public TallenorRoleIdleAnimPlayerData RoleAvailableIdleAnimPlayerData
    {
        get
        {
            return mRoleAvailableIdleAnimPlayerData;
        }
    }
    #endregion
}

}
