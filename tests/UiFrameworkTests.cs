/*
 * Exercises the scene framework's widgets by driving a simulated engine and asserting on the
 * results. Each test builds its objects, either by booting the main level or by creating them
 * directly, then advances time with Player.RunFrame, RunFrames or RunSeconds. After that it checks
 * visible state, and most tests end by requiring that no logged line begins with "Exception:".
 * Boot registers the main levels, optionally patches the title's UI root prefab and re-registers
 * it, then loads level 1. Flow tests build roles, named iTween paths and a camera, and start the
 * flow from inside an Update through FrameCall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Prime31;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene framework's widgets as the program joins them: buttons pressed through UICamera, the
/// gesture hint panel and the screen mask driven through GameMainController, the idle animation player
/// on a character and the role animation flow.
/// </summary>
public class UiFrameworkTests : WorldTest
{
	/// <summary>Starts on the main level and runs until the title plays; pTitle may add to the title prefab first.</summary>
	static void Boot(Action<GameObject> pTitle = null)
	{
		MainLevels.Register();
		if (pTitle != null)
		{
			// pTitle gets the UI root prefab held by the title's GameMainSceneManager rather than
			// the title object, so anything it adds is part of that UI prefab; the patched title
			// is registered after MainLevels.Register and before the level loads.
			GameObject tTitle = MainLevels.BuildTitlePrefab();
			pTitle(tTitle.GetComponent<GameMainSceneManager>().uiRootObjectPrefab);
			Resources.Register("scene_manager_main", tTitle);
		}
		Application.LoadLevel(1);
		// Sixty frames is the whole budget for the title to come up; the scene id check fails the
		// test at once if it did not.
		Player.RunFrames(60);
		Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurSceneId);
	}

	static Vector2 ScreenPosOf(GameObject pObject)
	{
		// The camera is looked up by the name "UI Camera"; the depth from WorldToScreenPoint is
		// dropped because UICamera.Click and Press take pixel coordinates only.
		Camera tCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
		Vector3 tPos = tCamera.WorldToScreenPoint(pObject.transform.position);
		return new Vector2(tPos.x, tPos.y);
	}

	static void AssertNoException()
	{
		// Any exception that was logged fails the test, even one that was caught and written to
		// the log instead of thrown.
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void ATouchThroughUICameraPressesATitleButtonAndItsClickReachesTheSceneWithTheButtonsId()
	{
		Boot(pUi => {
			GameObject tContest = MainLevels.Button(pUi, "Contest", new Vector3(0.6f, -0.6f, 0f));
			// The id is how the test finds this button again among all GameUISpriteIDButton
			// objects, and the sprite data gives distinct normal and pressed names so the press
			// state can be read from the sprite.
			GameUISpriteIDButton tButton = tContest.AddComponent<GameUISpriteIDButton>();
			tButton.buttonId = GameButtonId.Main_Contest;
			tButton.contentData = new TallenorUISpriteButtonData("contest", "contest_pressed");
		});
		GameUISpriteIDButton tContestButton = Array.Find(UnityEngine.Object.FindObjectsOfType<GameUISpriteIDButton>(), pButton => pButton.buttonId == GameButtonId.Main_Contest);
		UISprite tSprite = tContestButton.GetComponent<UISprite>();
		Vector2 tPos = ScreenPosOf(tContestButton.gameObject);

		// A touch beside the button reaches nothing.
		UICamera.Click(tPos + new Vector2(0f, 150f));
		// A point 150 pixels above the button's centre hits nothing, so no web view opens.
		Assert.Empty(EtceteraAndroid.WebViews);

		// Press(true) returns the object it hit and shows the pressed sprite while held; release
		// restores the normal sprite and performs the click, which opens exactly one web view with
		// the scene's address for the contest button.
		Assert.Same(tContestButton.gameObject, UICamera.Press(tPos, true));
		Assert.Equal("contest_pressed", tSprite.spriteName);
		UICamera.Press(tPos, false);
		Assert.Equal("contest", tSprite.spriteName);
		Assert.Equal(new[] { "http://studio.example/fashionkids/Wedding/Featured.html" }, EtceteraAndroid.WebViews.ToArray());
		AssertNoException();
	}

	[Fact]
	public void ForParentsPassesTheDisabledParentalGateAndShowsThePrivacyPolicy()
	{
		Boot(pUi => {
			GameUISpriteIDButton tButton = MainLevels.Button(pUi, "ForParents", new Vector3(0.6f, -0.6f, 0f)).AddComponent<GameUISpriteIDButton>();
			tButton.buttonId = GameButtonId.Main_ForParents;
			tButton.contentData = new TallenorUISpriteButtonData("parents", "parents");
		});
		UICamera.Click(GameObject.Find("ForParents"));
		// Three frames give the click time to pass the parental gate before the web view list is
		// read.
		Player.RunFrames(3);
		Assert.Equal(new[] { "http://studio.example/PrivacyPolicy.html" }, EtceteraAndroid.WebViews.ToArray());
		AssertNoException();
	}

	[Fact]
	public void TheGesturePanelPacksTheShownIconsFromTheLeftAndAUsedGestureStaysHidden()
	{
		Boot();
		GameMainController tController = GameMainController.SharedController;
		GameGesturePanel tPanel = UnityEngine.Object.FindObjectOfType<GameGesturePanel>();
		Transform tTap = tPanel.transform.Find("Tap");
		Transform tDrag = tPanel.transform.Find("Drag");
		Transform tPinch = tPanel.transform.Find("Pinch");
		// Every icon is pushed to x = 500 first, so any position asserted afterwards can only come
		// from the panel's own layout.
		tTap.localPosition = new Vector3(500f, 0f, 0f);
		tDrag.localPosition = new Vector3(500f, 0f, 0f);
		tPinch.localPosition = new Vector3(500f, 0f, 0f);

		// Asking for Drag and Pinch hides Tap and packs the shown icons from the left: Drag lands
		// in the first slot at x = 0 and Pinch in the next at x = 110, which is one slot width.
		// The 1.2 seconds let any slide finish.
		tController.GesturePromptResetIcons(GameSceneId.Photo, TallenorGestureType.Drag, TallenorGestureType.Pinch);
		Player.RunSeconds(1.2f);
		Assert.False(tTap.gameObject.activeSelf);
		Assert.True(tDrag.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, tDrag.localPosition);
		Assert.Equal(new Vector3(110f, 0f, 0f), tPinch.localPosition);

		// Half-way through the slide the icon is between its old and its new slot.
		tController.GesturePromptGestureUsed(GameSceneId.Photo, TallenorGestureType.Drag);
		// After Drag is used it hides and Pinch slides from x = 110 towards 0; 0.3 seconds in, it
		// is strictly between the two slots, and 1.2 seconds after the call it sits at 0.
		Player.RunSeconds(0.3f);
		Assert.False(tDrag.gameObject.activeSelf);
		Assert.InRange(tPinch.localPosition.x, 1f, 109f);
		Player.RunSeconds(0.9f);
		Assert.Equal(Vector3.zero, tPinch.localPosition);

		// The used gesture is left out the next time the scene asks for its icons.
		tController.GesturePromptResetIcons(GameSceneId.Photo, TallenorGestureType.Drag, TallenorGestureType.Pinch);
		Player.RunSeconds(1.2f);
		Assert.False(tDrag.gameObject.activeSelf);
		Assert.True(tPinch.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, tPinch.localPosition);
		AssertNoException();
	}

	[Fact]
	public void TheScreenMaskFadesItsAlphaAlongTheCurveToTheGivenColour()
	{
		Boot();
		TallenorUIScreenMask tMask = UnityEngine.Object.FindObjectOfType<TallenorUIScreenMask>();
		// Starting from a clear mask makes the start alpha 0, so the halfway alpha has a known
		// expected value.
		tMask.MaskColor = Color.clear;
		Color tTarget = new Color(1f, 1f, 1f, 0.5f);

		GameMainController.SharedController.ScreenFadeMask(tTarget, 1f);
		Player.RunSeconds(0.5f);
		// The example's curve is linear: half the time, half the alpha; the colour itself is the target's at once.
		Assert.InRange(tMask.MaskColor.a, 0.2f, 0.3f);
		Assert.Equal(1f, tMask.MaskColor.r);
		// At 1.1 seconds the fade is past its end, so the whole colour equals the target exactly.
		Player.RunSeconds(0.6f);
		Assert.Equal(tTarget, tMask.MaskColor);
		AssertNoException();
	}

	[Fact]
	public void AnAutoEvadeMovesTheRootSetInItsInspectorByItsViewportOffset()
	{
		Boot();
		GameObject tRoot = new GameObject("content");
		// z = 5 places the root in front of the camera, so its viewport projection is meaningful.
		tRoot.transform.position = new Vector3(0f, 0f, 5f);
		GameSceneContentAutoEvade tEvade = new GameObject("panel").AddComponent<GameSceneContentAutoEvade>();
		tEvade.evadedRootTrans = tRoot.transform;
		tEvade.evadedHorizontally = true;
		// One frame lets the new component run before the starting viewport x is measured.
		Player.RunFrame();
		Camera tCamera = NGUITools.FindCameraForLayer(tRoot.layer);
		float tOriginX = tCamera.WorldToViewportPoint(tRoot.transform.position).x;

		tEvade.evadedOffset = new Vector2(0.25f, 0f);
		Player.RunFrame();
		// An offset of 0.25 in viewport units moves the root's viewport x by 0.25 after one frame,
		// compared to three decimal places.
		Assert.Equal(tOriginX + 0.25f, tCamera.WorldToViewportPoint(tRoot.transform.position).x, 3);
		AssertNoException();
	}

	/// <summary>A character as the main level has it: an Animation with named clips and the idle player.</summary>
	static TallenorRoleIdleAnimationPlayer NewCharacter(params string[] pClips)
	{
		GameObject tCharacter = new GameObject("character");
		Animation tAnimation = tCharacter.AddComponent<Animation>();
		foreach (string tClip in pClips)
		{
			// Each clip is one second long and is registered under its own name, which is the name
			// the idle player and PlayedClips look up.
			tAnimation.AddClip(new AnimationClip(tClip, 1f), tClip);
		}
		return tCharacter.AddComponent<TallenorRoleIdleAnimationPlayer>();
	}

	/// <summary>The clips played, one entry each time a clip starts, over pSeconds.</summary>
	static List<string> PlayedClips(Animation pAnimation, string[] pClips, float pSeconds)
	{
		List<string> tPlayed = new List<string>();
		// tLast and tLastStart hold the last recorded clip and the game time it started, which is
		// how a restart of the same clip is told apart from a clip still running.
		string tLast = null;
		float tLastStart = -1f;
		// The loop steps by Time.deltaTime and runs one frame per step, so pSeconds is measured in
		// simulated time.
		for (float t = 0f; t < pSeconds; t += Time.deltaTime)
		{
			foreach (string tClip in pClips)
			{
				// A playing clip counts as a new start if it differs from the last recorded one,
				// or if its play time is shorter than the time since the recorded start, less 0.01
				// seconds of slack. For example, with Standby recorded as starting at 2.0 and the
				// clock at 3.05, a play time of 0.05 is below 1.04, so a second Standby is
				// recorded. Clips playing in the same frame are recorded in pClips order.
				if (pAnimation.IsPlaying(tClip) && (tClip != tLast || pAnimation[tClip].time < Time.time - tLastStart - 0.01f))
				{
					tPlayed.Add(tClip);
					tLast = tClip;
					// The start time is worked back from the clip's own play time, so a start that
					// fell between frames is still placed correctly.
					tLastStart = Time.time - pAnimation[tClip].time;
				}
			}
			Player.RunFrame();
		}
		return tPlayed;
	}

	[Fact]
	public void TheIdlePlayerGoesFromItsBasicClipThroughTheTransitionsToSpecialClipsAndBack()
	{
		string[] tClips = { "Standby", "close_eyes", "faceblink01", "faceblink02", "open_eyes" };
		TallenorRoleIdleAnimationPlayer tPlayer = NewCharacter(tClips);
		Player.RunFrame();
		// A fixed seed makes the idle player's random choices the same in every run.
		UnityEngine.Random.seed = 7;
		tPlayer.UpdateAnimationDatas(new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne, 0.5f,
			new TallenorRoleIdleAnimData("Standby", null, null),
			new List<TallenorRoleIdleAnimData> { new TallenorRoleIdleAnimData("faceblink01", null, null), new TallenorRoleIdleAnimData("faceblink02", null, null) },
			new TallenorRoleIdleAnimData("close_eyes", null, null), new TallenorRoleIdleAnimData("open_eyes", null, null)), true, true);

		List<string> tPlayed = PlayedClips(tPlayer.GetComponent<Animation>(), tClips, 40f);

		string tSequence = string.Join(" ", tPlayed);
		// Forty seconds of one-second clips should give at least thirty starts; the joined
		// sequence is the failure message so a bad run can be read.
		Assert.True(tPlayed.Count >= 30, tSequence);
		// Asked for a special at once: the first special of the list, without the transition.
		Assert.Equal("faceblink01", tPlayed[0]);
		int tSpecials = 0;
		// Each neighbouring pair is checked against the cycle: Standby goes to Standby or
		// close_eyes, close_eyes goes to a special, a special goes to open_eyes, and open_eyes
		// goes back to Standby.
		for (int i = 0; i < tPlayed.Count; i++)
		{
			if (tPlayed[i].StartsWith("faceblink"))
			{
				// The specials come in list order, round and round.
				Assert.Equal(tSpecials % 2 == 0 ? "faceblink01" : "faceblink02", tPlayed[i]);
				tSpecials++;
			}
			if (i == 0)
			{
				continue;
			}
			string tFrom = tPlayed[i - 1], tTo = tPlayed[i];
			switch (tFrom)
			{
			case "Standby":
				Assert.Contains(tTo, new[] { "Standby", "close_eyes" });
				break;
			case "close_eyes":
				Assert.StartsWith("faceblink", tTo);
				break;
			case "open_eyes":
				Assert.Equal("Standby", tTo);
				break;
			default:
				Assert.Equal("open_eyes", tTo);
				break;
			}
		}
		Assert.True(tSpecials >= 3, tSequence);
		// A repeated Standby shows that the basic clip can loop between specials.
		Assert.Contains("Standby Standby", tSequence);
		AssertNoException();
	}

	/// <summary>A role of the flow: an object with a root bone child and an Animation with the clips (name, length).</summary>
	static TallenorAnimationFlowRole NewRole(string pName, params object[] pClips)
	{
		GameObject tRole = new GameObject(pName);
		// The role is given its root bone as a child named Bip01, the same name passed to
		// TallenorAnimationFlowRole and used by role-following rigs.
		MainLevels.Child(tRole, "Bip01");
		Animation tAnimation = tRole.AddComponent<Animation>();
		// pClips alternates clip name and length in seconds, so it must hold whole pairs; each
		// name is also the clip's key in the Animation.
		for (int i = 0; i < pClips.Length; i += 2)
		{
			tAnimation.AddClip(new AnimationClip((string)pClips[i], (float)pClips[i + 1]), (string)pClips[i]);
		}
		return new TallenorAnimationFlowRole(tRole, "Bip01");
	}

	static void NewPath(string pName, params Vector3[] pNodes)
	{
		// Built inactive and then switched on, as a scene object whose fields are set before its OnEnable.
		GameObject tObject = new GameObject(pName);
		tObject.SetActive(false);
		iTweenPath tPath = tObject.AddComponent<iTweenPath>();
		tPath.nodes = new List<Vector3>(pNodes);
		tPath.pathName = pName;
		tObject.SetActive(true);
	}

	/// <summary>Runs the call inside the next frame's Update, where a scene manager starts a flow.</summary>
	static void InFrame(Action pCall)
	{
		// FrameCall clears its call before running it, so the single RunFrame makes the call
		// exactly once; the caller object stays in the scene afterwards.
		new GameObject("caller").AddComponent<FrameCall>().call = pCall;
		Player.RunFrame();
	}

	static TallenorSceneRoleAnimFlowClipInfo Clip(string pFirstRoleAnim, string pSecondRoleAnim, TallenorSceneRoleAnimFlowFollowInfoBase pRig)
	{
		// Each clip has a single entry naming one animation per role in role order, with the focus
		// on the path named "focus", and one camera rig.
		return new TallenorSceneRoleAnimFlowClipInfo(
			new[] { new TallenorSceneRoleAnimClipInfo(new[] { pFirstRoleAnim, pSecondRoleAnim }, new TallenorSceneRoleAnimFlowFollowInfoByPath("focus"), 0.5f) },
			new[] { pRig });
	}

	[Fact]
	public void TheAnimationFlowPlaysItsClipsInOrderWithTheCameraOnARigAndThenRunsTheEndAction()
	{
		// The girl's clips last 1.5 and 1 seconds and the car's lasts 2, so the first clip runs
		// for 1.5 seconds and the second for 2.
		TallenorAnimationFlowRole tGirl = NewRole("girl", "carpetShow_001", 1.5f, "carpetPOSS_006", 1f);
		TallenorAnimationFlowRole tCar = NewRole("car", "map_Limo_CloseDoor", 2f);
		NewPath("focus", new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 5f));
		NewPath("rig", new Vector3(0f, 2f, -5f), new Vector3(5f, 2f, -5f));
		GameObject tCameraParent = new GameObject("camera parent");
		GameObject tCameraObject = MainLevels.Child(tCameraParent, "Main Camera");
		Camera tCamera = tCameraObject.AddComponent<Camera>();
		TallenorSceneRoleAnimationFlowController tFlow = new GameObject("scene").AddComponent<TallenorSceneRoleAnimationFlowController>();
		int tEnds = 0;
		List<bool> tClipChanges = new List<bool>();

		InFrame(() => tFlow.AnimFlowPlay(new[] { tGirl, tCar }, tCamera, new[] {
			Clip("carpetShow_001", string.Empty, new TallenorSceneRoleAnimFlowFollowInfoByPath("rig")),
			Clip("carpetPOSS_006", "map_Limo_CloseDoor", new TallenorSceneRoleAnimFlowFollowInfoByRole("car", "Bip01", new Vector3(0f, 1f, -3f), false)),
		}, false, false, () => tEnds++, tClipChanges.Add));

		// The first clip: the girl's animation, the camera on the path rig, which is on its way.
		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetShow_001"));
		// An empty animation name leaves the second role idle during that clip.
		Assert.False(tCar.RoleAnimation.isPlaying);
		// The camera is reparented under a follower object whose name ends in the rig's index, 0
		// for the first rig.
		Assert.Equal("anim_flow_camera_follower_0", tCamera.transform.parent.name);
		Player.RunSeconds(0.75f);
		// Halfway through the 1.5 second clip, the camera is between the ends of the rig path,
		// which runs from x = 0 to x = 5.
		Assert.InRange(tCamera.transform.position.x, 1f, 4f);
		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetShow_001"));
		Assert.Equal(0, tEnds);

		// The clip lasts as long as its longest animation; then both roles play the second clip's animations.
		Player.RunSeconds(1f);
		// At 1.75 seconds the first clip is over and the second clip's animations have started on
		// both roles.
		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetPOSS_006"));
		Assert.True(tCar.RoleAnimation.IsPlaying("map_Limo_CloseDoor"));
		// The car's Bip01 sits at the origin, so the role rig puts the camera exactly at the
		// offset (0, 1, -3).
		Assert.Equal(new Vector3(0f, 1f, -3f), tCamera.transform.position);
		Assert.Equal(0, tEnds);

		Player.RunSeconds(2f);
		// At 3.75 seconds both clips (1.5 + 2 seconds) are done, so the end action has run once
		// and the clip-change callback has received false once per clip.
		Assert.Equal(1, tEnds);
		Assert.Equal(new[] { false, false }, tClipChanges.ToArray());
		// At the end the camera is back under its own parent, and the focus and camera follower
		// objects are gone.
		Assert.Same(tCameraParent.transform, tCamera.transform.parent);
		Assert.Null(GameObject.Find("anim_flow_focus_follower"));
		Assert.Null(GameObject.Find("anim_flow_camera_follower_0"));
		AssertNoException();
	}

	[Fact]
	public void StoppingTheFlowStopsTheRolesRestoresTheCameraAndRunsTheEndActionOnce()
	{
		TallenorAnimationFlowRole tGirl = NewRole("girl", "carpetShow_001", 3f);
		NewPath("focus", new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 5f));
		NewPath("rig", new Vector3(0f, 2f, -5f), new Vector3(5f, 2f, -5f));
		GameObject tCameraParent = new GameObject("camera parent");
		Camera tCamera = MainLevels.Child(tCameraParent, "Main Camera").AddComponent<Camera>();
		TallenorSceneRoleAnimationFlowController tFlow = new GameObject("scene").AddComponent<TallenorSceneRoleAnimationFlowController>();
		int tEnds = 0;
		InFrame(() => tFlow.AnimFlowPlay(new[] { tGirl }, tCamera, new[] {
			Clip("carpetShow_001", null, new TallenorSceneRoleAnimFlowFollowInfoByPath("rig")),
			Clip("carpetShow_001", null, new TallenorSceneRoleAnimFlowFollowInfoByPath("rig")),
		}, false, false, () => tEnds++, null));
		// Each clip lasts 3 seconds, so the flow is still in its first clip when it is stopped.
		Player.RunSeconds(1f);

		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetShow_001"));

		// AnimFlowStop does its work at once: the end action has run, the role has stopped and the
		// camera has its old parent before any further frame runs.
		tFlow.AnimFlowStop();
		Assert.Equal(1, tEnds);
		Assert.False(tGirl.RoleAnimation.isPlaying);
		Assert.Same(tCameraParent.transform, tCamera.transform.parent);

		// The rest of the flow does not go on: no second clip, no second end.
		Player.RunSeconds(4f);
		Assert.Equal(1, tEnds);
		Assert.False(tGirl.RoleAnimation.isPlaying);
		Assert.Null(GameObject.Find("anim_flow_camera_follower_0"));
		AssertNoException();
	}

	[Fact]
	public void AClipPlaysEveryEntryItPicksAndTheNextClipKeepsItsAnimation()
	{
		TallenorAnimationFlowRole tGirl = NewRole("girl", "carpetShow_001", 1f, "carpetPOSS_006", 1f, "carpetWave", 1f);
		NewPath("focus", new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 5f));
		NewPath("rig", new Vector3(0f, 2f, -5f), new Vector3(5f, 2f, -5f));
		Camera tCamera = MainLevels.Child(new GameObject("camera parent"), "Main Camera").AddComponent<Camera>();
		TallenorSceneRoleAnimationFlowController tFlow = new GameObject("scene").AddComponent<TallenorSceneRoleAnimationFlowController>();
		int tEnds = 0;
		List<bool> tClipChanges = new List<bool>();
		TallenorSceneRoleAnimFlowFollowInfoBase[] tRig = { new TallenorSceneRoleAnimFlowFollowInfoByPath("rig") };

		// The first two clips pick their one entry twice: one focus follows the girl, the other a path.
		InFrame(() => tFlow.AnimFlowPlay(new[] { tGirl }, tCamera, new[] {
			new TallenorSceneRoleAnimFlowClipInfo(new[] { new TallenorSceneRoleAnimClipInfo(new[] { "carpetShow_001" }, new TallenorSceneRoleAnimFlowFollowInfoByRole("girl", "Bip01", Vector3.zero), 1f) }, tRig, 2, 2),
			new TallenorSceneRoleAnimFlowClipInfo(new[] { new TallenorSceneRoleAnimClipInfo(new[] { "carpetPOSS_006" }, new TallenorSceneRoleAnimFlowFollowInfoByPath("focus"), 1f) }, tRig, 2, 2),
			Clip("carpetWave", null, tRig[0]),
		}, false, false, () => tEnds++, tClipChanges.Add));

		Player.RunSeconds(1.5f);
		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetShow_001"));
		Assert.Single(tClipChanges);
		Player.RunSeconds(2f);
		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetPOSS_006"));
		Assert.Equal(2, tClipChanges.Count);

		// The second clip's coroutine ends with its clip and leaves the third clip's animation playing.
		Player.RunSeconds(1f);
		Assert.True(tGirl.RoleAnimation.IsPlaying("carpetWave"));
		Assert.Equal(3, tClipChanges.Count);
		Player.RunSeconds(1f);
		Assert.Equal(1, tEnds);
		AssertNoException();
	}

	[Fact]
	public void ARigFollowsTheBoneItNamesAndACameraWithoutParentOutlastsTheFlow()
	{
		TallenorAnimationFlowRole tGirl = NewRole("girl", "carpetShow_001", 1f);
		Transform tHand = MainLevels.Child(tGirl.RoleBone.gameObject, "Bip01 R Hand").transform;
		// The hand bone sits under Bip01 at a local offset, so matching its world position shows
		// the rig follows the named bone and not the root.
		tHand.localPosition = new Vector3(0.5f, 1.2f, 0f);
		NewPath("focus", new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 5f));
		Camera tCamera = new GameObject("Main Camera").AddComponent<Camera>();
		TallenorSceneRoleAnimationFlowController tFlow = new GameObject("scene").AddComponent<TallenorSceneRoleAnimationFlowController>();
		int tEnds = 0;
		InFrame(() => tFlow.AnimFlowPlay(new[] { tGirl }, tCamera, new[] {
			Clip("carpetShow_001", null, new TallenorSceneRoleAnimFlowFollowInfoByRole("girl", "Bip01 R Hand", new Vector3(0f, 0f, -2f), false)),
		}, false, false, () => tEnds++, null));

		Player.RunSeconds(0.5f);
		// Halfway through the one-second clip, the camera is exactly the rig's offset away from
		// the hand.
		Assert.Equal(tHand.position + new Vector3(0f, 0f, -2f), tCamera.transform.position);

		Player.RunSeconds(1f);
		Assert.Equal(1, tEnds);
		Assert.NotNull(GameObject.Find("Main Camera"));
		// A camera that had no parent is left in the scene with no parent once the flow ends.
		Assert.Null(tCamera.transform.parent);
		AssertNoException();
	}

	/// <summary>A title whose UI takes two seconds to leave.</summary>
	public class SlowLeavingTitle : GameMainSceneManager
	{
		protected override IEnumerator UITransition(bool pShow)
		{
			// Showing uses the base transition, while leaving waits in Leave instead.
			return pShow ? base.UITransition(true) : Leave();
		}

		private IEnumerator Leave()
		{
			yield return new WaitForSeconds(2f);
			// OR-ing the flag adds UI to the hidden element types and keeps any flags already set,
			// marking the UI as gone only after the two-second wait.
			mHidedSceneElementTypes |= SceneElementType.UI;
		}
	}

	[Fact]
	public void ALeavingSceneIsCleanedOnlyOnceItsUiTransitionHasEnded()
	{
		ScenePrefabs1.Register();
		GameObject tTitle = GameObject.CreatePrefab("scene_manager_main");
		tTitle.AddComponent<SlowLeavingTitle>().uiRootObjectPrefab = MainLevels.BuildTitlePrefab().GetComponent<GameMainSceneManager>().uiRootObjectPrefab;
		Resources.Register("scene_manager_main", tTitle);
		Application.LoadLevel(1);
		// This boot registers ScenePrefabs1 and a fresh title prefab holding SlowLeavingTitle with
		// the real title's UI root, then allows thirty frames.
		Player.RunFrames(30);
		GameMainController tController = GameMainController.SharedController;
		Assert.Equal(GameSceneId.Main, tController.CurSceneId);

		UICamera.Click(GameObject.Find("Start"));
		Player.RunSeconds(1.5f);
		// At 1.5 seconds the leaving UI is still inside its two-second wait, so the title and its
		// Start button must still exist.
		Assert.NotNull(GameObject.Find("Start"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<SlowLeavingTitle>());

		Player.RunSeconds(2f);
		// At 3.5 seconds the wait is over, so the old scene has been cleaned and the controller is
		// on the map.
		Assert.Null(GameObject.Find("Start"));
		Assert.Equal(GameSceneId.Map, tController.CurSceneId);
		AssertNoException();
	}

	[Fact]
	public void FrameButtonsWithoutDataKeepTheirFrameAndOneWithOnlyAFrameTakesADepth()
	{
		GameObject tButton = new GameObject("button");
		UISprite tFrame = tButton.AddComponent<UISprite>();
		tFrame.spriteName = "frame_normal";
		tButton.AddComponent<TallenorUIFrameSpriteButton>();
		MainLevels.Child(tButton, "icon").AddComponent<UISprite>().spriteName = "icon";
		GameObject tIconOnly = new GameObject("icon only");
		MainLevels.Child(tIconOnly, "icon").AddComponent<UISprite>().spriteName = "icon";
		tIconOnly.AddComponent<TallenorUIFrameSpriteButton>();
		GameObject tFrameOnly = new GameObject("frame only");
		UISprite tOnlyFrame = tFrameOnly.AddComponent<UISprite>();
		TallenorUIFrameSpriteButton tFrameOnlyButton = tFrameOnly.AddComponent<TallenorUIFrameSpriteButton>();
		Player.RunFrame();

		// The button's frame keeps the sprite name it was given, since it has no data to replace
		// it.
		Assert.Equal("frame_normal", tFrame.spriteName);
		tFrameOnlyButton.Depth = 4;
		// Setting Depth on the frame-only button goes straight to its frame sprite.
		Assert.Equal(4, tOnlyFrame.depth);
		AssertNoException();
	}

	[Fact]
	public void PickingSkipsTheLayersOutsideTheGivenMask()
	{
		Camera tCamera = new GameObject("camera").AddComponent<Camera>();
		// The near object on layer 8 lies in front of the far one on the default layer, both on
		// the camera's centre ray.
		GameObject tNear = new GameObject("near") { layer = 8 };
		tNear.AddComponent<BoxCollider>();
		tNear.transform.position = new Vector3(0f, 0f, 5f);
		GameObject tFar = new GameObject("far");
		tFar.AddComponent<BoxCollider>();
		tFar.transform.position = new Vector3(0f, 0f, 10f);

		// The mask excludes only layer 8, so both the pixel and viewport pickers skip the nearer
		// box and return the far one.
		Assert.Same(tFar, TallenorGlobalDefs.PickObject(tCamera, new Vector2(Screen.width / 2f, Screen.height / 2f), ~(1 << 8)));
		Assert.Same(tFar, TallenorGlobalDefs.PickObjectFromViewport(tCamera, new Vector2(0.5f, 0.5f), ~(1 << 8)));
	}
}

/// <summary>Makes one call from its first Update.</summary>
public class FrameCall : MonoBehaviour
{
	public Action call;

	void Update()
	{
		if (call != null)
		{
			// The call is cleared before it is invoked, so it runs once even if it throws; a call
			// that stores a new call has that one run on the next Update.
			Action tCall = call;
			call = null;
			tCall();
		}
	}
}
