using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
	/// <summary>
	/// Tallenor dress controller.
	/// 
	/// Properties:
	/// 
	/// - The main controller to handle all dress process.
	/// - Use singleton pattern to make assets could persistent among scene changes, so the only one controller has be exist at any scene.
	/// </summary>
	[AddComponentMenu("RenreRia/Dress Organization/Dress Controller")]
	public class TallenorDressController : MonoBehaviour
	{
		/// <summary>
		/// Dress prepare status.
		/// </summary>
		private enum DressPrepareStatus
		{
			/// <summary>
			/// Non is the state before any preparation; Update only acts in DataPrepare and
			/// ModelPrepare, moving them on to DataReady and AllReady.
			/// </summary>
			Non,
			DataPrepare,
			DataReady,
			ModelPrepare,
			AllReady
		}
		
		/// <summary>
		/// The one live instance, set by the first Awake; SharedController returns it and stays
		/// null until then.
		/// </summary>
		private static TallenorDressController mSharedController = null;
		
		private DressPrepareStatus mCurrPrepareStatus;
		/// <summary>
		/// Index into the step list of the current status; reset to 0 whenever a status starts or
		/// finishes.
		/// </summary>
		private int mCurrPrepareStep;
		/// <summary>
		/// Completed proportions plus the partial progress of the current step, exposed as
		/// BasicDressPrepareTotalProgress.
		/// </summary>
		private float mPrepareTotalProgress;
		
		/// <summary>
		/// Sum of the proportions of all finished steps; not reset by PrepareBasicDress, so the
		/// model phase continues from where the data phase ended.
		/// </summary>
		private float mReadyStepProgress;
		/// <summary>
		/// Steps per status, each with a proportion and a progress getter; the five data steps at
		/// 0.1 and the model step at 0.5 add up to 1.0.
		/// </summary>
		private Dictionary<DressPrepareStatus, List<DressStepProgressData>> mStatusStepProgressDatas;
		
		/********************************* private fileds *********************************/
		private TallenorDressAssetManager mAssetManager;
		
		/// <summary>
		/// The currently selected character; the working fields below alias collections inside its
		/// DressCharacterData.
		/// </summary>
		private Transform mCharacterTrans;
		private TallenorRoleIdleAnimationPlayer mCharacterAnimPlayer;
		
		/// <summary>
		/// Instantiated under an item's renderer by DressShowDressedEffect; the instance is
		/// expected to carry a TallenorSkinnedMeshParticleEffect component.
		/// </summary>
		public GameObject DressLightEffectObjectPrefab;
		
		/// <summary>
		/// Passed to each new DressCharacterData when a character is first selected.
		/// </summary>
		public GameObject CharacterShadowObjectPrefab;
		private TallenorSceneObjectShadow mCharacterShadow;
		
		private ParticleSystem mCharacterSuitEffect;
		/// <summary>
		/// Counter that tells timed suit effect stops apart: each play or stop changes it, so a
		/// stale coroutine leaves a newer effect running; -1 means no timed stop is pending.
		/// </summary>
		private int mCharacterSuitEffectId;
		
		/// <summary>
		/// Items from the asset manager's DressRandomInitStyleItemDatas, read once data is ready;
		/// they count toward model progress, can be re-added as basics and are skipped by
		/// CollectDressedUICategorySlotInfo.
		/// </summary>
		private Dictionary<string, TallenorDressStyleCategoryItemData> mInitStyleItemDatas;
		
		/// <summary>
		/// Dressed items of the selected character, keyed by the same item name used for staging
		/// and for the renderer map.
		/// </summary>
		private Dictionary<string, TallenorDressStyleCategoryItemData> mCurrStyleItemDatas;
		/// <summary>
		/// Staged additions and removals; UpdateStyleItems consumes them and clears both.
		/// </summary>
		private Dictionary<string, TallenorDressStyleCategoryItemData> mWillAddedStyleItemDatas;
		private Dictionary<string, TallenorDressStyleCategoryItemData> mWillRemovedStyleItemDatas;
		
		private TallenorDressSkinCategoryItemData mCurrSkinItemData;
		/// <summary>
		/// Skin set by PrepareSwitchSkin and committed by UpdateDressSkin.
		/// </summary>
		private TallenorDressSkinCategoryItemData mWillSwitchedSkinItemData;
		
		/// <summary>
		/// Dressed items that contain the pending skin; UpdateDressSkin rebuilds materials only for
		/// these.
		/// </summary>
		private Dictionary<string, TallenorDressStyleCategoryItemData> mWillSwitchedSkinStyleItemDatas;
		
		/// <summary>
		/// Item name to renderer; an additional item maps to its main item's renderer, so several
		/// keys can share one renderer and one material.
		/// </summary>
		public Dictionary<string, SkinnedMeshRenderer> mDressedSytleItemLinkedRenderers;
		
		/// <summary>
		/// Keyed by shader name plus "_" plus the main asset name; each holder's OneContent is the
		/// main item name and NContents are the additional item names drawn onto its material.
		/// </summary>
		private Dictionary<string, TallenorOneToNObjectHolder<string>> mCurrMainAdditionalItemMaps;
		/// <summary>
		/// Created when data becomes ready, so SetDressCharacter and CleanDressCharacter can only
		/// be used after that.
		/// </summary>
		private Dictionary<Transform, DressCharacterData> mDressCharacterDatas;
		
		/// <summary>
		/// Created lazily on the first AddRewardUnlockDressItem call and held only in memory.
		/// </summary>
		private List<string> mRewardUnlockedDressItems;
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			// A second instance removes only its own component and leaves the first in charge.
			if(mSharedController != null)
			{
				Destroy(this);
				
				return;
			}
			
			// Keeps the controller's object alive across scene loads so dressed state and loaded
			// assets survive.
			DontDestroyOnLoad(this);
			
			mSharedController = this;
			
			mAssetManager = TallenorDressAssetManager.SharedManager;
			
			// Step tables are built once; their lambdas read mAssetManager when called, so a later
			// reassignment is picked up.
			InitStatusStepPrograssDatas();
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// Polled every frame; only the two preparing states do work, and because a finished
			// step advances the index and returns false, each step takes at least one frame.
			switch(mCurrPrepareStatus)
			{
			case DressPrepareStatus.DataPrepare:
				// The asset manager must finish its own initialisation before the weighted steps
				// are checked.
				if(!mAssetManager.AllAssetDataInited)
				{
					break;
				}
				
				if(!AllStepsPrepareIsReadyForStatus(mCurrPrepareStatus))
				{
					break;
				}
				
				// Relationships are built before reading the init items, which come from the same
				// manager.
				mAssetManager.CreatePackDataRelationships();
				
				mInitStyleItemDatas = mAssetManager.DressRandomInitStyleItemDatas;
				
				// The character table starts empty on each data preparation, so any earlier
				// character states are dropped.
				mDressCharacterDatas = new Dictionary<Transform, DressCharacterData>();
				
				Debug.Log(Time.frameCount + "- TallenorDressMainController: Basic Data is Ready.");
				
				mCurrPrepareStatus = DressPrepareStatus.DataReady;
				
				break;
				
			case DressPrepareStatus.ModelPrepare:
				if(!AllStepsPrepareIsReadyForStatus(mCurrPrepareStatus))
				{
					break;
				}
				
				Debug.Log(Time.frameCount + "- TallenorDressMainController: Basic Model is Ready.");
				
				// Forces the progress to exactly 1.0 instead of relying on the float sum of the
				// proportions.
				mReadyStepProgress = 1.0f;
				mPrepareTotalProgress = 1.0f;
				mCurrPrepareStatus = DressPrepareStatus.AllReady;
				mCurrPrepareStep = 0;
				
				break;
			}
		}
		
		public static TallenorDressController SharedController
		{
			get{return mSharedController;}
		}
		
		/// <summary>
		/// Sets the dress character.
		/// </summary>
		public void SetDressCharacter(Transform pCharacterTrans, string pRootBoneName)
		{
			// A null transform is ignored and the current selection stays.
			if(pCharacterTrans == null)
			{
				return;
			}
			
			// When switching away, only the skin references are written back, because the
			// collections are shared with the data object while the skins are replaced by
			// assignment.
			if(mCharacterTrans != null)
			{
				DressCharacterData lData = mDressCharacterDatas[mCharacterTrans];
				
				lData.currSkinItemData = mCurrSkinItemData;
				lData.willSwitchedSkinItemData = mWillSwitchedSkinItemData;
				
				mCharacterAnimPlayer = null;
				
				mCharacterShadow = null;
				
				mCurrStyleItemDatas = null;
				
				mCurrMainAdditionalItemMaps = null;
				
				mCurrSkinItemData = null;
				
				mWillAddedStyleItemDatas = null;
				mWillRemovedStyleItemDatas = null;
				
				mWillSwitchedSkinItemData = null;
				
				mWillSwitchedSkinStyleItemDatas = null;
				
				mDressedSytleItemLinkedRenderers = null;
			}
			
			mCharacterTrans = pCharacterTrans;
			
			DressCharacterData lNewData = null;
			
			// An existing character keeps its dressed items; a new one gets a fresh state built
			// from its transform, root bone name and the shadow prefab.
			if(mDressCharacterDatas.ContainsKey(mCharacterTrans))
			{
				lNewData = mDressCharacterDatas[mCharacterTrans];
			}
			else
			{
				lNewData = new DressCharacterData(mCharacterTrans, pRootBoneName, CharacterShadowObjectPrefab);
				
				mDressCharacterDatas.Add(mCharacterTrans, lNewData);
			}
			
			// From here every working field aliases the selected character's data, so later
			// changes land in that character's state.
			mCharacterAnimPlayer = lNewData.characterAnimPlayer;
			
			mCharacterShadow = lNewData.characterShadow;
			
			mCurrStyleItemDatas = lNewData.currStyleItemDatas;
			
			mCurrMainAdditionalItemMaps = lNewData.currMainAdditionalItemMaps;
			
			mCurrSkinItemData = lNewData.currSkinItemData;
			
			mWillAddedStyleItemDatas = lNewData.willAddedStyleItemDatas;
			mWillRemovedStyleItemDatas = lNewData.willRemovedStyleItemDatas;
			
			mWillSwitchedSkinItemData = lNewData.willSwitchedSkinItemData;
			
			mWillSwitchedSkinStyleItemDatas = lNewData.willSwitchedSkinStyleItemDatas;
			
			mDressedSytleItemLinkedRenderers = lNewData.dressedSytleItemLinkedRenderers;
		}
		
		/// <summary>
		/// Undresses a known character, destroys its shadow and animation player and forgets it,
		/// then restores the previous selection.
		/// </summary>
		public void CleanDressCharacter(Transform pCharacterTrans)
		{
			if(pCharacterTrans == null)
			{
				return;
			}
			
			// Unknown characters are ignored, so a second call for the same transform does
			// nothing.
			if(!mDressCharacterDatas.ContainsKey(pCharacterTrans))
			{
				return;
			}
			
			// Remembered so the selection can be restored once the cleaned character is gone.
			Transform lCharacterTrans = mCharacterTrans;
			
			// The character is known, so a null root bone name is never used here.
			SetDressCharacter(pCharacterTrans, null);
			
			// Stages every dressed item for removal so the update below strips all renderers and
			// releases the bundles they used.
			foreach(KeyValuePair<string, TallenorDressStyleCategoryItemData> lPair in mCurrStyleItemDatas)
			{
				mWillRemovedStyleItemDatas.Add(lPair.Key, lPair.Value);
			}
			
			// No effects, animation update or basic re-add during teardown.
			UpdateStyleItems(false, false, false);
			
			mDressCharacterDatas.Remove(pCharacterTrans);
			
			mCurrStyleItemDatas = null;
			
			mCurrMainAdditionalItemMaps = null;
			
			mCurrSkinItemData = null;
			
			// Destroys the whole shadow object but only the animation player component, not the
			// character.
			if(mCharacterShadow != null)
			{
				Destroy(mCharacterShadow.gameObject);
				mCharacterShadow = null;
			}
			
			if(mCharacterAnimPlayer != null)
			{
				Destroy(mCharacterAnimPlayer);
				mCharacterAnimPlayer = null;
			}
			
			mCharacterTrans = null;
			
			// If the cleaned character was the selected one, nothing is reselected; a null
			// previous selection is also ignored by SetDressCharacter.
			if(lCharacterTrans != pCharacterTrans)
			{
				SetDressCharacter(lCharacterTrans, null);
			}
		}
		
		/// <summary>
		/// Write-only; assigning a new effect also drops any pending timed stop id.
		/// </summary>
		public ParticleSystem MainCharacterSuitEffect
		{
			set
			{
				mCharacterSuitEffect = value;
				
				mCharacterSuitEffectId = -1;
			}
		}
		
		/// <summary>
		/// Suppresses the audio of both the dressed and the suit effects.
		/// </summary>
		public Boolean DressSoundEffectDisabled{get;set;}
		
		/// <summary>
		/// Starts the data phase; Update then walks the five data steps and moves to DataReady.
		/// </summary>
		public void PrepareDressDatas()
		{
			mAssetManager = TallenorDressAssetManager.SharedManager;
			
			// If the manager is not yet initialised, only an error is logged and the status stays
			// unchanged.
			if(!mAssetManager.AllAssetDataInited)
			{
				Debug.LogError("TallenorDressMainController->PrepareBasicDress: asset data not inited !!!");
				
				return;
			}
			
			// Both progress values restart at zero, so the bar begins a fresh run.
			mPrepareTotalProgress = 0.0f;
			mReadyStepProgress = 0.0f;
			
			mCurrPrepareStatus = DressPrepareStatus.DataPrepare;
			mCurrPrepareStep = 0;
		}
		
		/// <summary>
		/// Prepares the basic dress.
		/// </summary>
		public void PrepareBasicDress()
		{
			// Needs a selected character, because the model step reads its current skin and staged
			// items.
			if(mCharacterTrans == null)
			{
				Debug.LogError("TallenorDressMainController->PrepareBasicDress: main character not be set !");
				
				return;
			}
			
			// mReadyStepProgress is kept, so after the data phase the bar continues from 0.5; a
			// model step at 0.4 progress shows 0.5 + 0.4 × 0.5 = 0.7.
			mCurrPrepareStatus = DressPrepareStatus.ModelPrepare;
			mCurrPrepareStep = 0;
		}
		
		/// <summary>
		/// Inits the status step prograss datas.
		/// </summary>
		private void InitStatusStepPrograssDatas()
		{
			mStatusStepProgressDatas = new Dictionary<DressPrepareStatus, List<DressStepProgressData>>();
			
			List<DressStepProgressData> lDatas = new List<DressStepProgressData>();
			
			// Five data steps of 0.1 each make the data phase worth half of the total progress.
			lDatas.Add(new DressStepProgressData(0.1f, ()=>{return mAssetManager.GlobalDataProgress;}));
			lDatas.Add(new DressStepProgressData(0.1f, ()=>{return mAssetManager.StylePackDatasProgress;}));
			lDatas.Add(new DressStepProgressData(0.1f, ()=>{return mAssetManager.SkinPackDatasProgress;}));
			lDatas.Add(new DressStepProgressData(0.1f, ()=>{return mAssetManager.SlotPackDatasProgress;}));
			lDatas.Add(new DressStepProgressData(0.1f, ()=>{return mAssetManager.ModelPackDatasProgress;}));
			
			mStatusStepProgressDatas.Add(DressPrepareStatus.DataPrepare, lDatas);
			
			lDatas = new List<DressStepProgressData>();
			
			// The model phase is one step worth the other half, tracking the load of init and
			// staged items.
			lDatas.Add(new DressStepProgressData(0.5f, ()=>{return AllWillAddedStyleItemsProgress;}));
			
			mStatusStepProgressDatas.Add(DressPrepareStatus.ModelPrepare, lDatas);
		}
		
		/// <summary>
		/// Alls the steps prepare is ready for status.
		/// </summary>
		/// <returns>The steps prepare is ready for status.</returns>
		/// <param name="pStatus">P status.</param>
		private Boolean AllStepsPrepareIsReadyForStatus(DressPrepareStatus pStatus)
		{
			// A status with no step list, or an empty one, counts as ready at once.
			if(!mStatusStepProgressDatas.ContainsKey(pStatus))
			{
				return true;
			}
			
			List<DressStepProgressData> lDatas = mStatusStepProgressDatas[pStatus];
			
			if(lDatas.Count <= 0)
			{
				return true;
			}
			
			// The index stays in range because it is reset to 0 when the last step completes and
			// when each status starts.
			DressStepProgressData lData = lDatas[mCurrPrepareStep];
			float lProgress = lData.StepProgress;
			
			// Example: two data steps done gives 0.2, and a third step at 0.5 progress gives 0.2 +
			// 0.5 × 0.1 = 0.25.
			mPrepareTotalProgress = mReadyStepProgress + (lProgress * lData.StepProportion);
			
			if(lProgress < 1.0f)
			{
				return false;
			}
			
			mReadyStepProgress += lData.StepProportion;
			
			// Moving to the next step returns false, so that step is read on the next frame.
			if(mCurrPrepareStep < (lDatas.Count - 1))
			{
				mCurrPrepareStep++;
				
				return false;
			}
			
			// The last step finished: reset the index for the next status and report ready.
			mCurrPrepareStep = 0;
			
			return true;
		}
		
		/// <summary>
		/// Between 0 and 1 while the step proportions add up to 1.0.
		/// </summary>
		public float BasicDressPrepareTotalProgress
		{
			get{return mPrepareTotalProgress;}
		}
		
		/// <summary>
		/// True only while in DataReady; PrepareBasicDress moves away from it.
		/// </summary>
		public Boolean AllsDressDataPrepareIsReady
		{
			get{return mCurrPrepareStatus == DressPrepareStatus.DataReady;}
		}
		
		public Boolean AllBasicDressPrepareIsReady
		{
			get{return mCurrPrepareStatus == DressPrepareStatus.AllReady;}
		}
		
		/// <summary>
		/// Styles the item is dressed.
		/// </summary>
		/// <returns><c>true</c>, if item is dressed, <c>false</c> otherwise.</returns>
		/// <param name="pName">P name.</param>
		public Boolean StyleItemIsDressed(String pName)
		{
			// Looks up by staging key, which is the item name.
			return mCurrStyleItemDatas.ContainsKey(pName);
		}
		
		/// <summary>
		/// Staging keeps the first data given for a name; later calls with the same name are
		/// ignored.
		/// </summary>
		public void PrepareAddStyleItem(String pName, TallenorDressStyleCategoryItemData pData)
		{
			if(!mWillAddedStyleItemDatas.ContainsKey(pName))
			{
				mWillAddedStyleItemDatas.Add(pName, pData);
			}
		}
		
		/// <summary>
		/// Only cancels a staged addition; an item that is already dressed stays dressed.
		/// </summary>
		public void removePrepareAddStyleItem(String pName)
		{
			if(mWillAddedStyleItemDatas.ContainsKey(pName))
			{
				mWillAddedStyleItemDatas.Remove(pName);
			}
		}
		
		/// <summary>
		/// As with additions, the first data staged for a name wins.
		/// </summary>
		public void PrepareRemoveStyleItem(String pName, TallenorDressStyleCategoryItemData pData)
		{
			if(!mWillRemovedStyleItemDatas.ContainsKey(pName))
			{
				mWillRemovedStyleItemDatas.Add(pName, pData);
			}
		}
		
		/// <summary>
		/// Stages removal of each dressed item whose category belongs to the UI category; null or
		/// empty categories do nothing.
		/// </summary>
		public void PrepareRemoveStyleItemsByUICategory(TallenorUIDressCategoryData pUICategoryData)
		{
			if(pUICategoryData == null)
			{
				return;
			}
			
			if(pUICategoryData.Categories == null || pUICategoryData.Categories.Length <= 0)
			{
				return;
			}
			
			HashSet<String> lCates = new HashSet<String>(pUICategoryData.Categories);
			
			// Staging writes only to the will-remove map, so iterating the dressed items here is
			// unaffected.
			foreach(KeyValuePair<string, TallenorDressStyleCategoryItemData> lPair in mCurrStyleItemDatas)
			{
				if(lCates.Contains(lPair.Value.StyleItemInfo.category))
				{
					PrepareRemoveStyleItem(lPair.Key, lPair.Value);
				}
			}
		}
		
		/// <summary>
		/// Needs a current skin; compares by skin name only.
		/// </summary>
		public Boolean StyleItemIsSkinned(String pSkinName)
		{
			return mCurrSkinItemData.SkinItemInfo.name == pSkinName;
		}
		
		/// <summary>
		/// Passing null clears the pending skin and its item set.
		/// </summary>
		public void PrepareSwitchSkin(TallenorDressSkinCategoryItemData pData)
		{
			mWillSwitchedSkinItemData = pData;
			
			mWillSwitchedSkinStyleItemDatas.Clear();
			
			if(mWillSwitchedSkinItemData != null)
			{
				String lSkinName = mWillSwitchedSkinItemData.SkinItemInfo.name;
				
				// Only dressed items that contain the new skin are collected, so UpdateDressSkin
				// leaves the others' materials as they are.
				foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lPair in mCurrStyleItemDatas)
				{
					if(lPair.Value.ContainSkin(lSkinName))
					{
						mWillSwitchedSkinStyleItemDatas.Add(lPair.Key, lPair.Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Prepares the random style items.
		/// </summary>
		/// <param name="pRandAll">If set to <c>true</c> p rand all.</param>
		public void PrepareRandomStyleItems(Boolean pRandAll)
		{
			Dictionary<String, TallenorUIDressCategoryData> lUICategoryDatas = mAssetManager.DressUICategoryDatas;
			
			foreach(TallenorUIDressCategoryData lData in lUICategoryDatas.Values)
			{
				// Only style UI categories shown in the panel take part.
				if(!(lData is TallenorUIDressStyleCategoryData) || (!lData.ShouldShowInPanel))
				{
					continue;
				}
				
				String[] lCates = lData.Categories;
				
				if(lCates == null || lCates.Length <= 0)
				{
					continue;
				}
				
				foreach(String lCate in lCates)
				{
					TallenorDressStyleCategoryItemPackData lPackData = mAssetManager.StyleCategoryData(lCate);
					
					if(lPackData == null)
					{
						continue;
					}
					
					// A category with optionalProbability p > 0 is left empty when p >=
					// Random.value; with p = 0.3, a roll of 0.25 skips it and a roll of 0.6 picks
					// an item, and p = 0 never skips.
					if((lPackData.Info.optionalProbability > 0.0f) && (lPackData.Info.optionalProbability >= UnityEngine.Random.value))
					{
						continue;
					}
					
					Dictionary<String, TallenorDressIconCategoryItemData> lItemDatas = lPackData.ItemDatas;
					
					if(lItemDatas == null || lItemDatas.Count <= 0)
					{
						continue;
					}
					
					List<string> lIdNames = new List<string>(lItemDatas.Count);
					
					foreach(KeyValuePair<String, TallenorDressIconCategoryItemData> lEntry in lItemDatas)
					{
						// Items in a style category pack are expected to be style item data.
						TallenorDressStyleCategoryItemData lSItemData = (TallenorDressStyleCategoryItemData)lEntry.Value;
						
						if(!pRandAll)
						{
							if(mAssetManager.DressModelPackIsLocked(lSItemData.StyleItemInfo.modelPack))
							{
								continue;
							}
						}
						
						lIdNames.Add(lEntry.Key);
					}
	            	
					if(lIdNames.Count <= 0)
					{
						continue;
					}
					
					// The int overload of Random.Range excludes its upper bound, so each candidate
					// has the same chance.
					String lIdName = lIdNames[UnityEngine.Random.Range(0, lIdNames.Count)];
	            	TallenorDressStyleCategoryItemData lItemData = (TallenorDressStyleCategoryItemData)lItemDatas[lIdName];
					
					// Picking an item clears its new-unlock flag and the new mark on its icon.
					mAssetManager.DressStylePackCancelNewUnlockFlag((TallenorDressStylePackInfo)lItemData.linkedIconPackBundleData.IconPackInfo, lItemData.StyleItemInfo.id);
					
					if(lItemData.linkedUiIconItem != null)
					{
						lItemData.linkedUiIconItem.IsNew = false;
					}
					
					PrepareAddStyleItem(lIdName, lItemData);
				}
			}
			
			// A dressed item that was picked again is dropped from staging and stays dressed,
			// while any dressed item not picked is staged for removal.
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lPair in mCurrStyleItemDatas)
			{
				if(mWillAddedStyleItemDatas.ContainsKey(lPair.Key))
				{
					mWillAddedStyleItemDatas.Remove(lPair.Key);
					
					continue;
				}
				
				if(!mWillRemovedStyleItemDatas.ContainsKey(lPair.Key))
				{
					mWillRemovedStyleItemDatas.Add(lPair.Key, lPair.Value);
				}
			}
		}
		
		public Boolean AllWillAddedStyleItemsIsReady
		{
			get{return AllWillAddedStyleItemsProgress >= 1.0f;}
		}
		
		/// <summary>
		/// Average per-item load progress for the current skin over the init items plus the staged
		/// items; three init items at 1.0 and one staged item at 0.5 give 3.5 / 4 = 0.875.
		/// </summary>
		private float AllWillAddedStyleItemsProgress
		{
			get
			{
				float lProgress = 0.0f;
				String lSkinName = mCurrSkinItemData.SkinItemInfo.name;
				
				foreach(TallenorDressStyleCategoryItemData lData in mInitStyleItemDatas.Values)
				{
					lProgress += mAssetManager.StyleItemProgress(lData, lSkinName);
				}
				
				foreach(TallenorDressStyleCategoryItemData lData in mWillAddedStyleItemDatas.Values)
				{
					lProgress += mAssetManager.StyleItemProgress(lData, lSkinName);
				}
				
				return lProgress / (mInitStyleItemDatas.Count + mWillAddedStyleItemDatas.Count);
			}
		}
		
		/// <summary>
		/// Needs a pending skin; true when every collected item is ready for it, and also when
		/// there are none.
		/// </summary>
		public Boolean AllWillSwitchSkinItemsIsReady
		{
			get
			{
				Boolean lReady = true;
				String lSkinName = mWillSwitchedSkinItemData.SkinItemInfo.name;
				
				foreach(TallenorDressStyleCategoryItemData lData in mWillSwitchedSkinStyleItemDatas.Values)
				{
					lReady &= mAssetManager.StyleItemIsReady(lData, lSkinName);
				}
				
				if(!lReady)
				{
					return false;
				}
				
				return true;
			}
		}
		
		/// <summary>
		/// True when the UI atlas of each icon that names both an icon and an atlas is loaded;
		/// icons missing either name are not checked, and a category with no packs is ready.
		/// </summary>
		public Boolean UiCategoryIconUiAtlasesIsReady(TallenorUIDressCategoryData pUICategoryData)
		{
			List<TallenorDressCategoryItemPackData> lCatePackDatas = pUICategoryData.CategoryItemPackDatas;
			
			if(lCatePackDatas == null || lCatePackDatas.Count <= 0)
			{
				return true;
			}
			
			Boolean lIsReady = true;
			
			foreach(TallenorDressCategoryItemPackData lCatePackData in lCatePackDatas)
			{
				Dictionary<string, TallenorDressIconCategoryItemData> lItemDatas = lCatePackData.ItemDatas;
				
				foreach(TallenorDressIconCategoryItemData lData in lItemDatas.Values)
				{
					if(!String.IsNullOrEmpty(lData.itemInfo.icon) && !String.IsNullOrEmpty(lData.itemInfo.iconInUiAtlas))
					{
						lIsReady &= lData.linkedIconPackBundleData.IsUiAtlasLoaded(lData.itemInfo.iconInUiAtlas);
					}
				}
			}
			
			return lIsReady;
		}
		
		/// <summary>
		/// Updates the style items.
		/// </summary>
		/// <param name="pShowDressEffect">If set to <c>true</c> p show dress effect.</param>
		/// <param name="pUpdateAnimation">If set to <c>true</c> p update animation.</param>
		/// <param name="pAddBasicIfNeeded">If set to <c>true</c> p add basic if needed.</param>
		public void UpdateStyleItems(Boolean pShowDressEffect, Boolean pUpdateAnimation, Boolean pAddBasicIfNeeded)
		{
			CheckCompatibilityForWillAddedStyleItems(pAddBasicIfNeeded);
			
			// Bundles are only collected while renderers change and are cleaned once everything is
			// detached.
			List<TallenorDressModelPackBundleRefData> lWillCleanedBundleDatas = new List<TallenorDressModelPackBundleRefData>();
			HashSet<String> lNeedReAddedAdditionalItemMapKeys = new HashSet<String>();
			
			RemoveStyleItems(lNeedReAddedAdditionalItemMapKeys, lWillCleanedBundleDatas);
			
			AddStyleItems(lNeedReAddedAdditionalItemMapKeys);
			
			RemoveUnusedAdditionalStyleItems(lNeedReAddedAdditionalItemMapKeys, lWillCleanedBundleDatas);
			
			// The shadow renderer is switched on after every dress update.
			if(mCharacterShadow != null && mCharacterShadow.GetComponent<Renderer>() != null)
			{
				mCharacterShadow.GetComponent<Renderer>().enabled = true;
			}
			
			TallenorDressSuitData lDressedSuitData = null;
			
			// Finds a suit whose items are all dressed; the inner loop stops at the first one per
			// item, so the last item scanned with a complete suit decides.
			foreach(TallenorDressStyleCategoryItemData lItemData in mCurrStyleItemDatas.Values)
			{
				if(lItemData.linkedSuitDatas == null)
				{
					continue;
				}
				
				foreach(TallenorDressSuitData lSuitData in lItemData.linkedSuitDatas)
				{
					if(!lSuitData.AllItemIsDressed)
					{
						continue;
					}
					
					lDressedSuitData = lSuitData;
					
					break;
				}
			}
			
			if(pShowDressEffect)
			{
				// A complete suit plays the suit effect for 10 seconds; otherwise any running suit
				// effect is stopped.
				StartCoroutine(DressShowSuitEffect(lDressedSuitData != null, 10.0f));
				
				// The dressed effect sound plays at most once, and only when no suit effect
				// started.
				Boolean lShowSuitEffect = lDressedSuitData == null;
				
				foreach(TallenorDressStyleCategoryItemData lItemData in mWillAddedStyleItemDatas.Values)
				{
					Boolean lIsLooped = false;
					
					if(mAssetManager.ShouldShowDressedEffect(lItemData.StyleItemInfo.category, out lIsLooped))
					{
						// Looped effect categories emit four times as much as one-shot ones.
						DressShowDressedEffect(lItemData, lIsLooped ? 4.0f:1.0f, lIsLooped, lShowSuitEffect);
						
						lShowSuitEffect = false;
					}
				}
			}
			
			// Staging is cleared only after the effects, because the loop above reads the staged
			// additions.
			mWillAddedStyleItemDatas.Clear();
			mWillRemovedStyleItemDatas.Clear();
			
			foreach(TallenorDressModelPackBundleRefData lData in lWillCleanedBundleDatas)
			{
				lData.CleanAllUnusedDatas();
			}
			
			// Runs after the per-bundle cleanup so released models and textures are no longer in
			// use.
			mAssetManager.CleanAllUnusedModelDatas();
			
			if(pUpdateAnimation)
			{
				UpdateCharacterIdleAnimations();
			}
		}
		
		/// <summary>
		/// Plays the suit and dressed effects for one tapped item without changing what is dressed,
		/// looking only at that item's own suits.
		/// </summary>
		public void ShowTappedDressEffect(TallenorDressStyleCategoryItemData pItemData)
		{
			if(pItemData == null)
			{
				Debug.LogWarning("No Item to Show Dress Effect.");
			
				return;
			}
			
			TallenorDressSuitData lDressedSuitData = null;
			
			if(pItemData.linkedSuitDatas != null)
			{
				foreach(TallenorDressSuitData lSuitData in pItemData.linkedSuitDatas)
				{
					if(!lSuitData.AllItemIsDressed)
					{
						continue;
					}
					
					lDressedSuitData = lSuitData;
					
					break;
				}
			}
			
			StartCoroutine(DressShowSuitEffect(lDressedSuitData != null, 10.0f));
			
			Boolean lShowSuitEffect = lDressedSuitData == null;
			
			Boolean lIsLooped = false;
			
			if(mAssetManager.ShouldShowDressedEffect(pItemData.StyleItemInfo.category, out lIsLooped))
			{
				DressShowDressedEffect(pItemData, lIsLooped ? 4.0f:1.0f, lIsLooped, lShowSuitEffect);
				
				lShowSuitEffect = false;
			}
		}
		
		/// <summary>
		/// Resolves conflicts in three phases: among staged additions, between additions and
		/// dressed items, and, when asked, by re-adding compatible init items.
		/// </summary>
		private void CheckCompatibilityForWillAddedStyleItems(Boolean pAddBasicIfNeeded)
		{
			// With zero or one staged addition there is no pair to compare.
			if(mWillAddedStyleItemDatas.Count > 1)
			{
				// Conflict graph of staged keys; every edge is stored in both directions.
				Dictionary<String, HashSet<String>> lIncompatibles = new Dictionary<String, HashSet<String>>(mWillAddedStyleItemDatas.Count);
				
				foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lPair in mWillAddedStyleItemDatas)
				{
					String lKey = lPair.Key;
					HashSet<String> lInCompList = null;
					
					if(lIncompatibles.ContainsKey(lKey))
					{
						lInCompList = lIncompatibles[lKey];
					}
					
					foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lOPair in mWillAddedStyleItemDatas)
					{
						String lOKey = lOPair.Key;
						
						if(lKey == lOKey)
						{
							continue;
						}
						
						// A pair already recorded from the other side is not tested again.
						if(lInCompList != null && lInCompList.Contains(lOKey))
						{
							continue;
						}
						
						if(!StyleItemIsCompatible(lPair.Value, lOPair.Value))
						{
							if(lInCompList == null)
							{
								lInCompList = new HashSet<String>();
								
								lIncompatibles.Add(lKey, lInCompList);
							}
							
							lInCompList.Add(lOKey);
							
							HashSet<String> lOtherInCompList = null;
							
							if(lIncompatibles.ContainsKey(lOKey))
							{
								lOtherInCompList = lIncompatibles[lOKey];
							}
							else
							{
								lOtherInCompList = new HashSet<String>();
								
								lIncompatibles.Add(lOKey, lOtherInCompList);
							}
							
							lOtherInCompList.Add(lKey);
						}
					}
				}
				
				// Each pass handles only the first entry and then breaks, since the graph is
				// modified and its enumerator can't continue.
				while(lIncompatibles.Count > 0)
				{
					foreach(KeyValuePair<String, HashSet<String>> lPair in lIncompatibles)
					{
						HashSet<String> lInCompList = lPair.Value;
						// Picks a keeper from the entry and its conflicting items, weighted by
						// their conflict counts. Example: A conflicts with B and C, giving 2 + 1 +
						// 1 = 4 slots, so A is kept with chance 1/2 and B or C with 1/4 each.
						int lRandNums = lInCompList.Count;
						
						foreach(String lOKey in lInCompList)
						{
							lRandNums += lIncompatibles[lOKey].Count;
						}
						
						int lRand = UnityEngine.Random.Range(0, lRandNums);
						
						String lOutKey = String.Empty;
						
						lRand -= lInCompList.Count;
						
						if(lRand < 0)
						{
							lOutKey = lPair.Key;
						}
						else
						{
							foreach(String lOKey in lInCompList)
							{
								lRand -= lIncompatibles[lOKey].Count;
								
								if(lRand < 0)
								{
									lOutKey = lOKey;
									
									break;
								}
							}
						}
						
						// The keeper's conflicting items leave staging; their other edges are
						// removed, and keys left with no conflicts leave the graph. With B kept, A
						// is dropped and C becomes conflict-free, so B and C are both added.
						lInCompList = lIncompatibles[lOutKey];
						
						foreach(String lKey in lInCompList)
						{
							HashSet<String> ltInCompList = lIncompatibles[lKey];
							
							foreach(String lOKey in ltInCompList)
							{
								// The keeper's own set is never edited here; it leaves the graph
								// just below.
								if(lOKey == lOutKey)
								{
									continue;
								}
								
								HashSet<String> lOtherInCompList = lIncompatibles[lOKey];
								
								lOtherInCompList.Remove(lKey);
								
								if(lOtherInCompList.Count <= 0)
								{
									lIncompatibles.Remove(lOKey);
								}
							}
							
							lIncompatibles.Remove(lKey);
							
							mWillAddedStyleItemDatas.Remove(lKey);
						}
						
						lIncompatibles.Remove(lOutKey);
						
						break;
					}
				}
			}
			
			// Every dressed item that conflicts with a remaining addition is staged for removal.
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lCurrPair in mWillAddedStyleItemDatas)
			{
				foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lActivePair in mCurrStyleItemDatas)
				{
					if(StyleItemIsCompatible(lCurrPair.Value, lActivePair.Value))
					{
						continue;
					}
					
					if(mWillRemovedStyleItemDatas.ContainsKey(lActivePair.Key))
					{
						continue;
					}
					
					mWillRemovedStyleItemDatas.Add(lActivePair.Key, lActivePair.Value);
				}
			}
			
			// Re-adds init items that are neither being added nor staying dressed, as long as they
			// fit both the additions and the dressed items that stay.
			if(pAddBasicIfNeeded)
			{
				foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lIPair in mInitStyleItemDatas)
				{
					if(mWillAddedStyleItemDatas.ContainsKey(lIPair.Key))
					{
						continue;
					}
					
					// A dressed init item that is not being removed needs nothing.
					if(mCurrStyleItemDatas.ContainsKey(lIPair.Key) && (!mWillRemovedStyleItemDatas.ContainsKey(lIPair.Key)))
					{
						continue;
					}
					
					Boolean lIsCompatible = true;
					
					foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lCurrPair in mWillAddedStyleItemDatas)
					{
						if(!StyleItemIsCompatible(lIPair.Value, lCurrPair.Value))
						{
							lIsCompatible = false;
							
							break;
						}
					}
					
					if(!lIsCompatible)
					{
						continue;
					}
					
					// Items already staged for removal don't block an init item.
					foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> lActivePair in mCurrStyleItemDatas)
					{
						if(mWillRemovedStyleItemDatas.ContainsKey(lActivePair.Key))
						{
							continue;
						}
						
						if(!StyleItemIsCompatible(lIPair.Value, lActivePair.Value))
						{
							lIsCompatible = false;
						
							break;
						}
					}
					
					if(!lIsCompatible)
					{
						continue;
					}
					
					// An init item that was about to be removed is kept by cancelling its removal,
					// so its renderer survives, and its icon is marked selected again.
					if(mWillRemovedStyleItemDatas.ContainsKey(lIPair.Key))
					{
						mWillRemovedStyleItemDatas.Remove(lIPair.Key);
						
						if(lIPair.Value.linkedUiIconItem != null)
						{
							lIPair.Value.linkedUiIconItem.Selected = true;
						}
					}
					else
					{
						mWillAddedStyleItemDatas.Add(lIPair.Key, lIPair.Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Removes the style items.
		/// </summary>
		/// <param name="pNeedReAddedAdditionalItemMapKeys">P need re added additional item map keys.</param>
		/// <param name="pWillCleanedBundleDatas">P will cleaned bundle datas.</param>
		private void RemoveStyleItems(HashSet<String> pNeedReAddedAdditionalItemMapKeys, List<TallenorDressModelPackBundleRefData> pWillCleanedBundleDatas)
		{
            // Material properties are undone for the current skin's entries.
            String tSkinName = mCurrSkinItemData.SkinItemInfo.name;
            
            foreach(String tRemoveItemName in mWillRemovedStyleItemDatas.Keys)
			{
                TallenorDressStyleCategoryItemData tRemoveItemData = mCurrStyleItemDatas[tRemoveItemName];
				
				// Additional items go first, while their main item's renderer still exists.
				if(!tRemoveItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressModelPackBundleRefData tRemoveModelPack = tRemoveItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo tMaterialInfo = tRemoveItemData.linkedModelItemInfo.materialInfo;
				// Built from the additional item's shader name and its linked asset, matching the
				// key its main item registered from shader name and asset name.
				String tAdditivePackKey = tMaterialInfo.shaderName + "_" +  tRemoveItemData.linkedAssetItemInfo.linkedAsset;
				
				if(mCurrMainAdditionalItemMaps.ContainsKey(tAdditivePackKey))
				{
					mCurrMainAdditionalItemMaps[tAdditivePackKey].RemoveNContent(tRemoveItemName);
				}
				
				if(mDressedSytleItemLinkedRenderers.ContainsKey(tRemoveItemName))
				{
					// Clears the textures this item put on the shared main material and releases
					// them; the shared renderer itself stays.
					StyleItemResumeMaterialInfo(mDressedSytleItemLinkedRenderers[tRemoveItemName].material, tMaterialInfo, tSkinName, tRemoveModelPack);
					
					mDressedSytleItemLinkedRenderers.Remove(tRemoveItemName);
				}
				
				pWillCleanedBundleDatas.Add(tRemoveModelPack);
				
				Debug.Log("[Style Update] remove dress item (additional):[" + tRemoveItemName + "] " + tRemoveItemData.linkedModelItemInfo.name);
            }
			
			// Second pass: main items, which own a renderer and a game object.
			foreach(String tRemoveItemName in mWillRemovedStyleItemDatas.Keys)
			{
                TallenorDressStyleCategoryItemData tRemoveItemData = mCurrStyleItemDatas[tRemoveItemName];
				
				if(tRemoveItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressModelPackBundleRefData tRemoveModelPack = tRemoveItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo tMaterialInfo = tRemoveItemData.linkedModelItemInfo.materialInfo;
				
				String tAdditivePackKey = tMaterialInfo.shaderName + "_" +  tRemoveItemData.linkedModelItemInfo.assetName;
				
				// A main item with additional items attached: its key is recorded so AddStyleItems
				// can reattach them to a new main with the same key. Their textures are stripped
				// from the old material and their renderer entries dropped, while they stay
				// dressed for now.
				if(mCurrMainAdditionalItemMaps.ContainsKey(tAdditivePackKey))
				{
					pNeedReAddedAdditionalItemMapKeys.Add(tAdditivePackKey);
					
					HashSet<String> tAdditiveItemNames = mCurrMainAdditionalItemMaps[tAdditivePackKey].NContents;
					
					foreach(String tItemName in tAdditiveItemNames)
					{
						TallenorDressStyleCategoryItemData tOItemData = mCurrStyleItemDatas[tItemName];
						
						if(mDressedSytleItemLinkedRenderers.ContainsKey(tItemName))
						{
							StyleItemResumeMaterialInfo(mDressedSytleItemLinkedRenderers[tItemName].material, tOItemData.linkedModelItemInfo.materialInfo, tSkinName, tOItemData.linkedModelPackBundleData);
							
							mDressedSytleItemLinkedRenderers.Remove(tItemName);
						}
					}
				}
				
				if(mDressedSytleItemLinkedRenderers.ContainsKey(tRemoveItemName))
				{
					SkinnedMeshRenderer tRenderer = mDressedSytleItemLinkedRenderers[tRemoveItemName];
					
					StyleItemResumeMaterialInfo(tRenderer.material, tMaterialInfo, tSkinName, tRemoveModelPack);
					
					// Detached first, so the model leaves the character's hierarchy right away;
					// Destroy only takes effect later in the frame, and AddStyleItems scans that
					// hierarchy in the same call.
					tRenderer.transform.parent = null;
					
					Destroy(tRenderer.gameObject);
					
					mDressedSytleItemLinkedRenderers.Remove(tRemoveItemName);
				}
				
				// Releases the references taken by UseMaterial and UseModel in AddStyleItems.
				tRemoveModelPack.UnuseMaterial(tMaterialInfo.shaderName);
				tRemoveModelPack.UnuseModel(tRemoveItemData.linkedAssetItemInfo.name);
				
				pWillCleanedBundleDatas.Add(tRemoveModelPack);
				
				Debug.Log("[Style Update] remove dress item (main): [" + tRemoveItemName + "] " + tRemoveItemData.linkedModelItemInfo.name);
            }
			
			// Third pass: deselects icons, releases skin use, marks linked suits undressed and
			// forgets the items.
			foreach(String tRemoveItemName in mWillRemovedStyleItemDatas.Keys)
			{
                TallenorDressStyleCategoryItemData tRemoveItemData = mCurrStyleItemDatas[tRemoveItemName];
				
				if(tRemoveItemData.linkedUiIconItem != null)
				{
					tRemoveItemData.linkedUiIconItem.Selected = false;
				}
				
				mCurrSkinItemData.UnuseByStyleItem(tRemoveItemName);
				
                tRemoveItemData.LinkedSuitsDressed(false);
				
                mCurrStyleItemDatas.Remove(tRemoveItemName);
            }
		}
		
		/// <summary>
		/// Adds the style items.
		/// </summary>
		/// <param name="pNeedReAddedAdditionalItemMapKeys">P need re added additional item map keys.</param>
		private void AddStyleItems(HashSet<String> pNeedReAddedAdditionalItemMapKeys)
		{
            String tSkinName = mCurrSkinItemData.SkinItemInfo.name;
            
            foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillAddedStyleItemDatas)
			{
                TallenorDressStyleCategoryItemData tAddItemData = tEntry.Value;
				
				if(tAddItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressModelPackBundleRefData tModelBundleData = tAddItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo tMaterialInfo = tAddItemData.linkedModelItemInfo.materialInfo;
				
				// Each main item gets its own material instance built for the current skin.
				Material tMaterial = StyleItemGenerateMaterial(tMaterialInfo, tSkinName, tModelBundleData);
				
				TallenorDressModelHolder tModelHolder = tModelBundleData.UseModel(tAddItemData.linkedAssetItemInfo.name);
				
				GameObject lModelObj = UnityEngine.Object.Instantiate(tModelHolder.model);
				lModelObj.name = tAddItemData.linkedAssetItemInfo.name;
				
				SkinnedMeshRenderer tSkinMeshRenderer = lModelObj.GetComponent<SkinnedMeshRenderer>();
				
				List<Transform> tBones = new List<Transform>();
				Transform[] lTrans = mCharacterTrans.GetComponentsInChildren<Transform>();
				
				// Bones are matched by name in the holder's order, taking the first transform
				// under the character with that name; a name with no match adds nothing.
				foreach(String lBoneName in tModelHolder.boneNames)
				{
					foreach(Transform lTran in lTrans)
					{
						if(lTran.name == lBoneName)
						{
							tBones.Add(lTran);
							
							break;
						}
					}
				}
				
				tSkinMeshRenderer.bones = tBones.ToArray();
				
				tSkinMeshRenderer.material = tMaterial;
				// Recomputes bounds every frame so the animated mesh isn't culled when it moves
				// outside its original bounds.
				tSkinMeshRenderer.updateWhenOffscreen = true;
				
				lModelObj.transform.parent = mCharacterTrans.transform;
				// The prefab's local transform is copied after parenting, so the model sits
				// relative to the character.
				lModelObj.transform.localPosition = tModelHolder.model.transform.localPosition;
				lModelObj.transform.localRotation = tModelHolder.model.transform.localRotation;
				lModelObj.transform.localScale = tModelHolder.model.transform.localScale;
				
				mDressedSytleItemLinkedRenderers.Add(tEntry.Key, tSkinMeshRenderer);
				
				String tAdditivePackKey = tMaterialInfo.shaderName + "_" +  tAddItemData.linkedModelItemInfo.assetName;
				
				// This main item takes over a key whose old main was just removed: it becomes the
				// holder's main, and every attached additional item is redrawn onto the new
				// material and mapped to this renderer. Removing the key keeps them from being
				// undressed afterwards.
				if(pNeedReAddedAdditionalItemMapKeys.Contains(tAdditivePackKey))
				{
					pNeedReAddedAdditionalItemMapKeys.Remove(tAdditivePackKey);
					
					TallenorOneToNObjectHolder<String> lAdditiveItemMap = mCurrMainAdditionalItemMaps[tAdditivePackKey];
					
					lAdditiveItemMap.OneContent = tEntry.Key;
					
					foreach(String lIName in lAdditiveItemMap.NContents)
					{
						TallenorDressStyleCategoryItemData lOItemData = mCurrStyleItemDatas[lIName];
						
						StyleItemUpdateMaterialInfo(tMaterial, lOItemData.linkedModelItemInfo.materialInfo, tSkinName, lOItemData.linkedModelPackBundleData);
						mDressedSytleItemLinkedRenderers.Add(lIName, tSkinMeshRenderer);
					}
				}
				else if(!mCurrMainAdditionalItemMaps.ContainsKey(tAdditivePackKey))
				{
					mCurrMainAdditionalItemMaps.Add(tAdditivePackKey, new TallenorOneToNObjectHolder<String>(tEntry.Key));
				}
                
                mCurrStyleItemDatas.Add(tEntry.Key, tEntry.Value);
				
				Debug.Log("[Style Update] add dress item (main): [" + tEntry.Key + "] " + tAddItemData.linkedModelItemInfo.name);
            }
			
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillAddedStyleItemDatas)
			{
                TallenorDressStyleCategoryItemData tAddItemData = tEntry.Value;
				
				if(!tAddItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressMaterialInfo tMaterialInfo = tAddItemData.linkedModelItemInfo.materialInfo;
				
				String tAdditivePackKey = tMaterialInfo.shaderName + "_" +  tAddItemData.linkedAssetItemInfo.linkedAsset;
				
				// An additional item with no dressed main for its key gets no renderer and is not
				// added to the dressed items.
				if(!mCurrMainAdditionalItemMaps.ContainsKey(tAdditivePackKey))
				{
					continue;
				}
				
				TallenorOneToNObjectHolder<String> lAdditiveItemMap = mCurrMainAdditionalItemMaps[tAdditivePackKey];
				SkinnedMeshRenderer lMainMeshRenderer =  mDressedSytleItemLinkedRenderers[lAdditiveItemMap.OneContent];
				
				// Draws the additional item's properties onto the main item's material and shares
				// its renderer.
				StyleItemUpdateMaterialInfo(lMainMeshRenderer.material, tMaterialInfo, tSkinName, tAddItemData.linkedModelPackBundleData);
				
				mDressedSytleItemLinkedRenderers.Add(tEntry.Key, lMainMeshRenderer);
				
				lAdditiveItemMap.AddNContent(tEntry.Key);
				
				mCurrStyleItemDatas.Add(tEntry.Key, tAddItemData);
				
				Debug.Log("[Style Update] add dress item (additional): [" + tEntry.Key + "] " + tAddItemData.linkedModelItemInfo.name);
            }
			
			// Runs for every staged item, after all renderers exist, so offsets can find the
			// renderers of linked items.
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillAddedStyleItemDatas)
			{
				TallenorDressStyleCategoryItemData lItemData = tEntry.Value;
				
                DressUpdateItemPositionOffset(lItemData);
				
                lItemData.LinkedSuitsDressed(true);
				
				if(lItemData.linkedUiIconItem != null)
				{
					lItemData.linkedUiIconItem.Selected = true;
				}
				
				mCurrSkinItemData.UseByStyleItem(tEntry.Key, lItemData);
            }
		}
		
		/// <summary>
		/// Removes the unused additional style items.
		/// </summary>
		/// <description>
		/// For dress item change.
		/// </description>
		/// <param name="pUnusedAdditionalItemMapKeys">P unused additional item map keys.</param>
		/// <param name="pWillCleanedBundleDatas">P will cleaned bundle datas.</param>
		private void RemoveUnusedAdditionalStyleItems(HashSet<String> pUnusedAdditionalItemMapKeys, List<TallenorDressModelPackBundleRefData> pWillCleanedBundleDatas)
		{
            foreach(String tAdditivePackKey in pUnusedAdditionalItemMapKeys)
            {
				TallenorOneToNObjectHolder<String> lAdditiveItemMap = mCurrMainAdditionalItemMaps[tAdditivePackKey];
				
				mCurrMainAdditionalItemMaps.Remove(tAdditivePackKey);
				
				foreach(String tItemName in lAdditiveItemMap.NContents)
                {
                    TallenorDressStyleCategoryItemData tRemoveItemData = mCurrStyleItemDatas[tItemName];

                    pWillCleanedBundleDatas.Add(tRemoveItemData.linkedModelPackBundleData);
					
					if(tRemoveItemData.linkedUiIconItem != null)
					{
						tRemoveItemData.linkedUiIconItem.Selected = false;
					}
					
					mCurrSkinItemData.UnuseByStyleItem(tItemName);
                    
                    tRemoveItemData.LinkedSuitsDressed(false);
                    
                    mCurrStyleItemDatas.Remove(tItemName);
					
					Debug.Log("[Style Update] remove unused additional dress item: [" +  tItemName + "] " + tRemoveItemData.linkedModelItemInfo.name);
                }
            }
		}
		
		/// <summary>
		/// Dresses the update item position offset.
		/// </summary>
		/// <param name="pItemData">P item data.</param>
		private void DressUpdateItemPositionOffset(TallenorDressStyleCategoryItemData pItemData)
		{
			if(pItemData == null)
			{
				return;
			}
            
            if(pItemData.linkedAssetItemInfo.OffsetLinkAsset != null)
            {
				Boolean tIsFind = false;
				
                // Uses the first linked asset, in list order, that a dressed item provides, and
                // writes the offset at that index to this item's material.
                for(int i = 0; i < pItemData.linkedAssetItemInfo.OffsetLinkAsset.Length; i++)
                {
                    string tLinkAssetName = pItemData.linkedAssetItemInfo.OffsetLinkAsset[i];
					
					foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mCurrStyleItemDatas)
					{
						if(tLinkAssetName == tEntry.Value.linkedAssetItemInfo.name)
						{
							mDressedSytleItemLinkedRenderers[pItemData.itemInfo.name].material.SetVector("_PosOffset", pItemData.linkedAssetItemInfo.Offsets[i]);
							
							tIsFind = true;
							
							break;
						}
					}
					
					if(tIsFind)
					{
						break;
					}
                }
				
				// Otherwise looks for a dressed item whose list names this item's asset and writes
				// that item's matching offset to its own material.
				if(!tIsFind)
				{
					foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mCurrStyleItemDatas)
					{
						TallenorDressStyleCategoryItemData tOtherItemData = tEntry.Value;
						
						if(tOtherItemData.linkedAssetItemInfo.OffsetLinkAsset != null)
						{
		                    for(int i = 0; i < tOtherItemData.linkedAssetItemInfo.OffsetLinkAsset.Length; i++)
		                    {
		                        String tLinkAssetName = tOtherItemData.linkedAssetItemInfo.OffsetLinkAsset[i];
						
								if(tLinkAssetName == pItemData.linkedAssetItemInfo.name )
								{
									mDressedSytleItemLinkedRenderers[tOtherItemData.itemInfo.name].material.SetVector("_PosOffset", tOtherItemData.linkedAssetItemInfo.Offsets[i]);
									
									tIsFind = true;
									
									break;
								}
		                    }
						}
						
						if(tIsFind)
						{
							break;
						}
					}
				}
            }
		}

        /// <summary>
        /// Updates the dress skin.
        /// </summary>
		public void UpdateDressSkin()
        {
			List<TallenorDressModelPackBundleRefData> tWillCleanedBundleDatas = new List<TallenorDressModelPackBundleRefData>();
			HashSet<string> tUnusedAddtiveItemMapKeys = new HashSet<string>();
			
            String tCurrSkinName = mCurrSkinItemData.SkinItemInfo.name;
			String tSkinName = mWillSwitchedSkinItemData.SkinItemInfo.name;
			
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillSwitchedSkinStyleItemDatas)
			{
                TallenorDressStyleCategoryItemData tOldItemData = tEntry.Value;
				
				// Items without a renderer entry are skipped in every pass.
				if(!mDressedSytleItemLinkedRenderers.ContainsKey(tEntry.Key))
				{
					continue;
				}
				
				if(!tOldItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressModelPackBundleRefData tOldModelPack = tOldItemData.linkedModelPackBundleData;
				
				// Textures of the old skin are cleared from the shared material before it is
				// replaced.
				StyleItemResumeMaterialInfo(mDressedSytleItemLinkedRenderers[tEntry.Key].material, tOldItemData.linkedModelItemInfo.materialInfo, tCurrSkinName, tOldModelPack);
				
				tWillCleanedBundleDatas.Add(tOldModelPack);
				
				Debug.Log("[Skin Switch] remove old skin material (additional): [" + tEntry.Key + "] " + tOldItemData.linkedModelItemInfo.name + " -> " + tCurrSkinName);
            }
			
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillSwitchedSkinStyleItemDatas)
			{
                TallenorDressStyleCategoryItemData tOldItemData = tEntry.Value;
				
				if(!mDressedSytleItemLinkedRenderers.ContainsKey(tEntry.Key))
				{
					continue;
				}
				
				if(tOldItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressModelPackBundleRefData tOldModelPack = tOldItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo tOldMaterialInfo = tOldItemData.linkedModelItemInfo.materialInfo;
				
				String tAdditivePackKey = tOldMaterialInfo.shaderName + "_" +  tOldItemData.linkedModelItemInfo.assetName;
				
				// Unlike RemoveStyleItems, the renderer entries of attached items are kept,
				// because the main renderer survives the switch.
				if(mCurrMainAdditionalItemMaps.ContainsKey(tAdditivePackKey))
				{
					tUnusedAddtiveItemMapKeys.Add(tAdditivePackKey);
					
					HashSet<String> tAdditiveItemNames = mCurrMainAdditionalItemMaps[tAdditivePackKey].NContents;
					
					foreach(String tItemName in tAdditiveItemNames)
					{
						TallenorDressStyleCategoryItemData tOItemData = mCurrStyleItemDatas[tItemName];
						
						if(mDressedSytleItemLinkedRenderers.ContainsKey(tItemName))
						{
							StyleItemResumeMaterialInfo(mDressedSytleItemLinkedRenderers[tItemName].material, tOItemData.linkedModelItemInfo.materialInfo, tCurrSkinName, tOItemData.linkedModelPackBundleData);
						}
					}
				}
				
				SkinnedMeshRenderer tRenderer = mDressedSytleItemLinkedRenderers[tEntry.Key];
				
				StyleItemResumeMaterialInfo(tRenderer.material, tOldMaterialInfo, tCurrSkinName, tOldModelPack);
				
				tOldModelPack.UnuseMaterial(tOldMaterialInfo.shaderName);
				// The renderer is kept and only loses its material; the third pass gives it a new
				// one.
				tRenderer.material = null;
				
				tWillCleanedBundleDatas.Add(tOldModelPack);
				
				Debug.Log("[Skin Switch] remove old skin material (main): [" + tEntry.Key + "] " + tOldItemData.linkedModelItemInfo.name + " -> " + tCurrSkinName);
            }
			
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillSwitchedSkinStyleItemDatas)
			{
                TallenorDressStyleCategoryItemData tNewItemData = tEntry.Value;
				
				if(!mDressedSytleItemLinkedRenderers.ContainsKey(tEntry.Key))
				{
					continue;
				}
				
				if(tNewItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressModelPackBundleRefData tNewModelPack = tNewItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo tNewMaterialInfo = tNewItemData.linkedModelItemInfo.materialInfo;
				
				Material tNewMaterial = StyleItemGenerateMaterial(tNewMaterialInfo, tSkinName, tNewModelPack);
				
				mDressedSytleItemLinkedRenderers[tEntry.Key].material = tNewMaterial;
				
				String tAdditivePackKey = tNewMaterialInfo.shaderName + "_" +  tNewItemData.linkedModelItemInfo.assetName;
				
				// Attached additional items get their properties applied to the new material, and
				// the key leaves the unused set so they stay dressed.
				if(tUnusedAddtiveItemMapKeys.Contains(tAdditivePackKey))
				{
					tUnusedAddtiveItemMapKeys.Remove(tAdditivePackKey);
					
					TallenorOneToNObjectHolder<String> lAdditiveItemMap = mCurrMainAdditionalItemMaps[tAdditivePackKey];
					
					foreach(String tItemName in lAdditiveItemMap.NContents)
					{
						TallenorDressStyleCategoryItemData tOItemData = mCurrStyleItemDatas[tItemName];
						
						StyleItemUpdateMaterialInfo(tNewMaterial, tOItemData.linkedModelItemInfo.materialInfo, tSkinName, tOItemData.linkedModelPackBundleData);
					}
				}
				
				Debug.Log("[Skin Switch] add new skin material (main): [" + tEntry.Key + "] " + tNewItemData.linkedModelItemInfo.name + " -> " + tSkinName);
            }
			
			foreach(KeyValuePair<String, TallenorDressStyleCategoryItemData> tEntry in mWillSwitchedSkinStyleItemDatas)
			{
                TallenorDressStyleCategoryItemData tNewItemData = tEntry.Value;
				
				if(!mDressedSytleItemLinkedRenderers.ContainsKey(tEntry.Key))
				{
					continue;
				}
				
				if(!tNewItemData.linkedAssetItemInfo.isAdditional)
				{
					continue;
				}
				
				TallenorDressMaterialInfo tNewMaterialInfo = tNewItemData.linkedModelItemInfo.materialInfo;
				
				String tAdditivePackKey = tNewMaterialInfo.shaderName + "_" +  tNewItemData.linkedAssetItemInfo.linkedAsset;
				
				if(!mCurrMainAdditionalItemMaps.ContainsKey(tAdditivePackKey))
				{
					continue;
				}
				
				// The additional item's renderer entry points at the main renderer, whose material
				// was replaced above, so the new skin's properties land on the new material.
				StyleItemUpdateMaterialInfo(mDressedSytleItemLinkedRenderers[tEntry.Key].material, tNewMaterialInfo, tSkinName, tNewItemData.linkedModelPackBundleData);
				
				Debug.Log("[Skin Switch] add new skin material (additional): [" + tEntry.Key + "] " + tNewItemData.linkedModelItemInfo.name + " -> " + tSkinName);
            }
			
			// Main keys that weren't matched again have their additional items undressed.
			RemoveUnusedAdditionalStyleItems(tUnusedAddtiveItemMapKeys, tWillCleanedBundleDatas);
			
			if(mCurrSkinItemData.linkedUiIconItem != null)
			{
				mCurrSkinItemData.linkedUiIconItem.Selected = false;
			}
			
            // The switch is committed only after all materials are rebuilt, and the icon selection
            // moves from the old skin to the new one.
            mCurrSkinItemData = mWillSwitchedSkinItemData;
            mWillSwitchedSkinItemData = null;
			
			if(mCurrSkinItemData.linkedUiIconItem != null)
			{
				mCurrSkinItemData.linkedUiIconItem.Selected = true;
			}
			
			foreach(TallenorDressModelPackBundleRefData lData in tWillCleanedBundleDatas)
			{
				lData.CleanAllUnusedDatas();
			}
			
			mAssetManager.CleanAllUnusedModelDatas();
        }
		
		/// <summary>
		/// Styles the item is compatible.
		/// </summary>
		/// <returns><c>true</c>, if item is compatible, <c>false</c> otherwise.</returns>
		/// <param name="pItemData">P item data.</param>
		/// <param name="pOtherItemData">P other item data.</param>
		private Boolean StyleItemIsCompatible(TallenorDressStyleCategoryItemData pItemData, TallenorDressStyleCategoryItemData pOtherItemData)
		{
			if(pItemData.linkedSlotItemInfo == null || pOtherItemData.linkedSlotItemInfo == null)
			{
				return true;
			}
			
			if(pItemData.linkedAssetItemInfo.isAdditional && (!pOtherItemData.linkedAssetItemInfo.isAdditional))
			{
				return true;
			}
			
			if((!pItemData.linkedAssetItemInfo.isAdditional) && pOtherItemData.linkedAssetItemInfo.isAdditional)
			{
				return true;
			}
			
			return pItemData.linkedSlotItemInfo.IsCompatible(pOtherItemData.linkedSlotItemInfo);
		}
		
		/// <summary>
		/// Collects the dressed UI category slot info.
		/// </summary>
		/// <returns>The dressed UI category slot info.</returns>
		/// <param name="pUICategoryData">P UI category data.</param>
		public TallenorDressSlotItemInfo CollectDressedUICategorySlotInfo(TallenorUIDressCategoryData pUICategoryData)
		{
			TallenorDressSlotItemInfo lInfo = new TallenorDressSlotItemInfo();
			lInfo.slotMaskCode = 0;
			lInfo.slotLayerMaskCodes = new byte[TallenorDressSlotItemInfo.SlotCount]; // For slot layer codes, default is enough.
			
			if(pUICategoryData == null)
			{
				return lInfo;
			}
			
			String[] lCates = pUICategoryData.Categories;
			
			if(lCates == null || lCates.Length <= 0)
			{
				return lInfo;
			}
			
			foreach(TallenorDressStyleCategoryItemData lData in mCurrStyleItemDatas.Values)
            {
				TallenorDressStyleItemInfo lItemInfo = lData.StyleItemInfo;
				
				// Init items are matched by item name against the init dictionary's keys.
				if(mInitStyleItemDatas.ContainsKey(lItemInfo.name))
				{
					continue;
				}
				
				foreach(String lCate in lCates)
				{
					if(lItemInfo.category == lCate)
					{
						lInfo.AddSlotItemInfo(lData.linkedSlotItemInfo);
						
						break;
					}
				}
			}
			
			return lInfo;
		}
		
		#region Dress helper methods
		/// <summary>
		/// Styles the item generate material.
		/// </summary>
		/// <returns>The item generate material.</returns>
		/// <param name="pMaterialInfo">P material info.</param>
		/// <param name="pSkinName">P skin name.</param>
		/// <param name="pBundleData">P bundle data.</param>
		private Material StyleItemGenerateMaterial(TallenorDressMaterialInfo pMaterialInfo, String pSkinName, TallenorDressModelPackBundleRefData pBundleData)
		{
			// The material starts as a copy of the bundle's shader material, paired with
			// UnuseMaterial when the item is removed or reskinned.
			Material tMaterial = new Material(pBundleData.UseMaterial(pMaterialInfo.shaderName));
			
			StyleItemUpdateMaterialInfo(tMaterial, pMaterialInfo, pSkinName, pBundleData);
			
			return tMaterial;
		}
		
		/// <summary>
		/// Styles the item update material info.
		/// </summary>
		/// <param name="pMaterial">P material.</param>
		/// <param name="pMaterialInfo">P material info.</param>
		/// <param name="pSkinName">P skin name.</param>
		/// <param name="pBundleData">P bundle data.</param>
		private void StyleItemUpdateMaterialInfo(Material pMaterial, TallenorDressMaterialInfo pMaterialInfo, String pSkinName, TallenorDressModelPackBundleRefData pBundleData)
		{
			// Applies the common properties and then the set at the first index whose skin name
			// matches; for skinNames ["a", "b"] and skin "b", skinPropertyInfos[1] is used, and
			// with no match only the common set applies.
			if(pMaterialInfo.commonPropertyInfo != null)
			{
				StyleItemSetMaterialPropertyInfo(pMaterial, pMaterialInfo.commonPropertyInfo, pBundleData);
			}
			
			if(pMaterialInfo.skinNames != null)
			{
				for(int i = 0; i < pMaterialInfo.skinNames.Length; i++)
				{
					if(pMaterialInfo.skinNames[i] == pSkinName)
					{
						StyleItemSetMaterialPropertyInfo(pMaterial, pMaterialInfo.skinPropertyInfos[i], pBundleData);
						
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Styles the item resume material info.
		/// </summary>
		/// <param name="pMaterial">P material.</param>
		/// <param name="pMaterialInfo">P material info.</param>
		/// <param name="pSkinName">P skin name.</param>
		/// <param name="pBundleData">P bundle data.</param>
		private void StyleItemResumeMaterialInfo(Material pMaterial, TallenorDressMaterialInfo pMaterialInfo, String pSkinName, TallenorDressModelPackBundleRefData pBundleData)
		{
			// Selects property sets the same way as StyleItemUpdateMaterialInfo so that exactly
			// the applied textures are released.
			if(pMaterialInfo.commonPropertyInfo != null)
			{
				StyleItemUnsetMaterialPropertyInfo(pMaterial, pMaterialInfo.commonPropertyInfo, pBundleData);
			}
			
			if(pMaterialInfo.skinNames != null)
			{
				for(int i = 0; i < pMaterialInfo.skinNames.Length; i++)
				{
					if(pMaterialInfo.skinNames[i] == pSkinName)
					{
						StyleItemUnsetMaterialPropertyInfo(pMaterial, pMaterialInfo.skinPropertyInfos[i], pBundleData);
						
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Styles the item set material property info.
		/// </summary>
		/// <param name="pMaterial">P material.</param>
		/// <param name="pPropertyInfo">P property info.</param>
		/// <param name="pBundleData">P bundle data.</param>
		private void StyleItemSetMaterialPropertyInfo(Material pMaterial, TallenorDressMaterialPropertyInfo pPropertyInfo, TallenorDressModelPackBundleRefData pBundleData)
		{
			// Textures, anisotropy levels and property names are parallel arrays; each UseTexture
			// here is paired with an UnuseTexture in the unset method.
			if(pPropertyInfo.texturePropertys != null)
			{
				for(int i = 0; i < pPropertyInfo.texturePropertys.Length; i++)
				{
					Texture tTexture =  pBundleData.UseTexture(pPropertyInfo.textures[i]);
					// The anisotropy level is set on the texture object from the bundle, so it
					// applies wherever that texture is used.
					tTexture.anisoLevel = pPropertyInfo.textureAnisoLevels[i];
					
					pMaterial.SetTexture(pPropertyInfo.texturePropertys[i], tTexture);
				}
			}
			
			if(pPropertyInfo.colorePropertys != null)
			{
				for(int i = 0; i < pPropertyInfo.colorePropertys.Length; i++)
				{
					pMaterial.SetColor(pPropertyInfo.colorePropertys[i], pPropertyInfo.coloreValues[i]);
				}
			}
			
			if(pPropertyInfo.floatPropertys != null)
			{
				for(int i = 0; i < pPropertyInfo.floatPropertys.Length; i++)
				{
					pMaterial.SetFloat(pPropertyInfo.floatPropertys[i], pPropertyInfo.floatValues[i]);
				}
			}
		}
		
		/// <summary>
		/// Styles the item unset material property info.
		/// </summary>
		/// <param name="pMaterial">P material.</param>
		/// <param name="pPropertyInfo">P property info.</param>
		/// <param name="pBundleData">P bundle data.</param>
		private void StyleItemUnsetMaterialPropertyInfo(Material pMaterial, TallenorDressMaterialPropertyInfo pPropertyInfo, TallenorDressModelPackBundleRefData pBundleData)
		{
			// Only textures are cleared and released; colors and floats keep the values last set.
			if(pPropertyInfo.texturePropertys != null)
			{
				for(int i = 0; i < pPropertyInfo.texturePropertys.Length; i++)
				{
					pBundleData.UnuseTexture(pPropertyInfo.textures[i]);
					pMaterial.SetTexture(pPropertyInfo.texturePropertys[i], null);
				}
			}
		}
		#endregion
		
		public String[] DressPriorityBackgroundNames
		{
			get
			{
				// Sums category weights per style pack over dressed items and returns the top
				// pack's priority backgrounds. Items 3 and 2 in pack X give 5, item 4 in pack Y
				// gives 4, so X wins.
				Dictionary<TallenorDressStylePackInfo, int> lSelectedStylePackWeights = new Dictionary<TallenorDressStylePackInfo, int>();
				
				foreach(TallenorDressStyleCategoryItemData lItemData in mCurrStyleItemDatas.Values)
				{
					TallenorDressStylePackInfo lStylePackInfo = (TallenorDressStylePackInfo)lItemData.linkedIconPackBundleData.IconPackInfo;
					
					TallenorDressStyleItemInfo lInfo = lItemData.StyleItemInfo;
					TallenorDressGlobalCatetoryInfo lCateInfo = mAssetManager.GetDressCategoryInfo(lInfo.category);
					
					if(lCateInfo != null)
					{
						if(!lSelectedStylePackWeights.ContainsKey(lStylePackInfo))
						{
							lSelectedStylePackWeights.Add(lStylePackInfo, lCateInfo.weight);
						}
						else
						{
							lSelectedStylePackWeights[lStylePackInfo] += lCateInfo.weight;
						}
					}
					else
					{
						Debug.LogWarning("MainController->DressPriorityBackgroundNames: can NOT found weight for style pack [" + lInfo.category + "].");
					}
				}
				
				TallenorDressStylePackInfo lHighestWeightStylePackInfo = null;
				// Starting below zero lets a pack whose total weight is zero still be chosen.
				int lHighestWeight = -1;
				
				foreach(KeyValuePair<TallenorDressStylePackInfo, int> lPair in lSelectedStylePackWeights)
				{
					// Strict comparison keeps the first pack met when totals tie.
					if(lPair.Value > lHighestWeight)
					{
						lHighestWeightStylePackInfo = lPair.Key;
						lHighestWeight = lPair.Value;
					}
				}
				
				if(lHighestWeightStylePackInfo == null)
				{
					// Null when nothing is dressed or no dressed item's category has weight info.
					return null;
				}
				
				return lHighestWeightStylePackInfo.prioBgs;
			}
		}
		
		/// <summary>
		/// Dresses the show dressed effect.
		/// </summary>
		/// <param name="pItemData">P item data.</param>
		/// <param name="pFactor">P factor.</param>
		/// <param name="pIsLooped">If set to <c>true</c> p is looped.</param>
		/// <param name="pSoundEnabled">If set to <c>true</c> p sound enabled.</param>
		private void DressShowDressedEffect(TallenorDressStyleCategoryItemData pItemData, float pFactor, Boolean pIsLooped, Boolean pSoundEnabled)
		{
			if(DressLightEffectObjectPrefab == null)
			{
				Debug.LogWarning("TallenorDressMainController->DressShowDressedEffect: dress light effect prefab is null, will not show any effect.");
				
				return;
			}
			
			// Needs a renderer entry under the item name; additional items resolve to their main
			// item's renderer.
			if(!mDressedSytleItemLinkedRenderers.ContainsKey(pItemData.itemInfo.name))
			{
				return;
			}
			
			SkinnedMeshRenderer tSkinMeshRenderer = mDressedSytleItemLinkedRenderers[pItemData.itemInfo.name];
			
			// Earlier effects on this renderer are destroyed so repeated dressing does not stack
			// them.
			TallenorSkinnedMeshParticleEffect[] tMeshPEs = tSkinMeshRenderer.GetComponentsInChildren<TallenorSkinnedMeshParticleEffect>();
			
			if(tMeshPEs != null)
			{
				foreach(TallenorSkinnedMeshParticleEffect tEff in tMeshPEs)
				{
					Destroy(tEff.gameObject);
				}
			}
			
			GameObject tObj = Instantiate(DressLightEffectObjectPrefab);
			
			if(tObj != null)
			{
				tObj.transform.parent = tSkinMeshRenderer.transform;
				
				tObj.transform.localPosition = Vector3.zero;
				tObj.transform.localRotation = Quaternion.identity;
				tObj.transform.localScale = Vector3.one;
				
				TallenorSkinnedMeshParticleEffect lEff = tObj.GetComponent<TallenorSkinnedMeshParticleEffect>();
				
				lEff.isLooped = pIsLooped;
				// pFactor scales both emission ratio bounds, so 4 quadruples the emission.
				lEff.emitCountRatioMin *= pFactor;
				lEff.emitCountRatioMax *= pFactor;
				
				if(pSoundEnabled && (!DressSoundEffectDisabled) && (lEff.GetComponent<AudioSource>() != null))
				{
					lEff.GetComponent<AudioSource>().Play();
				}
			}
		}
		
		/// <summary>
		/// Dresses the show suit effect.
		/// </summary>
		/// <returns>The show suit effect.</returns>
		/// <param name="pIsShowed">If set to <c>true</c> p is showed.</param>
		/// <param name="pDuration">P duration.</param>
		private IEnumerator DressShowSuitEffect(Boolean pIsShowed, float pDuration)
		{
			if(mCharacterSuitEffect == null)
			{
				Debug.LogWarning("TallenorDressMainController->DressShowSuitEffect: main character suit effect object not be set, will not show any effect.");
				
				yield break;
			}
			
			if(!pIsShowed)
			{
				mCharacterSuitEffect.Stop();
				// Changing the id cancels the timed stop of any earlier play that is still
				// waiting.
				mCharacterSuitEffectId++;
				
				if(mCharacterSuitEffect.GetComponent<AudioSource>() != null)
				{
					mCharacterSuitEffect.GetComponent<AudioSource>().Stop();
				}
			}
			else
			{
				if((!DressSoundEffectDisabled) && (mCharacterSuitEffect.GetComponent<AudioSource>() != null))
				{
					mCharacterSuitEffect.GetComponent<AudioSource>().Play();
				}
				
				// Example: a play at t = 0 gets id 1 and a second at t = 4 gets id 2; at t = 10
				// the first coroutine sees 2 and leaves the effect running, and the second stops
				// it at t = 14.
				int tEffectId = ++mCharacterSuitEffectId;
				
				mCharacterSuitEffect.Play();
				
				yield return new WaitForSeconds(pDuration);
				
				if(mCharacterSuitEffectId == tEffectId)
				{
					mCharacterSuitEffect.Stop();
					mCharacterSuitEffectId = -1;
				}
			}
		}
		
		/// <summary>
		/// Dresses the show photo suit effect.
		/// </summary>
		public void DressShowPhotoSuitEffect()
		{
			// Photo mode plays the suit effect for 5 seconds.
			StartCoroutine(DressShowSuitEffect(true, 5.0f));
		}
		
		/// <summary>
		/// Dresses the show photo dressed effect.
		/// </summary>
		public void DressShowPhotoDressedEffect()
		{
			// Each dressed item in a photo-flagged category gets a non-looped effect at four times
			// emission, each with its sound allowed.
			foreach(TallenorDressStyleCategoryItemData lItemData in mCurrStyleItemDatas.Values)
			{
				if(mAssetManager.ShouldShowPhotoDressedEffect(lItemData.StyleItemInfo.category))
				{
					DressShowDressedEffect(lItemData, 4.0f, false, true);
				}
			}
		}
		
		/// <summary>
		/// Restricts special idle animations to names that every declaring item allows, then gives
		/// the player new data; needs a character animation player.
		/// </summary>
		private void UpdateCharacterIdleAnimations()
		{
			// Stays null while no dressed item declares special animations, which later means all
			// of the role's special animations are allowed.
			List<String> lSpecialAnimNames = null;
			
			foreach(TallenorDressStyleCategoryItemData lItemData in mCurrStyleItemDatas.Values)
			{
				String[] lNames = GetStyleItemSpecialAnimationNames(lItemData);
				
				if(lNames == null)
				{
					continue;
				}
				
				if(lSpecialAnimNames == null)
				{
					lSpecialAnimNames = new List<string>(lNames);
					
					continue;
				}
				
				// Intersection: items [idleA, idleB] and [idleB, idleC] leave [idleB]; items that
				// declare nothing don't narrow it.
				List<String> lRmNames = new List<String>();
				
				foreach(String lSpecName in lSpecialAnimNames)
				{
					Boolean lIsExist = false;
					
					foreach(String lName in lNames)
					{
						if(lName == lSpecName)
						{
							lIsExist = true;
							
							break;
						}
					}
					
					if(!lIsExist)
					{
						lRmNames.Add(lSpecName);
					}
				}
				
				foreach(String lSpecName in lRmNames)
				{
					lSpecialAnimNames.Remove(lSpecName);
				}
				
				if(lSpecialAnimNames.Count <= 0)
				{
					break;
				}
			}
			
			TallenorRoleIdleAnimPlayerData lData = mAssetManager.RoleAvailableIdleAnimPlayerData;
			List<TallenorRoleIdleAnimData> lSpecialAnimDatas = null;
			
			// An empty intersection leaves lSpecialAnimDatas null.
			if(lSpecialAnimNames == null)
			{
				lSpecialAnimDatas = lData.SpecialAnimDatas;
			}
			else if(lSpecialAnimNames.Count > 0)
			{
				lSpecialAnimDatas = new List<TallenorRoleIdleAnimData>();
				
				List<TallenorRoleIdleAnimData> lSourceDatas = lData.SpecialAnimDatas;
				
				// Collected in intersection order, including every source entry that carries a
				// matching name.
				foreach(String lName in lSpecialAnimNames)
				{
					foreach(TallenorRoleIdleAnimData lAnimData in lSourceDatas)
					{
						if(lAnimData.AnimName == lName)
						{
							lSpecialAnimDatas.Add(lAnimData);
						}
					}
				}
			}
			
			// Only the special animation list changes; mode, probability and transition data are
			// copied from the role's available data.
			mCharacterAnimPlayer.UpdateAnimationDatas(new TallenorRoleIdleAnimPlayerData(lData.SwitchMode, lData.SwitchProbability, lData.BasicAnimData, lSpecialAnimDatas, lData.BasicToSpecialAnimData, lData.SpecialToBasicAnimData), true, true);
		}
		
		private String[] GetStyleItemSpecialAnimationNames(TallenorDressStyleCategoryItemData pItemData)
		{
			// The item's own list takes precedence over its category's; an empty array counts as
			// none.
			TallenorDressStyleItemInfo lInfo = pItemData.StyleItemInfo;
			
			if(lInfo.specAnims != null && lInfo.specAnims.Length > 0)
			{
				return lInfo.specAnims;
			}
			
			TallenorDressGlobalCatetoryInfo lCateInfo = mAssetManager.GetDressCategoryInfo(lInfo.category);
			
			if(lCateInfo != null)
			{
				if(lCateInfo.specAnims != null && lCateInfo.specAnims.Length > 0)
				{
					return lCateInfo.specAnims;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Switches the character idle animation.
		/// </summary>
		public void SwitchCharacterIdleAnimation()
		{
			// Needs a selected character with an animation player.
			mCharacterAnimPlayer.SwitchAnimation(true);
		}
		
		public void StopCharacterIdleAnimation(Boolean pIsStoped)
		{
			if(mCharacterAnimPlayer == null)
			{
				return;
			}
			
			// Stopping halts the player and the character's Animation component, which must exist;
			// resuming plays it and switches to a new idle animation.
			mCharacterAnimPlayer.enabled = !pIsStoped;
			
			if(pIsStoped)
			{
				mCharacterAnimPlayer.StopAnimation();
				
				mCharacterTrans.GetComponent<Animation>().Stop();
				
				mCharacterAnimPlayer.enabled = false;
			}
			else
			{
				mCharacterAnimPlayer.enabled = true;
				
				mCharacterTrans.GetComponent<Animation>().Play();
				
				mCharacterAnimPlayer.SwitchAnimation(true);
			}
		}
		
		/// <summary>
		/// Finds the dressed main item that owns a renderer; additional items share that renderer
		/// but are never returned. pObj must not be null.
		/// </summary>
		public TallenorDressStyleCategoryItemData GetDressStyleCategoryItemData(GameObject pObj)
		{
			SkinnedMeshRenderer lSkinMeshRenderer = pObj.GetComponent<SkinnedMeshRenderer>();

			if(lSkinMeshRenderer)
			{
				foreach(KeyValuePair<String, SkinnedMeshRenderer> lEntry in mDressedSytleItemLinkedRenderers)
				{
					if(lEntry.Value == lSkinMeshRenderer)
					{
						String lItemName = lEntry.Key;
						
						if(mCurrStyleItemDatas.ContainsKey(lItemName))
						{
							TallenorDressStyleCategoryItemData lItemData = mCurrStyleItemDatas[lItemName];
							
							if(!lItemData.linkedAssetItemInfo.isAdditional)
							{
								return lItemData;
							}
						}
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Currs the style item data.
		/// </summary>
		/// <returns>The style item data.</returns>
		/// <param name="pItemName">P item name.</param>
		public TallenorDressStyleCategoryItemData CurrStyleItemData(String pItemName)
		{
			// Null when the name is not dressed on the selected character.
			if(mCurrStyleItemDatas.ContainsKey(pItemName))
			{
				return mCurrStyleItemDatas[pItemName];
			}
			
			return null;
		}
		
		/// <summary>
		/// Null or empty names and duplicates are ignored.
		/// </summary>
		public void AddRewardUnlockDressItem(string pItemName)
        {
            if(string.IsNullOrEmpty(pItemName))
            {
                return;
            }
            
            if(mRewardUnlockedDressItems == null)
            {
                mRewardUnlockedDressItems = new List<string>();
            }
            
            if (!mRewardUnlockedDressItems.Contains(pItemName))
            {
                mRewardUnlockedDressItems.Add(pItemName);
            }
        }
        
        /// <summary>
        /// False for null or empty names and before any item was added.
        /// </summary>
        public bool DressItemIsRewardUnlocked(string pItemName)
        {
            if (string.IsNullOrEmpty(pItemName))
            {
                return false;
            }
            
            if(mRewardUnlockedDressItems == null)
            {
                return false;
            }
            
            return mRewardUnlockedDressItems.Contains(pItemName);
        }
	}
}
