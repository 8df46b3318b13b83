/*
 * Plays a sequence of clips in which several characters play randomly chosen animations. During
 * each clip a hidden focus object and a set of camera rig objects move along iTween paths or
 * follow a character bone, and the camera is parented to one rig. AnimFlowPlay stores the inputs
 * and starts the first clip. AnimFlowPlayClip picks the animation entries, starts a coroutine that
 * plays them one after another, and launches every rig for the clip's summed length while it looks
 * at the focus object. The focus object's completion callback, OnAnimFlowFocusFollowCompleted,
 * stops the rigs, restores the camera's parent and moves on to the next clip; after the last clip
 * the end action runs. All coroutines share mAnimFlowIsRunning and mAnimFlowIsPaused and poll them
 * every frame to exit or to freeze their timers; they also exit once the clip they belong to is over.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenreRia.GlobalCommon
{
    /// <summary>
    /// Must sit on an active GameObject, because coroutines, SendMessage and iTween oncomplete
    /// callbacks are all routed through this component's gameObject.
    /// </summary>
    [AddComponentMenu("RenreRia/Global Common/Common/Scene Role Animation-Flow Controller")]
    public class TallenorSceneRoleAnimationFlowController : MonoBehaviour
    {
        #region members...
        /// <summary>
        /// Characters taking part in the flow; index j here matches index j in each entry's
        /// Animations array.
        /// </summary>
        private TallenorAnimationFlowRole[] mAnimFlowRoles = null;
        private Camera mCamera = null;
        private TallenorSceneRoleAnimFlowClipInfo[] mAnimFlowClipInfoSequences = null;
        private bool mEasingOnStart = false;
        private bool mEasingOnEnd = false;
        private Action mOnEndAction = null;
        private Action<bool> mOnClipChangedAction = null;

        /// <summary>
        /// Parent of the camera when play starts, saved so the camera can be put back after each
        /// clip re-parents it onto a rig.
        /// </summary>
        private Transform mCameraOriginParent = null;

        /// <summary>
        /// Set true when a clip starts and false when the focus follow completes or the flow is
        /// stopped. Coroutines poll it to exit, and Stop and Pause return early while it is false.
        /// </summary>
        private bool mAnimFlowIsRunning = false;
        private bool mAnimFlowIsPaused = false;
        /// <summary>
        /// Starts at -1 so that the first increment in AnimFlowPlayNextClip lands on clip 0.
        /// </summary>
        private int mCurrAnimFlowClipIndex = 0;
        /// <summary>
        /// Invisible object that every camera rig looks at; it is created inactive and switched on
        /// when its first follow is launched.
        /// </summary>
        private GameObject mFocusFollower = null;
        private List<GameObject> mCameraFollowers = null;
        /// <summary>
        /// Index of the rig that holds the camera, or -1 between clips.
        /// </summary>
        private int mCurrVisibleCameraIndex = 0;

        /// <summary>
        /// Animation names of the entry being played, one per role. The role-animation coroutine
        /// writes it, and AnimFlowPause reads it to find the states whose speed to change.
        /// </summary>
        private string[] mCurrRoleAnimNames = null;
        #endregion

        #region methods...
        /// <summary>
        /// Ends a running flow when this component is destroyed, so the follower objects are
        /// destroyed and the end action still runs.
        /// </summary>
        void OnDestroy()
        {
            AnimFlowStop();
        }

        /// <summary>
        /// pCamera must be non-null because its current parent is read at once; both callbacks may
        /// be null.
        /// </summary>
        public void AnimFlowPlay(TallenorAnimationFlowRole[] pRoles, Camera pCamera, TallenorSceneRoleAnimFlowClipInfo[] pAnimFlowClipInfoSequences, bool pEasingOnStart, bool pEasingOnEnd, Action pOnEndAction, Action<bool> pOnClipChangedAction)
        {
            mAnimFlowRoles = pRoles;
            mCamera = pCamera;
            mCameraOriginParent = mCamera.transform.parent;
            mAnimFlowClipInfoSequences = pAnimFlowClipInfoSequences;
            mEasingOnStart = pEasingOnStart;
            mEasingOnEnd = pEasingOnEnd;
            mOnEndAction = pOnEndAction;
            mOnClipChangedAction = pOnClipChangedAction;

            mAnimFlowIsRunning = false;
            mAnimFlowIsPaused = false;
            mCurrAnimFlowClipIndex = -1;
            mFocusFollower = new GameObject("anim_flow_focus_follower");
            mFocusFollower.SetActive(false);
            mCameraFollowers = new List<GameObject>();
            mCurrVisibleCameraIndex = -1;

            mCurrRoleAnimNames = null;

            AnimFlowPlayNextClip();
        }

        /// <summary>
        /// Ends the whole flow. Animations and the focus tween are stopped, and the clip index is
        /// pushed to the sequence length, so the advance in the shared completion handler takes the
        /// end branch. That branch destroys the followers and calls the end action. Example: with 3
        /// clips the index becomes 3, the increment makes it 4, and 4 is not below 3.
        /// </summary>
        public void AnimFlowStop()
        {
            if (!mAnimFlowIsRunning)
                return;

            foreach (TallenorAnimationFlowRole role in mAnimFlowRoles)
            {
                // Roles whose object has been destroyed are skipped.
                if (role.RoleObject != null)
                    role.RoleAnimation.Stop();
            }

            if (mFocusFollower != null)
            {
                iTween.Stop(mFocusFollower);
            }

            mCurrAnimFlowClipIndex = mAnimFlowClipInfoSequences.Length;
            OnAnimFlowFocusFollowCompleted();
        }

        /// <summary>
        /// Freezes the flow at three levels: animation state speed goes to 0, iTween tweens are
        /// paused, and the coroutines stop adding deltaTime. A repeated call with the same value
        /// returns early, so pause and resume must alternate.
        /// </summary>
        public void AnimFlowPause(bool pIsPaused)
        {
            if (!mAnimFlowIsRunning || mAnimFlowIsPaused == pIsPaused)
                return;

            mAnimFlowIsPaused = pIsPaused;
            float roleAnimSpeed = mAnimFlowIsPaused ? 0f : 1f;

            for (int i = 0; i < mAnimFlowRoles.Length; ++i)
            {
                Animation roleAnimation = mAnimFlowRoles[i].RoleAnimation;
                // Only the states named for the current entry change speed; a role with an empty
                // name, or past the end of the names array, keeps its speed.
                if (roleAnimation.isPlaying && i < mCurrRoleAnimNames.Length && !string.IsNullOrEmpty(mCurrRoleAnimNames[i]))
                {
                    roleAnimation[mCurrRoleAnimNames[i]].speed = roleAnimSpeed;
                }
            }

            if (mAnimFlowIsPaused)
            {
                iTween.Pause(mFocusFollower);
                foreach (GameObject follower in mCameraFollowers)
                {
                    iTween.Pause(follower);
                }
            }
            else
            {
                iTween.Resume(mFocusFollower);
                foreach (GameObject follower in mCameraFollowers)
                {
                    iTween.Resume(follower);
                }
            }
        }

        /// <summary>
        /// Cycles through the rigs of the current clip. Example: with 3 rigs and index 2, (2 + 1) %
        /// 3 gives 0. With one rig or none nothing happens, which matches the flag passed to the
        /// clip-changed callback.
        /// </summary>
        public void AnimFlowSwitchCamera()
        {
            if (mCameraFollowers.Count <= 1)
                return;

            mCurrVisibleCameraIndex = (mCurrVisibleCameraIndex + 1) % mCameraFollowers.Count;
            AnimFlowAttachCameraToFollower(mCameraFollowers[mCurrVisibleCameraIndex]);
        }
        #endregion

        #region private methods...
        /// <summary>
        /// Advances the clip index and plays that clip, or, past the last clip, destroys the focus
        /// object and all rigs and invokes the end action. Easing on start is passed only for clip
        /// 0, and easing on end only for the last clip.
        /// </summary>
        private void AnimFlowPlayNextClip()
        {
            ++mCurrAnimFlowClipIndex;
            if (mCurrAnimFlowClipIndex < mAnimFlowClipInfoSequences.Length)
            {
                AnimFlowPlayClip(mAnimFlowClipInfoSequences[mCurrAnimFlowClipIndex], mEasingOnStart && mCurrAnimFlowClipIndex == 0, mEasingOnEnd && mCurrAnimFlowClipIndex == mAnimFlowClipInfoSequences.Length - 1);
            }
            else
            {
                Destroy(mFocusFollower);
                foreach (GameObject follower in mCameraFollowers)
                {
                    Destroy(follower);
                }
                if (mOnEndAction != null)
                    mOnEndAction();
            }
        }

        /// <summary>
        /// Sets the running flag before any coroutine starts, because the coroutines exit as soon
        /// as they see it false.
        /// </summary>
        private void AnimFlowPlayClip(TallenorSceneRoleAnimFlowClipInfo pClipInfo, bool pEasingOnStart, bool pEasingOnEnd)
        {
            mAnimFlowIsRunning = true;

            // --- create randomly selected animations ---
            TallenorSceneRoleAnimClipInfo[] roleAnimsSrc = pClipInfo.RoleAnimationInfos;
            // Each read of this property draws a fresh random count.
            int roleAnimCount = pClipInfo.RoleAnimationRandomPlayCount;
            Animation[] roleAnims = new Animation[mAnimFlowRoles.Length];
            TallenorSceneRoleAnimClipInfo[] roleAnimsDest = new TallenorSceneRoleAnimClipInfo[roleAnimCount];
            float clipLength = 0f;
            // Each pick is independent, so the same entry can be chosen more than once.
            for (int i = 0; i < roleAnimCount; ++i)
            {
                TallenorSceneRoleAnimClipInfo selectedAnimInfo = roleAnimsSrc[UnityEngine.Random.Range(0, roleAnimsSrc.Length)];
                string[] selectedAnims = selectedAnimInfo.Animations;
                // The entry's declared length acts as a lower bound and is raised to the longest
                // named role clip. Example: Length 2 with role clips of 1.5 and 3.2 seconds gives
                // 3.2.
                float animLength = selectedAnimInfo.Length;
                for (int j = 0; j < mAnimFlowRoles.Length; ++j)
                {
                    // Filled on every pass, so every role is present even when the entry names
                    // fewer animations than there are roles.
                    roleAnims[j] = mAnimFlowRoles[j].RoleAnimation;
                    if (j >= selectedAnims.Length)
                        continue;

                    string animName = selectedAnims[j];
                    if (string.IsNullOrEmpty(animName))
                        continue;

                    // The clip is looked up on that role's own Animation component, so the name
                    // has to belong to that role.
                    AnimationClip animClip = roleAnims[j].GetClip(animName);
                    if (animLength < animClip.length)
                        animLength = animClip.length;
                }

                // Builds a new entry with the computed length and leaves the shared source entry
                // unchanged.
                roleAnimsDest[i] = new TallenorSceneRoleAnimClipInfo(selectedAnims, selectedAnimInfo.FocusFollowInfo, animLength);
                // Summed so the camera rigs run for the whole sequence. Example: picked lengths of
                // 3.2 and 4 give a clip length of 7.2 seconds.
                clipLength += animLength;
            }

            StartCoroutine(AnimFlowPlayRoleAnimations(roleAnims, mFocusFollower, roleAnimsDest, pEasingOnStart, pEasingOnEnd)); // just start a coroutine, don't care about waiting for its completion here

            // --- deal with camera followers ---
            TallenorSceneRoleAnimFlowFollowInfoBase[] cameraFollowInfos = pClipInfo.CameraFollowInfos;
            // Rigs are reused between clips. The list grows with new objects or shrinks by
            // destroying the surplus, so rig i always pairs with follow info i.
            int followerCntNeeded = cameraFollowInfos.Length;
            if (followerCntNeeded > mCameraFollowers.Count)
            {
                for (int i = mCameraFollowers.Count; i < followerCntNeeded; ++i)
                {
                    mCameraFollowers.Add(new GameObject("anim_flow_camera_follower_" + i));
                }
            }
            else
            {
                for (int i = followerCntNeeded; i < mCameraFollowers.Count; ++i)
                {
                    Destroy(mCameraFollowers[i]);
                }
                mCameraFollowers.RemoveRange(followerCntNeeded, mCameraFollowers.Count - followerCntNeeded);
            }

            // Every rig looks at the focus object, so the camera keeps the moving focus point in
            // view.
            Transform lookTarget = mFocusFollower.transform;
            for (int i = 0; i < mCameraFollowers.Count; ++i)
            {
                AnimFlowLaunchFollower(mCameraFollowers[i], cameraFollowInfos[i], clipLength, lookTarget, null);
            }

            // --- switch to one of the camera followers ---
            mCurrVisibleCameraIndex = UnityEngine.Random.Range(0, mCameraFollowers.Count);
            // A random rig gets the camera at the start of every clip. Random.Range with int
            // bounds excludes the maximum, so the index runs from 0 to Count - 1. A clip without
            // rigs leaves the camera where it is.
            if (mCameraFollowers.Count > 0)
                AnimFlowAttachCameraToFollower(mCameraFollowers[mCurrVisibleCameraIndex]);

            // The flag tells listeners whether switching views can change anything during this
            // clip.
            if (mOnClipChangedAction != null)
                mOnClipChangedAction(mCameraFollowers.Count > 1);
        }

        /// <summary>
        /// While the flow runs, samples the average position of all role bones once per second,
        /// then logs the collected list as a warning once the flow stops.
        /// </summary>
        private IEnumerator PrintPosition()
        {
            string strPoses = string.Empty;
            while (mAnimFlowIsRunning)
            {
                yield return new WaitForSeconds(1f);
                Vector3 pos = Vector3.zero;
                foreach (TallenorAnimationFlowRole role in mAnimFlowRoles)
                {
                    pos += role.RoleBone.position;
                }
                pos /= mAnimFlowRoles.Length;
                strPoses += "(" + pos.x + ", " + pos.y + ", " + pos.z + ")\n";
            }

            Debug.LogWarning(strPoses);
        }

        /// <summary>
        /// Plays the picked entries one after another. For each entry it starts the named animation
        /// on each role, launches the focus object for the entry's length with the completion
        /// callback, waits that long in unpaused time, and then stops those animations.
        /// </summary>
        private IEnumerator AnimFlowPlayRoleAnimations(Animation[] pRoleAnims, GameObject pFocusFollower, TallenorSceneRoleAnimClipInfo[] pAnimInfos, bool pEasingOnStart, bool pEasingOnEnd)
        {
            int clipIndex = mCurrAnimFlowClipIndex;
            for (int i = 0; i < pAnimInfos.Length; ++i)
            {
                mCurrRoleAnimNames = pAnimInfos[i].Animations;
                float animLength = pAnimInfos[i].Length;
                for (int j = 0; j < pRoleAnims.Length; ++j)
                {
                    if (j < mCurrRoleAnimNames.Length && !string.IsNullOrEmpty(mCurrRoleAnimNames[j]))
                    {
                        // An inactive role object is switched on before its animation is played.
                        if (!pRoleAnims[j].gameObject.activeSelf)
                        {
                            pRoleAnims[j].gameObject.SetActive(true);
                        }

                        pRoleAnims[j].Play(mCurrRoleAnimNames[j]);
                    }
                }

                // Completion of the last entry's focus follow is what calls
                // OnAnimFlowFocusFollowCompleted, and so moves the flow on to the next clip.
                AnimFlowLaunchFollower(pFocusFollower, pAnimInfos[i].FocusFollowInfo, animLength, null, i == pAnimInfos.Length - 1 ? "OnAnimFlowFocusFollowCompleted" : null);

                float time = 0f;
                if (pEasingOnStart && i == 0)
                {
                    pEasingOnStart = false;
                }

                // Time counts only unpaused frames, so a pause lengthens the real wait by the
                // paused duration and keeps this wait in step with the paused tweens.
                while (time < animLength)
                {
                    yield return new WaitForEndOfFrame();
                    // Leaves the coroutine at once when the running flag is false or the next clip
                    // has started, which skips the stop step below.
                    if (!mAnimFlowIsRunning || clipIndex != mCurrAnimFlowClipIndex)
                        yield break;

                    if (!mAnimFlowIsPaused)
                    {
                        time += Time.deltaTime;

                        if (pEasingOnEnd && i == (pAnimInfos.Length - 1) && animLength - time <= 1f)
                        {
                            pEasingOnEnd = false;
                        }
                    }
                }

                // The completion handler clears the shared names field, hence the null check
                // before stopping.
                if (mCurrRoleAnimNames != null)
                {
                    for (int j = 0; j < pRoleAnims.Length; ++j)
                    {
                        if (j < mCurrRoleAnimNames.Length && !string.IsNullOrEmpty(mCurrRoleAnimNames[j]))
                        {
                            pRoleAnims[j].Stop(mCurrRoleAnimNames[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parents the camera to the rig and zeroes its local pose, so the camera takes the rig's
        /// exact position and rotation and moves with it.
        /// </summary>
        private void AnimFlowAttachCameraToFollower(GameObject pCameraFollower)
        {
            Transform camTrans = mCamera.transform;
            camTrans.parent = pCameraFollower.transform;
            camTrans.localPosition = Vector3.zero;
            camTrans.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Shared end-of-clip handler, reached through the focus follow's oncomplete or
        /// SendMessage, and also from AnimFlowStop. It stops the rig tweens, clears the run state
        /// and returns the camera to its saved parent before advancing. Rig coroutines that follow
        /// a role exit by themselves once they see the running flag false or the clip index moved
        /// on.
        /// </summary>
        private void OnAnimFlowFocusFollowCompleted()
        {
            foreach (GameObject follower in mCameraFollowers)
            {
                if (follower != null)
                    iTween.Stop(follower);
            }

            mAnimFlowIsRunning = false;
            if (mCamera != null)
                mCamera.transform.parent = mCameraOriginParent;
            mCurrVisibleCameraIndex = -1;
            mCurrRoleAnimNames = null;

            AnimFlowPlayNextClip();
        }

        /// <summary>
        /// Moves a follower for pFollowDuration seconds in one of two modes, chosen by the runtime
        /// type of pFollowInfo; other types do nothing. pLookTarget is null for the focus object
        /// and is the focus object for rigs. pOnEndCallback names a method of this component to
        /// call when the follow ends.
        /// </summary>
        private void AnimFlowLaunchFollower(GameObject pFollower, TallenorSceneRoleAnimFlowFollowInfoBase pFollowInfo, float pFollowDuration, Transform pLookTarget, string pOnEndCallback)
        {
            if (!pFollower.activeSelf)
            {
                pFollower.SetActive(true);
            }

            if (pFollowInfo is TallenorSceneRoleAnimFlowFollowInfoByPath)
            {
                TallenorSceneRoleAnimFlowFollowInfoByPath followInfo = (TallenorSceneRoleAnimFlowFollowInfoByPath)pFollowInfo;
                // The follower is placed on the first path point, and with movetopath false iTween
                // starts along the path from there instead of first tweening onto it.
                Vector3[] path = iTweenPath.GetPath(followInfo.FollowPath);
                pFollower.transform.position = path[0];
                Hashtable tweenData = iTween.Hash("path", path, "time", pFollowDuration, "easetype", followInfo.FollowEasyType, "movetopath", false);
                if (pLookTarget != null)
                {
                    pFollower.transform.LookAt(pLookTarget);
                    tweenData.Add("looktarget", pLookTarget);
                    // A look time of 0 turns the follower toward the target at once, without
                    // easing the rotation.
                    tweenData.Add("looktime", 0f);
                }
                if (!string.IsNullOrEmpty(pOnEndCallback))
                {
                    tweenData.Add("oncomplete", pOnEndCallback);
                    // iTween sends the completion message to this component's gameObject, not to
                    // the follower.
                    tweenData.Add("oncompletetarget", gameObject);
                }

                iTween.MoveTo(pFollower, tweenData);
            }
            else if (pFollowInfo is TallenorSceneRoleAnimFlowFollowInfoByRole)
            {
                TallenorSceneRoleAnimFlowFollowInfoByRole followInfo = (TallenorSceneRoleAnimFlowFollowInfoByRole)pFollowInfo;
                foreach (TallenorAnimationFlowRole role in mAnimFlowRoles)
                {
                    GameObject roleObj = role.RoleObject;
                    // Roles are matched by GameObject name, and the first match wins.
                    if (roleObj.name == followInfo.FollowRole)
                    {
                        // The named bone under the role, or its root bone when none has that name.
                        Transform followBone = Array.Find(roleObj.GetComponentsInChildren<Transform>(true), trans => trans.name == followInfo.FollowBone) ?? role.RoleBone;
                        pFollower.transform.position = followBone.position;
                        if (pLookTarget != null)
                        {
                            pFollower.transform.LookAt(pLookTarget);
                        }

                        StartCoroutine(AnimFlowLaunchRoleFollower(pFollower, followBone, followInfo.FollowOffset, followInfo.IsLocal, pFollowDuration, pLookTarget, pOnEndCallback));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Follows a role with a coroutine instead of a tween. In local mode the follower is
        /// parented to the bone and carries the offset in bone space. In world mode the offset is
        /// added in world space, and the position is copied again each unpaused frame. After the
        /// duration, pOnEndCallback is sent to this component.
        /// </summary>
        private IEnumerator AnimFlowLaunchRoleFollower(GameObject pFollower, Transform pRoleBone, Vector3 pOffset, bool pIsLocal, float pFollowDuration, Transform pLookTarget, string pOnEndCallback)
        {
            int clipIndex = mCurrAnimFlowClipIndex;
            Transform followerTrans = pFollower.transform;
            if (pIsLocal)
            {
                // The follower stays parented to the bone after the follow ends.
                followerTrans.parent = pRoleBone;
                followerTrans.localPosition = pOffset;
                followerTrans.localRotation = Quaternion.identity;
            }
            else
            {
                followerTrans.position = pRoleBone.position + pOffset;
                followerTrans.rotation = Quaternion.identity;
            }
            if (pLookTarget != null)
            {
                pFollower.transform.LookAt(pLookTarget);
            }

            float time = 0f;
            while (time < pFollowDuration)
            {
                yield return new WaitForEndOfFrame();
                if (!mAnimFlowIsRunning || clipIndex != mCurrAnimFlowClipIndex)
                    yield break;

                if (!mAnimFlowIsPaused)
                {
                    time += Time.deltaTime;

                    if (!pIsLocal)
                    {
                        followerTrans.position = pRoleBone.position + pOffset;
                    }

                    if (pLookTarget != null)
                    {
                        pFollower.transform.LookAt(pLookTarget);
                    }
                }
            }

            // SendMessage targets this component's gameObject, the same target the path follows
            // use for oncomplete.
            if (!string.IsNullOrEmpty(pOnEndCallback))
            {
                SendMessage(pOnEndCallback);
            }
        }
        #endregion
    }

    /// <summary>
    /// Wraps a character object together with its root bone and its Animation component.
    /// </summary>
    public class TallenorAnimationFlowRole
    {
        #region members...
        private GameObject mRoleObj = null;
        private Transform mRoleBone = null;
        private Animation mRoleAnim = null;
        #endregion

        #region constructors...
        /// <summary>
        /// Searches only the direct children of the object and takes the first name match; with no
        /// match, RoleBone stays null.
        /// </summary>
        public TallenorAnimationFlowRole(GameObject pRoleObj, string pRootBoneName)
        {
            mRoleObj = pRoleObj;
            mRoleBone = null;
            foreach (Transform trans in mRoleObj.transform)
            {
                if (trans.name == pRootBoneName)
                {
                    mRoleBone = trans;
                    break;
                }
            }

            mRoleAnim = mRoleObj.GetComponent<Animation>();
        }
        #endregion

        #region properties...
        public GameObject RoleObject { get { return mRoleObj; } }
        public Transform RoleBone { get { return mRoleBone; } }
        public Animation RoleAnimation { get { return mRoleAnim; } }
        #endregion
    }

    /// <summary>
    /// Bundles an animation name with its audio and extra content data; the setters are private, so
    /// the values are fixed at construction.
    /// </summary>
    public class TallenorRoleIdleAnimData
    {
        #region constructors...
        public TallenorRoleIdleAnimData(string pAnimName, TallenorRoleIdleAnimAudioData pAnimAudioData, List<TallenorRoleIdleAnimAppendContentData> pAppendContents)
        {
            AnimName = pAnimName;
            AnimAudioData = pAnimAudioData;
            AppendContents = pAppendContents;
        }
        #endregion

        #region properties...
        public string AnimName { get; private set; }
        public TallenorRoleIdleAnimAudioData AnimAudioData { get; private set; }
        public List<TallenorRoleIdleAnimAppendContentData> AppendContents { get; private set; }
        #endregion
    }

    public class TallenorRoleIdleAnimAudioData
    {
        #region constructors...
        public TallenorRoleIdleAnimAudioData(string pResName, bool pIsLoop)
        {
            AudioResourceName = pResName;
            AudioIsLoop = pIsLoop;
        }
        #endregion

        #region properties...
        public string AudioResourceName { get; private set; }
        public bool AudioIsLoop { get; private set; }
        #endregion
    }

    /// <summary>
    /// AppendTargets maps a string key to an array of strings, and the dictionary passed in is the
    /// one stored.
    /// </summary>
    public class TallenorRoleIdleAnimAppendContentData
    {
        #region constructors...
        public TallenorRoleIdleAnimAppendContentData(string pResName, Dictionary<string, string[]> pAppendTargets)
        {
            ResourceName = pResName;
            AppendTargets = pAppendTargets;
        }
        #endregion

        #region properties...
        public string ResourceName { get; private set; }
        public Dictionary<string, string[]> AppendTargets { get; private set; }
        #endregion
    }

    /// <summary>
    /// Describes one clip: the pool of animation entries to pick from, one follow info per camera
    /// rig, and the range for how many entries to pick.
    /// </summary>
    public class TallenorSceneRoleAnimFlowClipInfo
    {
        #region members...
        TallenorSceneRoleAnimClipInfo[] mRoleAnimInfos = null;
        TallenorSceneRoleAnimFlowFollowInfoBase[] mCameraFollowInfos = null;
        int mRoleAnimPlayCountMin = 0;
        int mRoleAnimPlayCountMax = 0;
        #endregion

        #region constructors...
        public TallenorSceneRoleAnimFlowClipInfo(TallenorSceneRoleAnimClipInfo[] pRoleAnimInfos, TallenorSceneRoleAnimFlowFollowInfoBase[] pCameraFollowInfos, int pAnimPlayCountMin = 1, int pAnimPlayCountMax = 1)
        {
            mRoleAnimInfos = pRoleAnimInfos;
            mCameraFollowInfos = pCameraFollowInfos;
            mRoleAnimPlayCountMin = pAnimPlayCountMin;
            mRoleAnimPlayCountMax = pAnimPlayCountMax;
        }
        #endregion

        #region properties...
        public TallenorSceneRoleAnimClipInfo[] RoleAnimationInfos { get { return mRoleAnimInfos; } }
        public int RoleAnimationRandomPlayCount
        {
            get
            {
                // Example: min 1 and max 3 give Random.Range(1, 4), which returns 1, 2 or 3, so
                // the max here is reachable.
                return UnityEngine.Random.Range(mRoleAnimPlayCountMin, mRoleAnimPlayCountMax + 1); // min included, max excluded
            }
        }
        public TallenorSceneRoleAnimFlowFollowInfoBase[] CameraFollowInfos { get { return mCameraFollowInfos; } }
        #endregion
    }

    /// <summary>
    /// One animation entry: an animation name per role in role order, where an empty name skips
    /// that role, plus the focus follow and a length that the controller treats as a minimum.
    /// </summary>
    public class TallenorSceneRoleAnimClipInfo
    {
        #region members...
        private string[] mRoleAnims = null;
        private float mAnimLength = 0f;
        private TallenorSceneRoleAnimFlowFollowInfoBase mFocusFollowInfo = null;
        #endregion

        #region constructors...
        public TallenorSceneRoleAnimClipInfo(string[] pRoleAnims, TallenorSceneRoleAnimFlowFollowInfoBase pFocusFollowInfo, float pAnimLength = 0f)
        {
            mRoleAnims = pRoleAnims;
            mFocusFollowInfo = pFocusFollowInfo;
            mAnimLength = pAnimLength;
        }
        #endregion

        #region properties...
        public string[] Animations { get { return mRoleAnims; } }
        public TallenorSceneRoleAnimFlowFollowInfoBase FocusFollowInfo { get { return mFocusFollowInfo; } }
        public float Length { get { return mAnimLength; } }
        #endregion
    }

    /// <summary>
    /// Base for the follow modes; the controller tells the path and role subclasses apart by their
    /// runtime type.
    /// </summary>
    public abstract class TallenorSceneRoleAnimFlowFollowInfoBase
    {
    }

    /// <summary>
    /// Follows a named iTween path; the name is resolved through iTweenPath.GetPath when the follow
    /// starts.
    /// </summary>
    public class TallenorSceneRoleAnimFlowFollowInfoByPath : TallenorSceneRoleAnimFlowFollowInfoBase
    {
        #region members...
        private string mFollowPath = null;
        private iTween.EaseType mEasyType = iTween.EaseType.linear;
        #endregion

        #region constructors...
        public TallenorSceneRoleAnimFlowFollowInfoByPath(string pFollowPath, iTween.EaseType pEaseType = iTween.EaseType.linear)
        {
            mFollowPath = pFollowPath;
            mEasyType = pEaseType;
        }
        #endregion

        #region properties...
        public string FollowPath { get { return mFollowPath; } }
        public iTween.EaseType FollowEasyType { get { return mEasyType; } }
        #endregion
    }

    public class TallenorSceneRoleAnimFlowFollowInfoByRole : TallenorSceneRoleAnimFlowFollowInfoBase
    {
        #region members...
        private string mFollowRole = null;
        private string mFollowBone = null;
        private Vector3 mFollowOffset = Vector3.zero;
        private bool mIsLocal = false;
        #endregion

        #region constructors...
        /// <summary>
        /// pIsLocal defaults to true, which parents the follower to the role bone for the whole
        /// follow.
        /// </summary>
        public TallenorSceneRoleAnimFlowFollowInfoByRole(string pFollowRole, string pFollowBone, Vector3 pFollowOffset, bool pIsLocal = true)
        {
            mFollowRole = pFollowRole;
            mFollowBone = pFollowBone;
            mFollowOffset = pFollowOffset;
            mIsLocal = pIsLocal;
        }
        #endregion

        #region properties...
        public string FollowRole { get { return mFollowRole; } }
        public string FollowBone { get { return mFollowBone; } }
        public Vector3 FollowOffset { get { return mFollowOffset; } }
        public bool IsLocal { get { return mIsLocal; } }
        #endregion
    }
}
