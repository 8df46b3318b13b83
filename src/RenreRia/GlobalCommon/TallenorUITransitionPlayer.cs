/*
 * Drives a UI panel through a four-state cycle (hidden, appearing, shown, disappearing) using
 * either a named legacy Animation clip or a supplied coroutine, and the clip takes precedence.
 * Appear and Disappear look at the current state: a request that reverses a transition in progress
 * starts the opposite transition at the mirrored point, while a request that matches a settled
 * state just fires the completion callback again. With neither a clip nor a coroutine, the change
 * completes at once. Coroutines receive the start point and the completion method, which sets the
 * final state and invokes onUIAppeared or onUIDisappeared.
 */
using UnityEngine;
using System;
using System.Collections;

namespace RenreRia.GlobalCommon
{
	[ExecuteInEditMode]
	[AddComponentMenu("RenreRia/Global Common/UI/Transition Player")]
	public class TallenorUITransitionPlayer : MonoBehaviour
	{
		public enum GameUIPanelStatus
		{
			Hide,
			Appear,
			Show,
			Disappear,
		}

		public System.Action<TallenorUITransitionPlayer> onUIAppeared;
		public System.Action<TallenorUITransitionPlayer> onUIDisappeared;

		public string appearAnimationClip;
		/// <summary>
		/// pNormalizedTime is where to start on a 0 to 1 scale, and pEndAction must be invoked when
		/// the coroutine finishes so the state reaches Show or Hide.
		/// </summary>
		public delegate IEnumerator TransitionCoroutneFunc(float pNormalizedTime, Action pEndAction);
		public TransitionCoroutneFunc appearCoroutneFunc;
		public string disappearAnimationClip;
		public TransitionCoroutneFunc disappearCoroutneFunc;

		/// <summary>
		/// Defaults to Hide, the first enum member, so a fresh panel counts as hidden.
		/// </summary>
		private GameUIPanelStatus mPanelStatus;

		private void OnAppeared()
		{
			this.mPanelStatus = GameUIPanelStatus.Show;

			if(onUIAppeared != null) {
				onUIAppeared(this);
			}
		}

		private void OnDisappeared()
		{
			this.mPanelStatus = GameUIPanelStatus.Hide;

			if(onUIDisappeared != null) {
				onUIDisappeared(this);
			}
		}

		public bool IsHided
		{
			get {
				return (this.mPanelStatus == GameUIPanelStatus.Hide);
			}
		}

		public bool IsShowed
		{
			get {
				return (this.mPanelStatus == GameUIPanelStatus.Show);
			}
		}

		public void Appear()
		{
			// This is null when there is no Animation component or the component has no clip by
			// that name, which sends the call to the coroutine branch or the instant branch.
			AnimationState localAppearAnimState = (this.GetComponent<Animation>() != null) ? this.GetComponent<Animation>()[this.appearAnimationClip] : null;

			// There is no case for Appear, so a repeated call while the panel is appearing is
			// ignored.
			switch(this.mPanelStatus) {
				case GameUIPanelStatus.Hide: {
						if(localAppearAnimState != null) {
							// Rewinding means a clip left at its end by an earlier run plays from
							// the start.
							localAppearAnimState.normalizedTime = 0f;
							this.mPanelStatus = GameUIPanelStatus.Appear;
							this.GetComponent<Animation>().Play(localAppearAnimState.name);
						} else if(this.appearCoroutneFunc != null) {
							this.mPanelStatus = GameUIPanelStatus.Appear;
							this.StartCoroutine(this.appearCoroutneFunc(0f, this.OnAppeared));
						} else {
							this.OnAppeared();
						}
					}
					break;

				case GameUIPanelStatus.Show: {
						this.OnAppeared();
					}
					break;

				case GameUIPanelStatus.Disappear: {
						AnimationState localDisappearAnimState = (this.GetComponent<Animation>() != null) ? this.GetComponent<Animation>()[this.disappearAnimationClip] : null;
						// Progress is mirrored: if the disappear clip is at 0.3, the appear starts
						// at 0.7. Without a disappear clip, it starts from 0.
						float localRestNormalizedTime = (localDisappearAnimState != null) ? (1f - localDisappearAnimState.normalizedTime) : 0f;

						if(localAppearAnimState != null) {
							localAppearAnimState.normalizedTime = localRestNormalizedTime;
							this.mPanelStatus = GameUIPanelStatus.Appear;
							this.GetComponent<Animation>().Play(localAppearAnimState.name);
						} else if(this.appearCoroutneFunc != null) {
							this.mPanelStatus = GameUIPanelStatus.Appear;
							this.StartCoroutine(this.appearCoroutneFunc(localRestNormalizedTime, this.OnAppeared));
						} else {
							this.OnAppeared();
						}
					}
					break;
			}
		}

		public void Disappear()
		{
			AnimationState localDisappearAnimState = (this.GetComponent<Animation>() != null) ? this.GetComponent<Animation>()[this.disappearAnimationClip] : null;

			// There is no case for Disappear, so a repeated call while the panel is disappearing
			// does nothing.
			switch(this.mPanelStatus) {
				case GameUIPanelStatus.Hide: {
						this.OnDisappeared();
					}
					break;

				case GameUIPanelStatus.Appear: {
						AnimationState localAppearAnimState = (this.GetComponent<Animation>() != null) ? this.GetComponent<Animation>()[this.appearAnimationClip] : null;
						// This uses the same mirroring as Appear: an appear clip at 0.8 starts the
						// disappear at 0.2.
						float localRestNormalizedTime = (localAppearAnimState != null) ? (1f - localAppearAnimState.normalizedTime) : 0f;

						if(localDisappearAnimState != null) {
							localDisappearAnimState.normalizedTime = localRestNormalizedTime;
							this.mPanelStatus = GameUIPanelStatus.Disappear;
							this.GetComponent<Animation>().Play(localDisappearAnimState.name);
						} else if(this.disappearCoroutneFunc != null) {
							this.mPanelStatus = GameUIPanelStatus.Disappear;
							this.StartCoroutine(this.disappearCoroutneFunc(localRestNormalizedTime, this.OnDisappeared));
						} else {
							this.OnDisappeared();
						}
					}
					break;

				case GameUIPanelStatus.Show: {
						if(localDisappearAnimState != null) {
							localDisappearAnimState.normalizedTime = 0f;
							this.mPanelStatus = GameUIPanelStatus.Disappear;
							this.GetComponent<Animation>().Play(localDisappearAnimState.name);
						} else if(this.disappearCoroutneFunc != null) {
							this.mPanelStatus = GameUIPanelStatus.Disappear;
							this.StartCoroutine(this.disappearCoroutneFunc(0f, this.OnDisappeared));
						} else {
							this.OnDisappeared();
						}
					}
					break;
			}
		}
	}
}
