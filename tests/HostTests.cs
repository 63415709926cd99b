/*
 * Starts the program as a player would: the splash shows no Play button at first, and after three
 * seconds Play opens the map with level one's button.
 */
using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
	[Fact]
	public void SplashThenPlayLoadsTheMap()
	{
		Program.Start();
		Assert.Equal("SplashScreen", Player.CurrentScene);
		Assert.Null(Find("PlayButton"));

		Run(3);
		Assert.NotNull(Find("PlayButton"));
		Press("PlayButton", "GoToLevelSelection");
		Run(1);

		Assert.Equal("levelSelection1", Player.CurrentScene);
		Assert.NotNull(Find("LevelSelectionManager").GetComponent<LevelSelectionManagerScript>());
		Assert.Contains("LevelButton0 \"1\"", ScreenText);
	}
}
