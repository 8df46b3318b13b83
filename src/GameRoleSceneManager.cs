/*
 * Runs the role scene, which shows a character at large scale over a background with sliders and
 * drag gestures. The MainController setter caches the character transforms that Init, InitContent,
 * the drag handling and the animation code all rely on. InitUI restores slider positions from
 * GameData, and PlayStart sets DressPlay, the only status that allows UI and scene touches.
 * Horizontal drags rotate the character, while vertical drags play a look-up or bow clip and its
 * reverse on release. Next goes to Spa, Reset randomizes the sliders and back goes to Map.
 * FocusSceneContent and FitToBackgroundEdges animate the content root and hold the background
 * edges at the screen heights recorded in InitBackground.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

public class GameRoleSceneManager : GameSceneManagerBase
{
    private enum PlayStatus
    {
        None,
        DressPlay,
    }

    private PlayStatus mPlayStatus = PlayStatus.None;

    /// <summary>
    /// Resource name handed to GenerateBackgroundUiTexture in InitBackground.
    /// </summary>
    public string backgroundResourceName = "princess_role_background";
    private GameData mData;
    private TallenorDressController mDressController;
    private Transform mCharacterRootTrans;
    private Transform mCharacterTrans;
    private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
    private UITexture mBackground;
    private Transform mBackgroundTrans;
    /// <summary>
    /// Fraction of the background height treated as its edges, plus the screen y of those edges,
    /// recorded once in InitBackground; FitToBackgroundEdges compares against these.
    /// </summary>
    private float mBackgroundEdgeRatio;
    private float mBackgroundUpperEdgeScreenPosY;
    private float mBackgroundLowerEdgeScreenPosY;
    /// <summary>
    /// Set while FocusSceneContent runs. The force-stop flag asks the running focus to end on its
    /// next frame.
    /// </summary>
    private bool mContentIsFocusing = false;
    private bool mContentFocusForceStop = false;

    /// <summary>
    /// Found under the object tagged UIPanel_Slider; each slider's drag knob sits at the same index
    /// in mSliderDrags.
    /// </summary>
    private UISlider[] mUiSliders;
    private GameSliderDrag[] mSliderDrags;
    #region 触摸范围的控制
    /// <summary>
    /// Right-hand strip of the screen whose width is 376 scaled by screen height over 768, so a
    /// 1536-pixel-tall screen gives a 752-pixel strip. It is computed when the field is
    /// initialized, and drag events positioned inside it are not handled as scene drags.
    /// </summary>
    private Rect uiRect = new Rect(Screen.width - 376 * (Screen.height / 768.0f), 0, 376 * (Screen.height / 768.0f), Screen.height);
    /// <summary>
    /// Vertical delta of the first drag event; its sign chooses look-up or bow for the whole drag.
    /// </summary>
    private float mDelataMoveY;
    /// <summary>
    /// Makes the vertical pose clip start only once per drag.
    /// </summary>
    private bool mAniPlayed;
    /// <summary>
    /// Fixed when the drag starts: true when the first move was more horizontal than vertical.
    /// </summary>
    private bool mIsDragRotating;
    private Vector3 mHitPointPos;
    private Vector3 mHitPointOffset;
    #endregion

    /// <summary>
    /// Caches the character root, the character and its idle animation player from the controller.
    /// Init activates these objects, so the controller must be assigned before Init runs.
    /// </summary>
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
            if (mGameMainController != null)
            {
                mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                mCharacterTrans = mGameMainController.SceneCharacterTrans;
                mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    protected override void Init()
    {
        base.Init();
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
    }

    protected override void InitBackgroundDistance()
    {
        base.InitBackgroundDistance();
        // Shrinks the base distance by a factor of 1.5, so a base value of 3 becomes 2.
        mBackgroundDistance /= 1.5f;
    }

    protected override void InitBackground()
    {
        base.InitBackground();
        mBackground = GenerateBackgroundUiTexture(new Vector3(1.2f, 1, 1), 0, null, backgroundResourceName);
        mBackground.transform.localScale = new Vector3(1.2f, 1, 1);
        TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);
        mBackgroundTrans = mBackground.transform;
        mBackgroundTrans.localPosition = new Vector3(0.1f, 0, 0);
        // Edges are taken at 90% of the scaled height. With scale y 1 and a height of 768, the
        // half-height is 345.6 units above and below the background's local position.
        mBackgroundEdgeRatio = 0.9f;
        float tHalfHeight = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;
        Vector3 tPos = mBackgroundTrans.localPosition;
        tPos.y += tHalfHeight;
        // Each edge point is taken into world space through the background root and projected by
        // the main camera, and only its screen y is kept.
        tPos = mBackgroundRootTrans.TransformPoint(tPos);
        mBackgroundUpperEdgeScreenPosY = mMainCamera.WorldToScreenPoint(tPos).y;
        tPos = mBackgroundTrans.localPosition;
        tPos.y -= tHalfHeight;
        tPos = mBackgroundRootTrans.TransformPoint(tPos);
        mBackgroundLowerEdgeScreenPosY = mMainCamera.WorldToScreenPoint(tPos).y;
    }

    protected override void CleanBackground()
    {
        if (mBackground != null)
        {
            Destroy(mBackground.gameObject);
            mBackground = null;
        }
        base.CleanBackground();
    }

    protected override void InitContent()
    {
        base.InitContent();

        // Refreshes the character's style items and loads the makeup pose data into the idle
        // animation player before the character is placed.
        mDressController.UpdateStyleItems(true, true, true);
        mDressController.StopCharacterIdleAnimation(false);
        mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterMakeupPoseAnimPlayerData, true, true);

        // Places the character at a fixed world position at six times normal scale with its
        // rotation reset; CleanContent undoes the position and scale.
        mCharacterRootTrans.transform.position = new Vector3(0.2f, -3.2f, 0f);
        mCharacterRootTrans.transform.localScale = new Vector3(6f, 6f, 6f);
        mCharacterTrans.transform.localEulerAngles = Vector3.zero;
    }

    protected override void CleanContent()
    {
        // Hides the character and returns its root to the origin at unit scale, undoing
        // InitContent, before the base cleanup.
        if (mDressController != null)
        {
            mDressController.StopCharacterIdleAnimation(true);
        }
        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
        }
        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.transform.position = Vector3.zero;
            mCharacterRootTrans.transform.localScale = new Vector3(1f, 1f, 1f);
            mCharacterRootTrans.gameObject.SetActive(false);
        }
        base.CleanContent();
    }

    protected override void InitUI()
    {
        base.InitUI();
        mUiRootTrans.gameObject.name = "UI Root (2D) - Role";
        // UIPlaySound components on the buttons are enabled only when music is on.
        bool tMusicIsOn = mMainController.MusicIsOn;
        GameObject tSliderObj = GameObject.FindWithTag("UIPanel_Slider");
        mUiSliders = tSliderObj.GetComponentsInChildren<UISlider>();
        mSliderDrags = new GameSliderDrag[mUiSliders.Length];
        foreach (GameUISpriteIDButton tWidget in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            tWidget.onWidgetClicked += OnSpriteButtonClicked;
            tWidget.onWidgetPressed += OnSpriteButtonPressed;
            UIPlaySound tSound = tWidget.GetComponent<UIPlaySound>();
            if (tSound != null)
            {
                tSound.enabled = tMusicIsOn;
            }
        }

        // Saved values are stored in a different order from the sliders: value i goes to slider
        // i+2, and the last two saved values go to sliders 0 and 1. With 5 sliders, values 0 to 2
        // fill sliders 2 to 4, value 3 fills slider 0 and value 4 fills slider 1.
        for(int i=0;i<mUiSliders.Length-2;i++)
        {
            Debug.LogWarning("mData.mUisliderValue [i] is:" + mData.mUisliderValue[i]);
            mUiSliders[i + 2].value = mData.mUisliderValue[i];
        }
        mUiSliders[0].value = mData.mUisliderValue[mUiSliders.Length-2];
        mUiSliders[1].value = mData.mUisliderValue[mUiSliders.Length - 1];
        // Places each knob from its slider's value with x = 280 * value + 12, so 0 gives 12, 0.5
        // gives 152 and 1 gives 292. The knob keeps its current y, and mDragDisValue gets the same
        // x.
        for (int i = 0; i < mUiSliders.Length; i++)
        {
            mSliderDrags[i] = mUiSliders[i].GetComponentInChildren<GameSliderDrag>();
            float tX = 280 * mUiSliders[i].value + 12;
            float tY = mSliderDrags[i].transform.localPosition.y;
            mSliderDrags[i].mDragDisValue = tX;
            mSliderDrags[i].transform.localPosition = new Vector3(tX, tY, 0);
        }

    }

    protected override void CleanUI()
    {
        base.CleanUI();
    }

    protected override void PlayStart()
    {
        base.PlayStart();
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Spa), true);
        // Switching to DressPlay after the base start is what enables scene and UI touches.
        mPlayStatus = PlayStatus.DressPlay;
    }

    protected override void PlayUpdate()
    {
    }

    protected override void PlayEnd()
    {
        // Resetting to None first blocks touches while the base ends the scene.
        mPlayStatus = PlayStatus.None;
        base.PlayEnd();
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        // Adds tap, drag and pinch to the gestures the base already accepts.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
    }

    protected override bool AllowSceneTouch
    {
        get
        {
            Debug.Log("mPlayStatus is:" + mPlayStatus);
            // Scene gestures are blocked outside DressPlay and while a store product request is
            // being processed.
            if (mPlayStatus != PlayStatus.DressPlay || mStoreProductInfoIsProcessing)
            {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    protected override bool AllowUITouch
    {
        get
        {
            if (mPlayStatus != PlayStatus.DressPlay)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }

    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        // Every tap is reported as handled, whatever the base returns.
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }
        return true;
    }

    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }
        // Drags over the UI strip are left unhandled so the sliders and buttons can take them.
        if (uiRect.Contains(pDragGesture.Position))
        {
            return false;
        }
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // A new drag asks any running FocusSceneContent to stop on its next frame.
                if (mContentIsFocusing)
                {
                    mContentFocusForceStop = true;
                }
                // The first delta decides the mode for the whole drag: a move of (5, 2) rotates
                // the character, while (2, 5) plays a pose clip.
                mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
                mDelataMoveY = pDragGesture.DeltaMove.y;
                mAniPlayed = false;
                break;
            case ContinuousGesturePhase.Updated:

                if (mIsDragRotating)
                {
                    // Turns the character about y by half the horizontal delta with the sign
                    // reversed, so dx = 10 rotates it by -5 degrees.
                    mCharacterTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2, 0f);
                }
                else if (!mAniPlayed)
                {
                    // An upward or zero first delta plays the look-up clip and a downward one
                    // plays the bow clip; StopAniPlayOperationAni halts the idle player first.
                    if (mDelataMoveY >= 0)
                    {
                        StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
                    }
                    else
                    {
                        StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
                    }
                    mAniPlayed = true;
                }

                break;
            case ContinuousGesturePhase.Ended:
                // Tells the controller that a drag gesture has been used in this scene.
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
                // Only a vertical drag that played a pose clip plays the matching reverse clip,
                // which then hands control back to the idle player.
                if (!mIsDragRotating && mAniPlayed)
                {
                    if(mDelataMoveY>=0)
                    {
                        StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
                    }
                    else
                    {
                        StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
                    }

                }

                break;
        }

        // Every drag outside the UI strip is consumed.
        return true;
    }

    /// <summary>
    /// Plays the clip and waits for its length. It then re-enables the idle animation player and
    /// has it switch back to its own animation.
    /// </summary>
    IEnumerator PalyOperationAnimation(string pAnimationName)
    {
        mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
        AnimationClip tAnimationClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimationName);
        yield return new WaitForSeconds(tAnimationClip.length);
        mCharacterAnimationPlayer.enabled = true;
        mCharacterAnimationPlayer.SwitchAnimation(true);
    }

    /// <summary>
    /// Stops and disables the idle player so it cannot override the pose clip played directly on
    /// the Animation component; PalyOperationAnimation re-enables it.
    /// </summary>
    void StopAniPlayOperationAni(string pAnimationName)
    {
        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
    }

    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
        {
            return true;
        }
        mGameMainController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool tIsClick = true;

        // Next moves on to the Spa scene and Role_Reset randomizes the sliders; any other button
        // falls through to the base class.
        switch(pButton.ButtonId)
        {
            case GameButtonId.Common_Next:
                GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Spa);
                PlayEnd();
                break;
            case GameButtonId.Role_Reset:
                RandRoleStatus();
                break;
            default:
                tIsClick = false;
                break;
        }
        if (!tIsClick)
        {
            tIsClick = base.ProcessButtonClick(pButton);
        }

        return tIsClick;
    }

    /// <summary>
    /// Gives every slider a random value in [0, 1] and places its knob with the same 280 * value +
    /// 12 rule that InitUI uses. The saved values in mData are not written here.
    /// </summary>
    void RandRoleStatus()
    {
        for (int i=0;i<mUiSliders.Length;i++)
        {
            mUiSliders[i].value = UnityEngine.Random.Range(0f, 1f );
            float tX = 280 * mUiSliders[i].value + 12;
            float tY = mSliderDrags[i].transform.localPosition.y;
            mSliderDrags[i].mDragDisValue = tX;
            mSliderDrags[i].transform.localPosition = new Vector3(tX, tY, 0);
        }
    }
    /// <summary>
    /// Coroutine that moves the content root toward a target position and scale and turns the
    /// character toward a target y angle. A running focus is first asked to stop and is waited on,
    /// so only one focus runs at a time. The target x is replaced with the current x every time, so
    /// only y and z of the position move.
    /// </summary>
    private IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
    {
        if (mContentIsFocusing)
        {
            mContentFocusForceStop = true;
        }
        while (mContentIsFocusing)
        {
            yield return new WaitForEndOfFrame();
        }
        mContentIsFocusing = true;

        pPosition.x = mContentRootTrans.localPosition.x;
        Vector3 tContentTrans = mCharacterTrans.localEulerAngles;
        tContentTrans.y = TallenorGlobalDefs.WrapAngle(tContentTrans.y);
        pCharacterAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle);
        float tAngleDelta = TallenorGlobalDefs.WrapAngle(pCharacterAngle - tContentTrans.y);
        // A negative duration is derived from the size of the change. A position distance of 2, a
        // scale distance of 0.5 and a 45-degree turn give 0.5 + 0.5 + 0.5 = 1.5 seconds, and
        // results are clamped to between 1 and 2 seconds.
        if (pDuration < 0)
        {
            float tDis = Vector3.Distance(pPosition, mContentRootTrans.localPosition) / 4;
            tDis += Vector3.Distance(pScale, mContentRootTrans.localScale);
            tDis += Mathf.Abs(tAngleDelta) / 90;
            pDuration = Mathf.Clamp(tDis, 1, 2);
        }
        float tTime = 0;
        while (tTime < pDuration)
        {
            yield return new WaitForEndOfFrame();
            tTime += Time.deltaTime;
            pPosition.x = mContentRootTrans.localPosition.x;
            // Each frame lerps from the current value by a growing fraction, so the motion slows
            // as it nears the target. The character's x and z angles are copied from its current
            // rotation, so only y turns.
            mContentRootTrans.localPosition = Vector3.Lerp(mContentRootTrans.localPosition, pPosition, tTime / pDuration);
            mContentRootTrans.localScale = Vector3.Lerp(mContentRootTrans.localScale, pScale, tTime / pDuration);
            tContentTrans.y = Mathf.Lerp(tContentTrans.y, pCharacterAngle, tTime / pDuration);
            tContentTrans.x = mCharacterTrans.localEulerAngles.x;
            tContentTrans.z = mCharacterTrans.localEulerAngles.z;
            mCharacterTrans.localEulerAngles = tContentTrans;
            FitToBackgroundEdges();
            // A force-stop ends the coroutine at once, leaving the content where it is and
            // clearing both flags.
            if (mContentFocusForceStop)
            {
                mContentFocusForceStop = false;
                mContentIsFocusing = false;
                yield break;
            }
        }

        // Snaps to the exact target after the loop, so the last frame cannot leave it short.
        pPosition.x = mContentRootTrans.localPosition.x;
        mContentRootTrans.localPosition = pPosition;
        mContentRootTrans.localScale = pScale;
        tContentTrans.y = pCharacterAngle;
        tContentTrans.x = mCharacterTrans.localEulerAngles.x;
        tContentTrans.z = mCharacterTrans.localEulerAngles.z;
        mCharacterTrans.localEulerAngles = tContentTrans;
        FitToBackgroundEdges();
        mContentIsFocusing = false;
    }

    /// <summary>
    /// Compares the background's upper edge on screen with the height recorded in InitBackground.
    /// If the edge is now lower, the content root moves by the world-space y gap between that edge
    /// and the recorded height, and the method returns. Otherwise the lower edge is checked the
    /// same way and corrected if it is higher. Only y changes, and at most one edge is corrected
    /// per call.
    /// </summary>
    private void FitToBackgroundEdges()
    {
        if (mBackgroundTrans == null || mContentRootTrans == null)
        {
            return;
        }
        float tHalfHeight = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;
        Vector3 tPos = mBackgroundTrans.localPosition;
        tPos.y += tHalfHeight;
        tPos = mBackgroundRootTrans.TransformPoint(tPos);
        Vector3 tScreenPos = mMainCamera.WorldToScreenPoint(tPos);
        if (tScreenPos.y < mBackgroundUpperEdgeScreenPosY)
        {
            Vector3 tPosOffset = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundUpperEdgeScreenPosY), tPos.z) - tPos;
            tPosOffset.x = 0;
            tPosOffset.z = 0;
            mContentRootTrans.position += tPosOffset;
            return;
        }
        tPos = mBackgroundTrans.localPosition;
        tPos.y -= tHalfHeight;
        tPos = mBackgroundRootTrans.TransformPoint(tPos);
        tScreenPos = mMainCamera.WorldToScreenPoint(tPos);
        if (tScreenPos.y > mBackgroundLowerEdgeScreenPosY)
        {
            Vector3 tPosOffset = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundLowerEdgeScreenPosY), tPos.z) - tPos;
            tPosOffset.x = 0;
            tPosOffset.z = 0;
            mContentRootTrans.position += tPosOffset;
        }
    }

    private void ResumeDressPlayStatus()
    {
        // Restores DressPlay, which re-enables scene and UI touches.
        mPlayStatus = PlayStatus.DressPlay;
    }
}
