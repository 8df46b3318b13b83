/*
 * Plays idle clips on every Animation under this object, switching between a basic clip and
 * special clips, with optional transition clips, a sound, and effect prefabs attached to named
 * bones. TallenorRoleIdleAnimPlayerData is a small state machine: each NextAnimData call returns
 * the next clip data and advances its status. The component polls every frame, and when no target
 * is still playing the current clip it clears the attached effects and asks for the next clip. A
 * new player data either replaces the current one at once or waits in a queue, and it is taken
 * only when the current one returns null. Nothing plays until the target map exists, which Start
 * builds if no one has built it yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenreRia.GlobalCommon 
{
	#region 角色Idle动画追目标目标类
	/// <summary>
	/// Pairs one Animation with every transform under it, grouped by name, so effects can be
	/// attached by bone name. Names can repeat, which is why each name holds a list.
	/// </summary>
	internal class TallenorRoleIdleAnimTarget
	{
		public TallenorRoleIdleAnimTarget (Animation pTargetAnim
									   , Dictionary<string, List<Transform>> pTargetTransforms)
		{
			TargetAnim = pTargetAnim;
			TargetTransforms = pTargetTransforms;
		}

		public Animation TargetAnim { get; private set; }
		public Dictionary<string, List<Transform>> TargetTransforms { get; private set; }
	}
	#endregion

	#region 角色Idle动画播放器数据
	/// <summary>
	/// Picks the next idle clip. The copy constructor shares the clip list and the clip objects
	/// with the source, but the copy gets its own status and its own not-played pool through Reset.
	/// </summary>
	public class TallenorRoleIdleAnimPlayerData 
	{
		//=================================================
		// Enum
		//=================================================
		public enum AnimSwitchMode
		{
			/// <summary>
			/// Any special clip at random each time, and repeats are allowed (the default branch of
			/// NextSpecialAnimData).
			/// </summary>
			SpecialRandom,
			/// <summary>
			/// Random order without repeats until every special has played, then the pool refills.
			/// </summary>
			SpecialRandomDifferently,
			/// <summary>
			/// Random order without repeats; once all have played, no more specials are returned.
			/// </summary>
			SpecialRandomDifferentlyOnce,
			/// <summary>
			/// List order, starting again from the front after the last one.
			/// </summary>
			SpecialOneByOne,
			/// <summary>
			/// List order, played through once.
			/// </summary>
			SpecialOneByOneOnce,
		}
		
		private enum PlayStatus
		{
			Non,
			Basic,
			BasicToSpecial,
			Special,
			SpecialToBasic
		}
		
		//=================================================
		// Public Variable Property
		//=================================================
		public AnimSwitchMode SwitchMode { get; set; }
		/// <summary>
		/// Compared with Random.value (0 to 1): the basic clip repeats when the roll is above it.
		/// Higher values move to specials more often, and at 1 or more the basic clip never repeats
		/// and specials keep following each other.
		/// </summary>
		public float SwitchProbability { get; set; }
		public TallenorRoleIdleAnimData BasicAnimData { get; set; }
		public List<TallenorRoleIdleAnimData> SpecialAnimDatas { get; set; }
		public TallenorRoleIdleAnimData BasicToSpecialAnimData { get; set; }
		public TallenorRoleIdleAnimData SpecialToBasicAnimData { get; set; }

		//=================================================
		// Construction / Destruction Function	
		//=================================================
		public TallenorRoleIdleAnimPlayerData (AnimSwitchMode pSwitchMode
										   , float pSwitchProbability
										   , TallenorRoleIdleAnimData pBasicAnimData
										   , List<TallenorRoleIdleAnimData> pSpecialAnimDatas
										   , TallenorRoleIdleAnimData pBasicToSpecialAnimData = null
										   , TallenorRoleIdleAnimData pSpecialToBasicAnimData = null)
		{
			SwitchMode = pSwitchMode;
			SwitchProbability = pSwitchProbability;
			BasicAnimData = pBasicAnimData;
			SpecialAnimDatas = pSpecialAnimDatas;
			BasicToSpecialAnimData = pBasicToSpecialAnimData;
			SpecialToBasicAnimData = pSpecialToBasicAnimData;
			
			// Reset fills the not-played pool from the special list; the pool-based modes need
			// this list to exist.
			Reset ();
		}
		
		public TallenorRoleIdleAnimPlayerData (TallenorRoleIdleAnimPlayerData pOtherAnimPlayerData)
		{
			SwitchMode = pOtherAnimPlayerData.SwitchMode;
			SwitchProbability = pOtherAnimPlayerData.SwitchProbability;
			BasicAnimData = pOtherAnimPlayerData.BasicAnimData;
			SpecialAnimDatas = pOtherAnimPlayerData.SpecialAnimDatas;
			BasicToSpecialAnimData = pOtherAnimPlayerData.BasicToSpecialAnimData;
			SpecialToBasicAnimData = pOtherAnimPlayerData.SpecialToBasicAnimData;
			
			Reset ();
		}
		
		//=================================================
		// Public Function	
		//=================================================
		public void Reset ()
		{
			// A copy, so removing played entries never shrinks SpecialAnimDatas.
			mNotPlayedAnimDatas = SpecialAnimDatas != null ? new List<TallenorRoleIdleAnimData>(SpecialAnimDatas) : new List<TallenorRoleIdleAnimData>();
			mStatus = PlayStatus.Non;
		}
		
		/// <summary>
		/// When pIsSpecial is set, a special is returned at once if one is available; otherwise the
		/// current status decides. Example with SwitchProbability 0.3 in Basic: a roll of 0.8
		/// repeats the basic clip, and a roll of 0.2 goes to BasicToSpecial or, if that is null,
		/// falls through to a special.
		/// </summary>
		public TallenorRoleIdleAnimData NextAnimData(bool pIsSpecial) 
		{
			if (pIsSpecial)
			{
				TallenorRoleIdleAnimData nextSpecialAnimData = NextSpecialAnimData;
				if(nextSpecialAnimData != null)
				{
					mStatus = PlayStatus.Special;
					return nextSpecialAnimData;
				}
			}
			
			// BasicToSpecial has no case, so after the transition clip the code below picks a
			// special.
			switch (mStatus) 
			{
				case PlayStatus.Non:
					// From Non, a roll above the probability starts on the basic side, going
					// through the special-to-basic transition when it exists.
					if (Random.value > SwitchProbability)
					{
						if (SpecialToBasicAnimData != null)
						{
							mStatus = PlayStatus.SpecialToBasic;
							return SpecialToBasicAnimData;
						}
						else if (BasicAnimData != null)
						{
							mStatus = PlayStatus.Basic;
							return BasicAnimData;
						}
					}
					break;
				case PlayStatus.SpecialToBasic:
					if (BasicAnimData != null)
					{
						mStatus = PlayStatus.Basic;
						return BasicAnimData;
					}
					break;
				case PlayStatus.Basic:
					if (Random.value > SwitchProbability
						&& BasicAnimData != null)
					{
						mStatus = PlayStatus.Basic;
						return BasicAnimData;
					}
					else if (BasicToSpecialAnimData != null)
					{
						mStatus = PlayStatus.BasicToSpecial;
						return BasicToSpecialAnimData;
					}
					break;
				case PlayStatus.Special:
					// After a special, go back to the basic side unless the probability is 1 or
					// more.
					if (SwitchProbability < 1)
					{
						if (SpecialToBasicAnimData != null)
						{
							mStatus = PlayStatus.SpecialToBasic;
							return SpecialToBasicAnimData;
						}
						else if (BasicAnimData != null)
						{
							mStatus = PlayStatus.Basic;
							return BasicAnimData;
						}
					}
					break;
			}
			
			// Reached when no case returned a clip. A null special means nothing is left, for
			// example a Once mode that is used up; the status then drops to Non so the next call
			// starts over.
			TallenorRoleIdleAnimData newSpecialAnimData = NextSpecialAnimData;
			mStatus = newSpecialAnimData != null ? PlayStatus.Special : PlayStatus.Non;
			return newSpecialAnimData;
		}
		
		//=================================================
		// Private Variable Property
		//=================================================
		private TallenorRoleIdleAnimData NextSpecialAnimData
		{
			get
			{
				if (SpecialAnimDatas == null)
				{
					return null;
				}
				
				if (SpecialAnimDatas.Count <= 0)
				{
					return null;
				}
				
				// The Once modes return null when their pool is empty, and the component treats
				// that as the signal to move to the next queued data.
				switch (SwitchMode)
				{
				case AnimSwitchMode.SpecialRandomDifferently:
					if (mNotPlayedAnimDatas.Count <= 0)
					{
						mNotPlayedAnimDatas.AddRange(SpecialAnimDatas);
					}
					return NextNotPlayedSpecialAnimData(true);
				case AnimSwitchMode.SpecialRandomDifferentlyOnce:
					if (mNotPlayedAnimDatas.Count <= 0)
					{
						return null;
					}
					return NextNotPlayedSpecialAnimData(true);
				case AnimSwitchMode.SpecialOneByOne:
					if (mNotPlayedAnimDatas.Count <= 0)
					{
						mNotPlayedAnimDatas.AddRange(SpecialAnimDatas);
					}
					return NextNotPlayedSpecialAnimData(false);
				case AnimSwitchMode.SpecialOneByOneOnce:
					if (mNotPlayedAnimDatas.Count <= 0)
					{
						return null;
					}
					return NextNotPlayedSpecialAnimData(false);
				default:
					return SpecialAnimDatas[Random.Range(0, SpecialAnimDatas.Count)];
				}
			}
		}
		
		//=================================================
		// Private Function	
		//=================================================
		private TallenorRoleIdleAnimData NextNotPlayedSpecialAnimData(bool pIsRandom)
		{
			// Non-random modes take the front entry, so list order is kept. Removing the entry
			// means each one plays once per filling of the pool.
			int randIndex = pIsRandom ? Random.Range(0, mNotPlayedAnimDatas.Count) : 0;
			
			TallenorRoleIdleAnimData nextAnimData = mNotPlayedAnimDatas[randIndex];
			mNotPlayedAnimDatas.RemoveAt(randIndex);
			return nextAnimData;
		}
		
		//=================================================
		// Private Variable Property
		//=================================================
		private PlayStatus mStatus;
		private List<TallenorRoleIdleAnimData> mNotPlayedAnimDatas;
	}
	#endregion
	
	#region 角色Idle动画播放器
	[AddComponentMenu("RenreRia/Global Common/Common/Role Idle Animation Player")]
	public class TallenorRoleIdleAnimationPlayer : MonoBehaviour 
	{
		//=================================================
		// Public Variable Property
		//=================================================
		public bool CanPlayAnimation 
		{
			get 
			{
				// Needs both the target map and a current clip; a null clip means the player data
				// has run out.
				return mAnimTargets != null 
						&& mCurrAnimData != null;
			}
		}
		
		public bool AnimationIsPlaying 
		{
			get
			{
				if (!CanPlayAnimation)
				{
					return false;
				}
				
				foreach(TallenorRoleIdleAnimTarget animTarget in mAnimTargets.Values)
				{
					// Checks by clip name across all targets, so a single target still playing
					// keeps the current clip going.
					if (animTarget.TargetAnim.IsPlaying(mCurrAnimData.AnimName))
					{
						return true;
					}
				}
				
				return false;
			}
		}
		
        //=================================================
        // Unity Function	
        //=================================================
		void Start () 
		{
			// Skipped when targets were already built by an earlier explicit call.
			if (mAnimTargets == null)
			{
				UpdateAnimationTargets();
			}
		}
		
		void OnDestroy () 
		{
			// Effects are destroyed at once because a fade-out coroutine would stop along with
			// this component; so are the detached ones still fading out.
			CleanAppendObjectFromTargets (true);
			foreach (GameObject fadingObj in mFadingObjects)
			{
				Destroy(fadingObj);
			}
		}
		
        void Update () 
		{
			if (!CanPlayAnimation)
			{
				return;
			}
			
			// Clips play with WrapMode.Once, so a clip that has ended shows up here as not playing
			// and triggers the next pick. Passing false lets the status machine choose.
			if (!AnimationIsPlaying)
			{
				// Not immediate: effects that are still emitting are detached and allowed to
				// finish.
				CleanAppendObjectFromTargets();
				SwitchAnimation(false);
			}
        }
		
		//=================================================
		// Public Function	
		//=================================================
		public void UpdateAnimationDatas(TallenorRoleIdleAnimPlayerData pAnimPlayerData
										, bool pUpdateImmediately = true
										, bool pIsSpecial = true)
		{
			if (pAnimPlayerData == null)
			{
				return;
			}
			
			if (mAnimPlayerDatas == null)
			{
				mAnimPlayerDatas = new Queue<TallenorRoleIdleAnimPlayerData>();
			}
			
			// Replaces the data now when asked or when nothing is playing; otherwise it is queued
			// until the current data runs out.
			if (pUpdateImmediately 
				|| mCurrAnimPlayerData == null)
			{
				StopAnimation();
				
				// Pending queued datas are dropped when the current data is replaced.
				mAnimPlayerDatas.Clear();
				mCurrAnimPlayerData = pAnimPlayerData;
				
				SwitchAnimation(pIsSpecial);
				return;
			}
			
			mAnimPlayerDatas.Enqueue(pAnimPlayerData);
        }
		
		public void UpdateAnimationTargets()
		{
			// Includes inactive objects, so targets that PlayTargetAnimations hid are still found
			// when the map is rebuilt.
			Animation[] targetAnims = GetComponentsInChildren<Animation>(true);
			
			mAnimTargets = new Dictionary<string, TallenorRoleIdleAnimTarget>(targetAnims.Length);
			foreach(Animation targetAnim in targetAnims)
			{
				// Animations with no clips are left out of the map.
				if (targetAnim.GetClipCount() <= 0)
				{
					continue;
				}
				
				Transform[] targetRootTransforms = targetAnim.GetComponentsInChildren<Transform>(true);
				Dictionary<string, List<Transform>> targetRootTransformDic = new Dictionary<string, List<Transform>>(targetRootTransforms.Length);
				foreach(Transform targetRootTransform in targetRootTransforms)
				{
					List<Transform> targetTransform = null;
					if (targetRootTransformDic.ContainsKey(targetRootTransform.name))
					{
						targetTransform = targetRootTransformDic[targetRootTransform.name];
					}
					else
					{
						targetTransform = new List<Transform>();
						targetRootTransformDic.Add(targetRootTransform.name, targetTransform);
					}
					
					targetTransform.Add(targetRootTransform);
				}
				
				// Animation objects need distinct names, because Dictionary.Add throws on a
				// duplicate key.
				mAnimTargets.Add(targetAnim.name, new TallenorRoleIdleAnimTarget(targetAnim, targetRootTransformDic));
			}
		}
		
		public void SwitchAnimation(bool pIsSpecial = true)
		{
			if (mCurrAnimPlayerData == null)
			{
				return;
			}
			
			mCurrAnimData = mCurrAnimPlayerData.NextAnimData(pIsSpecial);
			if (mCurrAnimData != null)
			{
				SwitchTargetAnimations(mCurrAnimData);
			}
			else if (mAnimPlayerDatas != null && mAnimPlayerDatas.Count > 0)
			{
				// The current data is used up, so the next queued one is taken and the method
				// retries. This repeats until a clip is found or the queue is empty.
				mCurrAnimPlayerData = mAnimPlayerDatas.Dequeue();
				SwitchAnimation(pIsSpecial);
			}
			else
			{
				// With no data left, mCurrAnimData is null as well, so CanPlayAnimation turns
				// false and Update stops switching.
				mCurrAnimPlayerData = null;
			}
		}
		
		public void StopAnimation()
		{
			if (!CanPlayAnimation)
			{
				return;
			}
			
			// The current clip stays set, so when StopAnimation is called on its own, the next
			// Update sees nothing playing and moves to the next clip.
			StopTargetAnimations(mCurrAnimData.AnimName);
			StopAnimAudio(mCurrAnimData.AnimAudioData);
			CleanAppendObjectFromTargets(true);
		}
		
		//=================================================
		// Private Function	
		//=================================================
		private void SwitchTargetAnimations(TallenorRoleIdleAnimData pAnimData)
		{
			if (mAnimTargets == null)
			{
				return;
			}
			
			// Reads mCurrAnimData rather than the parameter; the only caller passes that same
			// object.
			if (mCurrAnimData == null)
			{
				return;
			}
			
			PlayTargetAnimations(mCurrAnimData.AnimName);
			PlayAnimAudio(mCurrAnimData.AnimAudioData);
			AddAppendObjectToTargets(mCurrAnimData.AppendContents);
		}

		private void PlayTargetAnimations(string pAnimName)
		{
			if (string.IsNullOrEmpty(pAnimName))
			{
				return;
			}
			
			foreach(TallenorRoleIdleAnimTarget animTarget in mAnimTargets.Values)
			{
				AnimationClip targetClip = animTarget.TargetAnim.GetClip(pAnimName);
				if (targetClip != null)
				{
					// Once makes the clip end, so Update can detect the end and move on.
					targetClip.wrapMode = WrapMode.Once;
					
					animTarget.TargetAnim.gameObject.SetActive(true);
					animTarget.TargetAnim.Play(pAnimName);
				}
				else
				{
					// Targets that lack the clip are hidden, so only the models that have this
					// clip are shown while it plays.
					animTarget.TargetAnim.gameObject.SetActive(false);
				}
			}
		}
		
		private void StopTargetAnimations(string pAnimName)
		{
			if (string.IsNullOrEmpty(pAnimName))
			{
				return;
			}
			
			foreach(TallenorRoleIdleAnimTarget animTarget in mAnimTargets.Values)
			{
				AnimationClip targetClip = animTarget.TargetAnim.GetClip(pAnimName);
				if (targetClip != null)
				{
					animTarget.TargetAnim.Stop(pAnimName);
				}
			}
		}

		private void PlayAnimAudio(TallenorRoleIdleAnimAudioData pAudioData)
		{
			if (!TallenorGlobalDefs.Settings_MusicIsOn)
			{
				return;
			}

			// The AudioSource is created on first use, with playOnAwake turned off.
			if (GetComponent<AudioSource>() == null)
			{
				gameObject.AddComponent<AudioSource>();
                GetComponent<AudioSource>().playOnAwake = false;
			}
			
			if (GetComponent<AudioSource>() == null 
				|| pAudioData == null
				|| !GetComponent<AudioSource>().enabled)
			{
				return;
			}
			
			if (string.IsNullOrEmpty(pAudioData.AudioResourceName))
			{
				return;
			}

            // If the loaded clip already has this name and both the source and the data loop, the
            // sound keeps playing untouched. Otherwise the loop flag is toggled here, and the code
            // below still unloads and reloads the clip.
            if (GetComponent<AudioSource>().clip != null
                && GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
			{
                if (GetComponent<AudioSource>().loop
					&& pAudioData.AudioIsLoop)
				{
					return;
				}
				
                if (GetComponent<AudioSource>().loop)
				{
                    GetComponent<AudioSource>().loop = false;
				}
				else
				{
                    GetComponent<AudioSource>().loop = true;
                    if (!GetComponent<AudioSource>().isPlaying)
					{
                        GetComponent<AudioSource>().Play();
                    }
				}
			}
			
			// The previous clip is unloaded from Resources before the new one is loaded.
			if (GetComponent<AudioSource>().clip != null)
			{
                Resources.UnloadAsset(GetComponent<AudioSource>().clip);
                GetComponent<AudioSource>().clip = null;
			}
			
			AudioClip audioClip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
			if (audioClip == null)
			{
				return;
			}
			
			GetComponent<AudioSource>().clip = audioClip;
			GetComponent<AudioSource>().loop = pAudioData.AudioIsLoop;
			GetComponent<AudioSource>().Play();
		}
		
		private void StopAnimAudio(TallenorRoleIdleAnimAudioData pAudioData)
		{
			if (GetComponent<AudioSource>() == null 
				|| pAudioData == null)
			{
				return;
			}
			
			if (!GetComponent<AudioSource>().isPlaying)
			{
				return;
			}
			
			if (string.IsNullOrEmpty(pAudioData.AudioResourceName))
			{
				return;
			}

            // Stops only when the loaded clip is the one this data names, so a different sound is
            // not cut off.
            if (GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
			{
                GetComponent<AudioSource>().Stop();
				
                Resources.UnloadAsset(GetComponent<AudioSource>().clip);
                GetComponent<AudioSource>().clip = null;
			}
		}
		
		private void AddAppendObjectToTargets(List<TallenorRoleIdleAnimAppendContentData> pAppendContentDatas)
		{
			if (pAppendContentDatas == null)
			{
				return;
			}
			
			// A new list on every call; callers clean the previous list first (Update and
			// StopAnimation both do).
			mAppendedObjects = new List<GameObject>();
			
			foreach(TallenorRoleIdleAnimAppendContentData appendContentData in pAppendContentDatas)
			{
				GameObject appendObj = Resources.Load(appendContentData.ResourceName
										, typeof(GameObject)) as GameObject;
				if (appendObj == null)
				{
					// A missing resource is skipped; the entries after it are still added.
					continue;
				}
				
				// AppendTargets maps an Animation object's name to bone names. One copy of the
				// prefab is placed under every transform with each of those names.
				foreach(KeyValuePair<string, string[]> targetKeyValuePair in appendContentData.AppendTargets)
				{
					if(!mAnimTargets.ContainsKey(targetKeyValuePair.Key))
					{
						continue;
					}
					
					Dictionary<string, List<Transform>> targetTransforms = mAnimTargets[targetKeyValuePair.Key].TargetTransforms;
					
					foreach(string targetName in targetKeyValuePair.Value)
					{
						if (!targetTransforms.ContainsKey(targetName))
						{
							continue;
						}
						
						foreach(Transform targetTransform in targetTransforms[targetName])
						{
							GameObject appendedObj = GameObject.Instantiate(appendObj) as GameObject;
							if (appendedObj == null)
							{
								continue;
							}
							
							appendedObj.transform.parent = targetTransform;
							// Copies the prefab's local transform so the instance sits on the bone
							// as it was laid out in the prefab.
							appendedObj.transform.localPosition = appendObj.transform.localPosition;
							appendedObj.transform.localRotation = appendObj.transform.localRotation;
							appendedObj.transform.localScale = appendObj.transform.localScale;
						
							mAppendedObjects.Add(appendedObj);
						}
					}
				
				}
			}
			
		}
			
		private void CleanAppendObjectFromTargets(bool pImmediately = false)
		{
			if (mAppendedObjects == null)
			{
				return;
			}
			
			foreach(GameObject appendedObj in mAppendedObjects)
			{
				// Inactive effects show nothing, so they are destroyed at once; active ones fade
				// out first.
				if (pImmediately || !appendedObj.activeInHierarchy)
				{
					Destroy(appendedObj);
				}
				else
				{
					StartCoroutine(CleanAppendObjectWhenNotAlive(appendedObj));
				}
			}
			
			// The list is dropped, so a second clean does nothing.
			mAppendedObjects = null;
		}
			  
		private IEnumerator CleanAppendObjectWhenNotAlive(GameObject pGo)
		{
			if (pGo == null)
			{
				yield break;
			}
			
			ParticleSystem[] goParticleSystems = pGo.GetComponentsInChildren<ParticleSystem>();
			if (goParticleSystems != null)
			{
				// Detached so the effect stays in place and is not hidden or destroyed along with
				// its bone.
				pGo.transform.parent = null;
				mFadingObjects.Add(pGo);
				
				foreach(ParticleSystem parSys in goParticleSystems)
				{
					// With loop off, each system stops emitting after its current cycle, so
					// IsAlive eventually turns false.
					parSys.loop = false;
				}
				
				bool parSysIsAlive = true;
				while(parSysIsAlive)
				{
					// Checked once per frame until no system has any live particles left.
					yield return new WaitForEndOfFrame();
					
					parSysIsAlive = false;
					foreach(ParticleSystem parSys in goParticleSystems)
					{
						if (parSys.IsAlive())
						{
							parSysIsAlive = true;
							break;
						}
					}
				}
			}
			
			mFadingObjects.Remove(pGo);
			Destroy(pGo);
		}
		
		private IEnumerator PrintTransPosition(Transform pTrans)
		{
			while(pTrans.GetComponentInChildren<ParticleSystem>() != null)
			{
				yield return new WaitForEndOfFrame();
			}
			
		}
		
		//=================================================
		// Private Variable Property
		//=================================================
		private Queue<TallenorRoleIdleAnimPlayerData> mAnimPlayerDatas;
		/// <summary>
		/// The data being played; it becomes null once it and the queue are both used up.
		/// </summary>
		private TallenorRoleIdleAnimPlayerData mCurrAnimPlayerData;
		private TallenorRoleIdleAnimData mCurrAnimData;
		private Dictionary<string, TallenorRoleIdleAnimTarget> mAnimTargets;
		/// <summary>
		/// Effect instances spawned for the current clip; null when there are none.
		/// </summary>
		private List<GameObject> mAppendedObjects;
		/// <summary>
		/// Detached effects whose fade-out coroutine is still running.
		/// </summary>
		private List<GameObject> mFadingObjects = new List<GameObject>();
	}
	#endregion
}
