/*
 * Drives the level map scene with levels marked as won through saved scores. Unlock sets a score
 * of 1000 on each level below its count, and LoadMap gives the scene one frame to start. The tests
 * check locked and unlocked level buttons, the slot machine's unlock, premium mode and the
 * camera's move to the newest level.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>Wins levels 0 to p_count - 1, which unlocks level p_count.</summary>
	static void Unlock(int p_count)
	{
		for (int i = 0; i < p_count; i++)
			UserData.Current.SetScore(i, 1000);
	}

	void LoadMap()
	{
		Load("levelSelection1");
		Player.Frame();
	}

	[Fact]
	public void OnlyAnUnlockedLevelStarts()
	{
		Unlock(2);
		LoadMap();

		// With levels 0 and 1 won, level 3 is locked and the press does nothing, while level 2
		// starts.
		Press("LevelButton3", "LevelClick", 3);
		Assert.Equal("levelSelection1", Player.CurrentScene);
		Assert.Null(Find("LoadingPanel"));

		Press("LevelButton2", "LevelClick", 2);
		Assert.Equal("Game", Player.CurrentScene);
		Assert.Equal(2, SessionData.Current.CurrentlyPlayedLevelIndex);
	}

	[Fact]
	public void SlotMachineOpensOnceLevel20IsWon()
	{
		Unlock(19);
		LoadMap();

		Press("SlotMachineButton", "SlotMachineClick");
		Assert.Equal("levelSelection1", Player.CurrentScene);

		// Winning index 19, the twentieth level, opens the slot machine.
		UserData.Current.SetScore(19, 1000);
		Press("SlotMachineButton", "SlotMachineClick");
		Assert.Equal("SlotMachine", Player.CurrentScene);
	}

	[Fact]
	public void PremiumModeHidesTheLives()
	{
		UserData.Current.UnlockPremiumMode();
		LoadMap();
		Assert.Null(Find("LivesCounter"));
	}

	[Fact]
	public void CameraGlidesToANewLevelThenIsPlacedOnIt()
	{
		Unlock(5);
		LoadMap();
		float l_from = Find("LevelButton4").transform.position.y;
		float l_target = Find("LevelButton5").transform.position.y;
		// Right after load the camera lies strictly between the last won level and the newly
		// unlocked one.
		Assert.InRange(Camera.main.transform.position.y, l_from + 0.01f, l_target - 0.01f);

		Run(0.2f);
		Assert.Equal(l_target, Camera.main.transform.position.y);

		// On a later load the camera is placed on the newest level without gliding.
		LoadMap();
		Assert.Equal(l_target, Camera.main.transform.position.y);
	}
}
