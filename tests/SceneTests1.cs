/*
 * Drives the game frame by frame through the title, the map with its daily present, the prince
 * choice, the dance and the music switch, and checks the scene state, the saved data and the log.
 * Each test starts with Boot, which registers the scene prefabs and loads level 1. It then moves
 * on with Click, which presses a button found by its id and runs one frame, and RunUntilScene,
 * which steps frames until the controller reports the wanted scene with its transition finished.
 * GameData.SharedData and GameMainController.SharedController carry state from scene to scene, and
 * Restart followed by a second Boot starts the game again so that kept values can be checked.
 * Every test ends by asserting that the log holds no exception or error line.
 */
using System;
using System.Reflection;
using Prime31;
using RenreRia.DressOrganization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The title, the map with its daily present, the prince choice and the dance, and the music switch.</summary>
public class SceneTests1 : WorldTest
{
	/// <summary>Starts the program on the main level and runs until the title plays.</summary>
	static void Boot()
	{
		// Prefabs are registered before LoadLevel so that the level can build from them; the 30
		// frames let startup reach the title, which the assert then requires.
		ScenePrefabs1.Register();
		Application.LoadLevel(1);
		Player.RunFrames(30);
		Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurSceneId);
	}

	/// <summary>
	/// True only once the transition into pSceneId has finished. A NullReferenceException while
	/// reading the controller (for example when SharedController is still null) counts as false, so
	/// polling can start before the controller exists.
	/// </summary>
	static bool SceneIs(GameSceneId pSceneId)
	{
		GameMainController tController = GameMainController.SharedController;
		try
		{
			return tController.SceneSwitchTransitionFinished && tController.CurSceneId == pSceneId;
		}
		catch (NullReferenceException)
		{
			return false;
		}
	}

	static void RunUntil(Func<bool> pCondition, int pMaxFrames = 600)
	{
		// Stops as soon as the condition holds or after pMaxFrames frames (600 by default). The
		// condition is checked once more afterwards, so a timeout fails the test with the frame
		// count in its message.
		for (int i = 0; i < pMaxFrames && !pCondition(); i++)
		{
			Player.RunFrame();
		}
		Assert.True(pCondition(), "condition not met after " + pMaxFrames + " frames");
	}

	static void RunUntilScene(GameSceneId pSceneId)
	{
		RunUntil(() => SceneIs(pSceneId));
		// Two extra frames after the switch let the new scene run a little before the test
		// inspects it.
		Player.RunFrames(2);
	}

	static GameUISpriteIDButton Button(GameButtonId pId)
	{
		// Returns the first live button whose id matches, or null when none is shown, so callers
		// can also test that a button is absent.
		foreach (GameUISpriteIDButton tButton in Object.FindObjectsOfType<GameUISpriteIDButton>())
		{
			if (tButton.buttonId == pId)
			{
				return tButton;
			}
		}
		return null;
	}

	static void Click(GameButtonId pId)
	{
		GameUISpriteIDButton tButton = Button(pId);
		Assert.True(tButton != null, pId + " not shown");
		// One frame after the click lets its effect be processed before the next step.
		UICamera.Click(tButton.gameObject);
		Player.RunFrame();
	}

	static void AssertNoException()
	{
		// Both "Exception:" and "Error:" log lines fail the test.
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
	}

	static GameInvitationPresent WaitForDailyPresent()
	{
		// The present counts as ready once its Later button exists; half a second more is run,
		// then the present component is returned (null if none is found).
		RunUntil(() => Button(GameButtonId.Invitation_Later) != null);
		Player.RunSeconds(0.5f);
		return Object.FindObjectOfType<GameInvitationPresent>();
	}

	[Fact]
	public void TitleStartGoesToTheMap()
	{
		Boot();

		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);

		Assert.NotNull(Object.FindObjectOfType<GameMapSceneManager>());
		Assert.Null(Object.FindObjectOfType<GameMainSceneManager>());
		AssertNoException();
	}

	[Fact]
	public void BackKeyOnTheTitleAsksBeforeQuittingAndNoKeepsTheGame()
	{
		Boot();

		Input.PressKey(KeyCode.Escape);
		Player.RunFrames(2);
		// The first Escape opens a confirmation alert; answering No must leave no quit requested.
		Assert.Equal("Do you want to quit the game?", EtceteraAndroid.OpenAlert.Message);
		EtceteraAndroid.PressAlertButton("No");
		Player.RunFrames(2);
		Assert.False(Application.QuitRequested);

		Input.PressKey(KeyCode.Escape);
		Player.RunFrames(2);
		EtceteraAndroid.PressAlertButton("Yes");
		Player.RunFrames(2);

		// Each Escape press opened one alert, so two were shown, and only the Yes answer requested
		// the quit.
		Assert.Equal(2, EtceteraAndroid.Alerts.Count);
		Assert.True(Application.QuitRequested);
		AssertNoException();
	}

	[Fact]
	public void MapShowsLocksOnLockedScenesAndItsButtonEntersItsScene()
	{
		Boot();
		// With one card held, the Map_Prince click below enters the prince scene.
		GameData.SharedData.InvitationAddRemainingTimes(1);
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);

		// Spa and photo show their locked sprites, while the role button shows its plain sprite.
		Assert.Equal("map_spa_locked", Button(GameButtonId.Map_SPA).GetComponent<UISprite>().spriteName);
		Assert.Equal("map_photo_locked", Button(GameButtonId.Map_Photo).GetComponent<UISprite>().spriteName);
		Assert.Equal("map_role", Button(GameButtonId.Map_Role).GetComponent<UISprite>().spriteName);

		Click(GameButtonId.Map_Prince);
		RunUntilScene(GameSceneId.Prince);
		Assert.NotNull(Object.FindObjectOfType<GamePrinceSceneManager>());
		AssertNoException();
	}

	[Fact]
	public void DailyPresentGivesAnInvitationAndGoEntersTheBallroom()
	{
		Boot();
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);
		WaitForDailyPresent();

		Click(GameButtonId.Invitation_Go);
		RunUntilScene(GameSceneId.Prince);

		// After Go, the present's card is held (count 1) and the interval in days reads 0.
		Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
		Assert.Equal(0, GameData.SharedData.DailyPresentIntervalDays);
		AssertNoException();
	}

	[Fact]
	public void DailyPresentComesOnceADayThenTheMapCountsDownToTheNext()
	{
		Boot();
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);
		WaitForDailyPresent();
		Click(GameButtonId.Invitation_Later);
		// Later closes the present but keeps its card, and the map shows that card as an
		// invitation_card sprite under the prince button.
		RunUntil(() => Object.FindObjectOfType<GameInvitationPresent>() == null);
		Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
		Assert.Contains(Button(GameButtonId.Map_Prince).GetComponentsInChildren<UISprite>(), s => s.spriteName == "invitation_card");

		// the invitation is used (as a dance does) and the game starts again on the same day
		GameData.SharedData.InvitationAddRemainingTimes(-1);
		// The record is saved before Restart so that the spent card is what the second run reads.
		GameData.SharedData.SaveRecord();
		Restart();
		Boot();
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);
		// One second gives a present time to appear; none does, and the prince button's label
		// shows a countdown made of three two-digit groups separated by colons.
		Player.RunSeconds(1f);

		Assert.Null(Object.FindObjectOfType<GameInvitationPresent>());
		Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
		UILabel tCountdown = Button(GameButtonId.Map_Prince).GetComponentInChildren<UILabel>();
		Assert.Matches(@"^\d\d:\d\d:\d\d$", tCountdown.text);
		AssertNoException();
	}

	[Fact]
	public void GoingToTheBackgroundSavesTheRecord()
	{
		Boot();
		GameData.SharedData.InvitationAddRemainingTimes(1);
		// No SaveRecord is called here, so only the pause event can have written the card that the
		// second Boot reads back.
		Player.SendApplicationPause(true);
		Restart();
		Boot();
		Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
		AssertNoException();
	}

	[Fact]
	public void ChoosingAPrinceStartsTheDanceWhoseSparklesFollowADragAndWhichReturnsToTheMap()
	{
		Boot();
		GameData.SharedData.InvitationAddRemainingTimes(1);
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);
		Click(GameButtonId.Map_Prince);
		RunUntilScene(GameSceneId.Prince);

		// Clicking prince_2 selects prince_002, spends the held card and loads the Dance level.
		UICamera.Click(GameObject.Find("prince_2"));
		RunUntilScene(GameSceneId.Dance);

		Assert.Equal("prince_002", GameData.SharedData.prince);
		Assert.Equal("Dance", Application.loadedLevelName);
		Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
		Assert.Contains(GameMainController.SharedController.SceneCharacterRootTrans.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.name == ScenePrefabs1.PrinceBody);
		// The drag ends at (600, 350) in screen pixels; projected through the UI camera, the
		// sparkles' world position must land on that point to two decimal places.
		SceneTests3.Drag(new Vector2(400f, 300f), new Vector2(600f, 350f));
		Vector3 tSparkles = GameObject.Find("UI Camera").GetComponent<Camera>().WorldToScreenPoint(GameObject.FindWithTag("DanceDragEffect").transform.position);
		Assert.Equal(600f, tSparkles.x, 2);
		Assert.Equal(350f, tSparkles.y, 2);
		// Within the one frame that Click runs, the camera button moves the main camera onto
		// Camera2_Pos.
		Click(GameButtonId.Dance_Camera);
		Assert.True(Vector3.Distance(GameObject.FindWithTag("Camera2_Pos").transform.position, Camera.main.transform.position) < 0.001f);

		// With no further input, the dance returns to the map by itself within 600 frames and
		// loads the Empty level.
		RunUntilScene(GameSceneId.Map);
		Assert.Equal("Empty", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<GameDanceSceneManager>());
		AssertNoException();
	}

	[Fact]
	public void BackKeyClosesTheDailyPresentThenLeavesPrinceForMapAndMapForTitle()
	{
		Boot();
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);
		WaitForDailyPresent();

		// On the map, Escape first closes the present without spending its card; later presses go
		// from prince to map and then from map to title.
		Input.PressKey(KeyCode.Escape);
		RunUntil(() => Object.FindObjectOfType<GameInvitationPresent>() == null);
		Assert.True(SceneIs(GameSceneId.Map));
		Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);

		Click(GameButtonId.Map_Prince);
		RunUntilScene(GameSceneId.Prince);
		Input.PressKey(KeyCode.Escape);
		RunUntilScene(GameSceneId.Map);
		Input.PressKey(KeyCode.Escape);
		RunUntilScene(GameSceneId.Main);
		AssertNoException();
	}

	[Fact]
	public void MusicButtonTogglesTheMusicAndTheNextSceneKeepsIt()
	{
		Boot();
		GameData.SharedData.InvitationAddRemainingTimes(1);
		// The music source sits on the controller and already plays the map clip on the title.
		AudioSource tMusic = GameMainController.SharedController.GetComponent<AudioSource>();
		Assert.True(tMusic.isPlaying);
		Assert.Equal(ScenePrefabs1.MapMusic, tMusic.clip.name);

		UICamera.Click(Object.FindObjectOfType<GameUISwitchSpriteIDButton>().gameObject);
		Player.RunFrame();
		Assert.False(tMusic.isPlaying);
		Assert.Equal("music_off", Object.FindObjectOfType<GameUISwitchSpriteIDButton>().GetComponent<UISprite>().spriteName);

		// The off state survives the scene switch: the same source stays silent and the map's own
		// switch shows music_off.
		Click(GameButtonId.Main_Start);
		RunUntilScene(GameSceneId.Map);
		GameUISwitchSpriteIDButton tMapSwitch = Object.FindObjectOfType<GameUISwitchSpriteIDButton>();
		Assert.False(tMusic.isPlaying);
		Assert.Equal("music_off", tMapSwitch.GetComponent<UISprite>().spriteName);

		UICamera.Click(tMapSwitch.gameObject);
		Player.RunFrame();
		Assert.True(tMusic.isPlaying);
		Assert.Equal("music_on", tMapSwitch.GetComponent<UISprite>().spriteName);
		AssertNoException();
	}
}
