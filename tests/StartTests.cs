/*
 * These tests boot the game from a fresh WorldTest, load registered levels and run the player loop
 * for a set number of frames or seconds before checking state. They cover the splash handing over
 * to level 1, where the main controller reaches the Main scene and the game data is loaded. They
 * also cover the splash quitting after a pause and resume, the device language choosing which text
 * resource is read, text-to-speech setup on Android 10, and the title's more-apps shelf and icon.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

public class StartTests : WorldTest
{
	[Fact]
	public void TheSplashLoadsTheMainLevelWhoseControllerBootsTheGameAndShowsTheTitle()
	{
		// Registers the level builders, so LoadLevel(0) can build the splash and the splash's own
		// load of level 1 finds the main level.
		MainLevels.Register();
		Application.LoadLevel(0);
		// Thirty frames give the splash time to load level 1 and the controller time to start
		// before anything is asserted.
		Player.RunFrames(30);

		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY", GooglePlayDownloader.PublicKey);
		Assert.NotNull(GameMainController.SharedController);
		Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurSceneId);
		Assert.NotNull(Object.FindObjectOfType<GameMainSceneManager>());
		Assert.Equal(15, GameData.SharedData.CharacterNpcNames.Count);
		// Any logged line beginning with "Exception:" fails the test, so errors that the player
		// loop only logs are still caught.
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void WithoutTheExpansionFileTheSplashWaitsForTheDownloaderAndQuitsWhenTheAppComesBackWithoutIt()
	{
		// Only level 0 is registered here, and after 60 frames the splash must still be waiting
		// rather than quitting.
		Application.RegisterLevel(0, "Splash", MainLevels.BuildSplashLevel);
		Application.LoadLevel(0);
		Player.RunFrames(60);
		Assert.False(Application.QuitRequested);

		// The downloader's screen covers the app; its download fails and the app is back on the screen.
		Player.SendApplicationPause(true);
		// The pause followed by the resume is what makes the splash check again; 30 frames later
		// it has asked to quit and is still on level 0.
		Player.SendApplicationPause(false);
		Player.RunFrames(30);
		Assert.True(Application.QuitRequested);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void TheDeviceLanguagePicksTheTextsTheGameShows()
	{
		MainLevels.Register();
		Application.LoadLevel(1);
		Player.RunFrames(5);
		Assert.Equal("OK", Localization.Get("txt_prompt_button_ok"));

		// Restart clears objects and statics and rereads PlayerPrefs, so the second boot picks its
		// language again from scratch.
		Restart();
		// The language and the "language_ja" resource are set before the level loads, because
		// startup reads them; the resource text is a single "key = value" line.
		RenreRiaAndroid.CurrentLanguage = "ja_JP";
		Resources.Register("language_ja", new TextAsset("txt_prompt_button_ok = \u306f\u3044"));
		MainLevels.Register();
		Application.LoadLevel(1);
		Player.RunFrames(5);
		Assert.Equal("\u306f\u3044", Localization.Get("txt_prompt_button_ok"));
	}

	[Fact]
	public void OnAndroidTenTheGameSetsUpTextToSpeech()
	{
		SystemInfo.SetOperatingSystem("Android OS 10 / API-29 (QKQ1.190910.002/V11.0.9.0.QFJMIXM)");
		MainLevels.Register();
		Application.LoadLevel(1);
		Player.RunFrames(5);
		Assert.Contains("Log: EtceteraAndroid: initTTS", Debug.History);
	}

	[Fact]
	public void TheTitleSlidesInTheMoreAppsShelfWhoseIconShowsTheSdksAppShelf()
	{
		MainLevels.Register();
		// Replaces the level 1 builder after Register, adding a shelf tagged MoreApps_AppShelf and
		// a Texture_MoreApp button to the screen root.
		Application.RegisterLevel(1, "Main", () =>
		{
			MainLevels.BuildMainLevel();
			GameObject tScreenRoot = GameObject.FindWithTag("Screen_Root");
			MainLevels.Child(tScreenRoot, "More Apps").tag = "MoreApps_AppShelf";
			MainLevels.Button(tScreenRoot, "Texture_MoreApp", Vector3.zero);
		});
		Application.LoadLevel(1);
		Player.RunSeconds(3f);

		Assert.Equal(new Vector3(-62f, 50f, 0f), GameObject.FindWithTag("MoreApps_AppShelf").transform.localPosition);
		UICamera.Click(GameObject.Find("Texture_MoreApp"));
		Player.RunFrames(1);
		// The click is checked through the shown locations recorded by the PSDK location manager.
		Assert.Contains("moreApps", ((PsdkLocationManagerService)PSDKMgr.Instance.GetLocationManagerService()).ShownLocations);
	}
}
