/*
 * Runs one invitation gift popup as a coroutine started by the caller, then adds the granted count
 * to GameData and reports how the popup ended. It waits for
 * GameMainController.ScreenPopupIsShowing to clear and holds it while shown, so two popups using
 * that flag never overlap. The Go and Later buttons, a tap on the screen mask and the back key all
 * lead to OnPopupOutsideClicked, which starts a shrink-and-slide close. PresentInvitation sees the
 * panel hidden, tears everything down and destroys its own object.
 */
using System;
using System.Collections;
using UnityEngine;
using RenreRia.GlobalCommon;

/// <summary>
/// Game invitation present.
/// </summary>
[AddComponentMenu("Game/Common/Invitation Present")]
[RequireComponent(typeof(AudioSource))]
public class GameInvitationPresent : MonoBehaviour
{
#region 常数
#endregion
	
#region 设计师参数
	/// <summary>
	/// 邀请卡Popup预制
	/// </summary>
	public GameObject popupObjectPrefab;
	/// <summary>
	/// Popup音效
	/// </summary>
	public AudioClip popupSound;
	
	/// <summary>
	/// Tips预制
	/// </summary>
	public GameObject tipObjectPrefab;
	/// <summary>
	/// Tips音效
	/// </summary>
	public AudioClip tipSound;
#endregion
	
#region 公共枚举
	public enum FinishedState
	{
		None,
		Closed,
		EnterScene,
	}
#endregion
	
#region 私有字段
	/// <summary>
	/// Non-null only while the popup exists; the close handlers check it.
	/// </summary>
	TallenorUITransitionPlayer mPopupPanel = null;
	bool mPopupIsShowing = false;
	
	/// <summary>
	/// Close target in ScreenRootTrans local space; the panel slides towards it while shrinking.
	/// </summary>
	Vector3 mTipPos;
	
	/// <summary>
	/// Reset to None on each run; only the Go and Later buttons change it.
	/// </summary>
	FinishedState mFinishedState = FinishedState.None;
	
	GameMainController mMainController = null;
	GameData mData = null;
#endregion
	
#region 公共方法
	/// <summary>
	/// Presents the invitation.
	/// </summary>
	/// <returns>The present.</returns>
	/// <param name="pPresentTimes">P present times.</param>
	/// <param name="pTipPos">P tip position.</param>
	/// <param name="pOnPresentPopupClosed">P on present popup closed.</param>
	public IEnumerator PresentInvitation(int pPresentTimes, Vector3 pTipPos, Action<FinishedState> pOnPresentPopupClosed)
	{
		/// 1. Init parameters
		mMainController = GameMainController.SharedController;
		mData = GameData.SharedData;
		Transform lScreenRootTrans = mMainController.ScreenRootTrans;
		// Adds back the root offset the controller subtracted, then maps the point into
		// screen-root local space.
		mTipPos = lScreenRootTrans.InverseTransformPoint(pTipPos + lScreenRootTrans.root.position);
		mPopupPanel = null;
		mFinishedState = FinishedState.None;
		yield return new WaitForEndOfFrame();
		/// 2. Show popup
		if (pPresentTimes > 0)
		{
			/// 发一封邀请卡
			while (mMainController.ScreenPopupIsShowing)
			{
				yield return new WaitForEndOfFrame();
			}
			mMainController.ScreenPopupIsShowing = true;
			GameObject lPopupObj = TallenorGlobalDefs.AddChild(lScreenRootTrans.gameObject, popupObjectPrefab);
			mPopupPanel = lPopupObj.GetComponent<TallenorUITransitionPlayer>();
			// Keeps the close slide at the panel's own depth.
			mTipPos.z = mPopupPanel.transform.localPosition.z;
			
			GameUISpriteIDButton[] lSpriteBtns = mPopupPanel.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach(GameUISpriteIDButton btn in lSpriteBtns)
			{
				btn.onWidgetClicked += OnSpriteButtonClicked;
				btn.onWidgetPressed += OnSpriteButtonPressed;
			}
			// The mask is made clickable so taps outside the popup close it, and fades to
			// half-transparent black over 0.3 seconds.
			mMainController.MainScreenMask.ColliderEnabled = true;
			mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;
			mMainController.ScreenFadeMask(new Color(0.0f, 0.0f, 0.0f, 0.5f), 0.3f);
			mPopupPanel.Appear();
			if (mMainController.MusicIsOn)
			{
				GetComponent<AudioSource>().PlayOneShot(popupSound);
			}
			// Waits until either close path has finished hiding the panel.
			while (!mPopupPanel.IsHided)
			{
				yield return new WaitForEndOfFrame();
			}
			mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;
			mPopupPanel = null;
			Destroy(lPopupObj);
			mMainController.ScreenPopupIsShowing = false;
		}
		/// 3. Invitation Present
		mData.InvitationAddRemainingTimes(pPresentTimes);
		if (pOnPresentPopupClosed != null)
		{
			// The callback runs before this object is destroyed.
			pOnPresentPopupClosed(mFinishedState);
		}
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 弹出窗口外响应事件
	/// </summary>
	void OnPopupOutsideClicked()
	{
		if (mPopupPanel == null)
		{
			return;
		}
		// Ignores input while the panel is still appearing or already closing, so only one close
		// runs.
		if (!mPopupPanel.IsShowed)
		{
			return;
		}
		StartCoroutine(ClosePopupByTipPosion());
	}
	
	void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		GameUISpriteIDButton lBtn = pButton as GameUISpriteIDButton;
		// Other button ids do nothing.
		switch (lBtn.buttonId)
		{
		case GameButtonId.Invitation_Go:
			mFinishedState = FinishedState.EnterScene;
			OnPopupOutsideClicked();
			break;
		case GameButtonId.Invitation_Later:
			mFinishedState = FinishedState.Closed;
			OnPopupOutsideClicked();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Raises the sprite button pressed event.
	/// </summary>
	/// <param name="pButton">P button.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		pButton.Pressed = pIsDown;
	}
	
	/// <summary>
	/// 界面后退事件处理
	/// </summary>
	public void ProcessBackEvent()
	{
		OnPopupOutsideClicked();
	}
	
	/// <summary>
	/// 点击窗口外部区域或者后退事件使Popup按照Tips的位置往回移动，移动完了销毁Popup
	/// </summary>
	/// <returns>The popup by tip posion.</returns>
	IEnumerator ClosePopupByTipPosion()
	{
		if (mPopupPanel == null)
		{
			yield break;
		}
		mMainController.MainScreenMask.ColliderEnabled = false;
		mMainController.ScreenFadeMask(Color.clear, 0.3f);
		mPopupPanel.Disappear();
		// Without the disappear clip the slide is skipped and Disappear plays alone.
		AnimationClip lClip = mPopupPanel.GetComponent<Animation>().GetClip(mPopupPanel.disappearAnimationClip);
		if (lClip == null)
		{
			yield break;
		}
		Transform lPanelTrans = mPopupPanel.transform;
		Vector3 lStartPos = lPanelTrans.localPosition;
		while (!mPopupPanel.IsHided)
		{
			yield return new WaitForEndOfFrame();
			if (mPopupPanel == null)
			{
				yield break;
			}
			// Position follows scale: at scale 1 the panel is at its start, at 0.5 halfway, at 0
			// on the tip position.
			lPanelTrans.localPosition = Vector3.Lerp(mTipPos, lStartPos, lPanelTrans.localScale.x);
		}
		yield return null;
	}
#endregion
}
