/*
 * Decides whether to show an invitation card, a countdown to local midnight, or a free daily
 * invitation, inside a parent object set from outside. ShowInvitationCardOrRemainTime must run
 * first: it finds the card anchor and sets mNeedShowDailyPresent, and
 * CheckDailyPresentAndSwitchToPlayStatus acts only after that. When a gift is due, a
 * GameInvitationPresent instance runs the popup as a coroutine and reports back through
 * OnPresentPopupClosed. That callback saves the date, then either rebuilds the display or raises
 * onInvitationFinished. The countdown coroutine re-enters the daily check when midnight passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;


public class GameInvitationController : MonoBehaviour
{
#region 常量
#endregion
	
#region 委托
	/// <summary>
	/// 邀请卡、邀请礼物处理结束或者跳转至剧情或者跳转至Scene
	/// </summary>
	public delegate void OnInvitationFinished();
#endregion
	
#region 字段
	public GameObject cardPrefab;
	public GameObject remainTimePrefab;
	public GameObject dailyPresentObjectPrefab;
	/// <summary>
	/// Invoked only when the gift popup ends with FinishedState.EnterScene.
	/// </summary>
	public OnInvitationFinished onInvitationFinished;
#endregion
	
#region 属性
	/// <summary>
	/// 是否正在处理邀请卡Daily奖励
	/// </summary>
	public bool DailyPresentIsProcessing
	{
		get {return mDailyPresentIsShowing;}
	}
	/// <summary>
	/// Set while a gift popup runs so ProcessBackEvent can forward the back key to it; cleared in
	/// OnPresentPopupClosed.
	/// </summary>
	GameInvitationPresent mInvitationPresent;
	GameData mData;
	
	/// <summary>
	/// Anchor found by name under InvitationParentObject; its local position places the card and
	/// sets where the gift popup closes towards.
	/// </summary>
	Transform mCardPositionTrans = null;
	
	/// <summary>
	/// True from gift creation until OnPresentPopupClosed, so a second gift cannot start meanwhile.
	/// </summary>
	bool mDailyPresentIsShowing = false;
	/// <summary>
	/// Set when no cards remain and the interval is nonzero, or by the countdown at midnight; the
	/// daily check returns early unless it is true.
	/// </summary>
	bool mNeedShowDailyPresent = false;
	
	/// <summary>
	/// Readable only inside this class; it must be set before ShowInvitationCardOrRemainTime, which
	/// searches it for the anchor.
	/// </summary>
	public GameObject InvitationParentObject{private get;set;}
#endregion
	
#region 方法
	/// <summary>
	/// Uses this for initialization
	/// </summary>
	void Start()
	{
		mData = GameData.SharedData;
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Lets callers load the shared data before Start has run.
	/// </summary>
	public void Init()
	{
		mData = GameData.SharedData;
	}
	
	/// <summary>
	/// 检测Daily奖励
	/// </summary>
	/// 1.只有ShouldCheckDailyPresent为真时才会进行判定。并且判定后会将ShouldCheckDailyPresent设为假。
	/// 
	/// 2.当玩家进入One后，这个值被设为真，从而执行判断。
	/// 
	/// 3.在play界面退出back的时候，这个值被设为真，从而能在进入6*的时候执行判断。
	/// 
	/// 4.在charactershare或者lovestory界面退出back的时候，不设为真，则不会再执行判断。
	public void CheckDailyPresentAndSwitchToPlayStatus()
	{
		if (mDailyPresentIsShowing)
		{
			return;
		}
		if (!mNeedShowDailyPresent)
		{
			return;
		}
		if (mData.InvitationTimesLimitationIsReleased)
		{
			/// 邀请卡限制已被解除
			return;
		}
		if (mData.InvitationHasRemainingTimes)
		{
			/// 玩家还有剩余的邀请卡次数
			return;
		}
		/// ShouldCheckDailyPresent：是否需要检测每日奖励。进入Scene、缩小Scene后显示邀请卡按钮，该值为真。
		if (!GameMainController.SharedController.ShouldCheckDailyPresent)
		{
			return;
		}
		// Cleared before the outcome is known, so each raised flag gives at most one attempt, even
		// when the interval is 0 or the gift cannot be created.
		GameMainController.SharedController.ShouldCheckDailyPresent = false;
		int lPresentTimes = mData.DailyPresentIntervalDays;
		// An interval of 0 only records today's date and saves, giving no card.
		if (lPresentTimes == 0)
		{
			/// Daily奖励周期为0，则不会赠送邀请卡
			mData.DailyPresentSaveDate();
			mData.SaveRecord();
			return;
		}
		if (dailyPresentObjectPrefab == null)
		{
			Debug.LogError("DailyPresentInvitationObjectPrefab is null.");
			return;
		}
		GameObject lPresentObj = Instantiate(dailyPresentObjectPrefab);
		// Needs the anchor found by ShowInvitationCardOrRemainTime; without it no gift is shown
		// and mDailyPresentIsShowing stays false.
		if (lPresentObj != null && mCardPositionTrans != null)
		{
			mInvitationPresent = lPresentObj.GetComponent<GameInvitationPresent>();
			mDailyPresentIsShowing = true;
			Vector3 lPositon = mCardPositionTrans.localPosition;
			// The anchor's local position is taken into world space through the parent, then the
			// anchor's root position is subtracted; PresentInvitation adds the screen root's root
			// position back before converting to local space.
			lPositon = InvitationParentObject.transform.TransformPoint(lPositon) - mCardPositionTrans.transform.root.position;
			// A positive interval is capped to 1; a negative one passes through unchanged, and
			// PresentInvitation then skips the popup but still hands it to
			// InvitationAddRemainingTimes.
			StartCoroutine(mInvitationPresent.PresentInvitation(
				/// 只発一枚邀请卡
				lPresentTimes > 0 ? 1 : lPresentTimes,
				lPositon, new System.Action<GameInvitationPresent.FinishedState>(OnPresentPopupClosed)));
		}
		else
		{
			Debug.LogError("CheckDailyPresentAndPlay: invitation present failed.");
		}
	}
	
	/// <summary>
	/// 屏幕回退事件处理
	/// Scene界面返回的事件，主要是为了处理Daily奖励Objec里无法响应回退键的问题及BackEvent无法被转发的问题
	/// </summary>
	public void ProcessBackEvent()
	{
		if (mInvitationPresent != null)
		{
			mInvitationPresent.ProcessBackEvent();
		}
	}
	
	/// <summary>
	/// Shows邀请卡 or remaining time.
	/// </summary>
	public void ShowInvitationCardOrRemainTime()
	{
		if (mData.InvitationTimesLimitationIsReleased)
		{
			/// 邀请卡限制已被解除
			return;
		}
		if (InvitationParentObject == null)
		{
			Debug.LogError("InvitationCardObjectPrefab is null.");
			return;
		}
		Transform[] lTransforms = InvitationParentObject.GetComponentsInChildren<Transform>();
		// Takes the first transform, the parent included, whose lower-cased name contains
		// cardposition; the field is not reset first, so a match from an earlier call stays when
		// none is found.
		foreach (Transform lTran in lTransforms)
		{
			string lName = lTran.name.ToLower();
			if (lName.Contains("cardposition"))
			{
				mCardPositionTrans = lTran;
				break;
			}
		}
		if (mCardPositionTrans == null)
		{
			Debug.LogError("CardPosition Object is null.");
			return;
		}
		if (mData.InvitationHasRemainingTimes)
		{
			// Cards remain, so the daily check is switched off and a card is placed at the anchor.
			mNeedShowDailyPresent = false;
			/// 玩家还有剩余的Daily邀请卡，则显示邀请卡，否则显示剩余时间等待下一部邀请卡
			GameObject lCardButton = TallenorGlobalDefs.AddChild(InvitationParentObject, cardPrefab);
			if (lCardButton != null)
			{
				lCardButton.transform.localPosition = mCardPositionTrans.localPosition;
			}
		}
		else
		{
			/// 显示Daily邀请卡
			int lPresentTimes = mData.DailyPresentIntervalDays;
			if (lPresentTimes == 0)
			{
				/// Daily奖励周期为0，则不会赠送邀请卡,显示剩余时间
				mData.DailyPresentSaveDate();
				mData.SaveRecord();
				mNeedShowDailyPresent = false;
				GameObject lRemainTimeButton = TallenorGlobalDefs.AddChild(InvitationParentObject, remainTimePrefab);
				if (lRemainTimeButton != null)
				{
					// Moves the countdown 310 units down from the position it had when added.
					lRemainTimeButton.transform.localPosition = lRemainTimeButton.transform.localPosition + new Vector3(0.0f, -310.0f, 0.0f);
					StartCoroutine(UpdateRemainingTimeLabel(lRemainTimeButton));
				}
			}
			else
			{
				// The gift itself is left to CheckDailyPresentAndSwitchToPlayStatus.
				mNeedShowDailyPresent = true;
			}
		}
	}
	
	/// <summary>
	/// Updates the remaining time label.
	/// </summary>
	/// <returns>The remaining time label.</returns>
	IEnumerator UpdateRemainingTimeLabel(GameObject pRemainTimeObject)
	{
		yield return new WaitForEndOfFrame();//让LabelTime先初始化完成
		if (pRemainTimeObject == null)
		{
			yield break;
		}
		UILabel remainingTimeLabel = pRemainTimeObject.GetComponentInChildren<UILabel>();
		if (remainingTimeLabel == null)
		{
			yield break;
		}
		// Counts down to the next local midnight: at 22:30:15 the label reads 01:29:45 and is
		// refreshed each second.
		DateTime tomorrowZeroTime = DateTime.Today.AddDays(1);
		TimeSpan remainingTime = tomorrowZeroTime - DateTime.Now;
		while (remainingTime.TotalSeconds > 0)
		{
			string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
			remainingTimeLabel.text = timeText;
			yield return new WaitForSeconds(1.0f);
			remainingTime = tomorrowZeroTime - DateTime.Now;
		}
		
		// At midnight the countdown hides and the daily check is retried; it still needs
		// ShouldCheckDailyPresent true and no remaining cards.
		pRemainTimeObject.SetActive(false);
		mNeedShowDailyPresent = true;
		CheckDailyPresentAndSwitchToPlayStatus();
	}
	/// <summary>
	/// Raises the present popup closed event.
	/// </summary>
	/// <param name="pState">P state.</param>
	void OnPresentPopupClosed(GameInvitationPresent.FinishedState pState)
	{
		// Date and record are saved before branching, whatever the result.
		mData.DailyPresentSaveDate();
		mData.SaveRecord();
		switch (pState)
		{
		// None comes from closing by back key or outside tap, and is handled the same as Later.
		case GameInvitationPresent.FinishedState.None:
		case GameInvitationPresent.FinishedState.Closed:
			ShowInvitationCardOrRemainTime();
			break;
		case GameInvitationPresent.FinishedState.EnterScene:
			if (onInvitationFinished != null)
			{
				onInvitationFinished();
			}
			break;
		}
		// Cleared after the handlers so a new gift can start on the next check.
		mInvitationPresent = null;
		mDailyPresentIsShowing = false;
	}
#endregion
}
