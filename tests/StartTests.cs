using UnityEngine;
using Xunit;

public class StartTests : WorldTest
{
	[Fact]
	public void TheSplashLoadsTheMainLevelWhoseControllerBootsTheGameAndShowsTheTitle()
	{
		MainLevels.Register();
		Application.LoadLevel(0);
		Player.RunFrames(30);

		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY", GooglePlayDownloader.PublicKey);
		Assert.NotNull(GameMainController.SharedController);
		Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurSceneId);
		Assert.NotNull(Object.FindObjectOfType<GameMainSceneManager>());
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}
}
