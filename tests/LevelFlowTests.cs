/*
 * Plays shipped levels in the Game scene by pressing named buttons and tapping nodes, then checks
 * states, panel texts, lives, scores and saved data. Play and the direct loads set SessionData's
 * level index before Load, since the scene reads it on start. Waits are frame loops capped at 300
 * frames, so a state that never comes fails an assertion instead of hanging. Lives start at five
 * in these tests, so each lost life shows as four or three.
 */
using UnityEngine;
using Xunit;
using State = GameManagerScript.GameState;

/// <summary>
/// Level flow through the Game scene as the host builds it: brief, HUD, ends, panels and bonuses,
/// on the shipped levels with their known sequences of taps.
/// </summary>
public class LevelFlowTests : GameTest
{
	/// <summary>
	/// Set again after each Load, because a new scene brings a new GameManager.
	/// </summary>
	GameManagerScript m_game;

	/// <summary>Loads the level and plays its intro; a tutorial panel is closed as the player would.</summary>
	void Play(int p_level)
	{
		SessionData.Current.CurrentlyPlayedLevelIndex = p_level;
		Load("Game");
		m_game = Find("GameManager").GetComponent<GameManagerScript>();
		// 1.5 seconds lets the intro bring up the tutorial panel on levels that have one.
		Run(1.5f);
		if (Find("TutorialButton") != null)
			Press("TutorialButton", "TutorialPanelClick");
		// The popups end in Game, or UITutorial (after Game in the enum); then the HUD starts.
		for (int i = 0; i < 300 && m_game.CurrentState < State.Game; i++)
			Player.Frame();
		Player.Frame();
	}

	/// <summary>
	/// Each tap is followed by one second, so the move and any end it triggers have played out
	/// before the next tap.
	/// </summary>
	void Taps(params int[] p_nodes)
	{
		foreach (int l_node in p_nodes)
		{
			Tap("Node" + l_node);
			Run(1);
		}
	}

	/// <summary>
	/// Frames until the state is reached, at most 300, then asserts it, so a missed state fails
	/// here.
	/// </summary>
	void RunUntil(State p_state)
	{
		for (int i = 0; i < 300 && m_game.CurrentState != p_state; i++)
			Player.Frame();
		Assert.Equal(p_state, m_game.CurrentState);
	}

	string Text(string p_path) { return Find(p_path).GetComponent<UILabel>().text; }

	[Fact]
	public void ALevelGoesFromItsBriefToTheVictoryPanelAndTheNextLevel()
	{
		// A score on level 0 unlocks level 1, which is loaded here without Play so the brief panel
		// can be checked before it closes.
		UserData.Current.SetScore(0, 400);
		SessionData.Current.CurrentlyPlayedLevelIndex = 1;
		Load("Game");
		m_game = Find("GameManager").GetComponent<GameManagerScript>();
		Run(1.2f);
		Assert.Equal(Localization.Get("Level_Objective_Clear"), Text("LevelBriefPanel/Objective/Label"));
		Press("LevelBriefPanel", "OnClick");
		Run(0.5f);
		Assert.Null(Find("LevelBriefPanel"));
		RunUntil(State.Game);

		Tap("Node1");
		RunUntil(State.Victory);
		// The score label counts up: 0.4 seconds in it has not reached 400, two seconds later it
		// has.
		Run(0.4f);
		Assert.NotEqual("Score: 400", Text("LevelVictoryPanel/Score"));
		Run(2);
		Assert.Equal("Score: 400", Text("LevelVictoryPanel/Score"));
		Assert.NotNull(Find("StarCounter/Star3"));
		Assert.Equal(400, UserData.Current.GetScore(1));
		// The analytics label is one-based, so index 1 is sent as Level 2.
		Assert.Contains(GoogleAnalytics.Hits, p_hit => p_hit.Label == "Level 2" && p_hit.Value == 400);

		// Winning a newly unlocked level returns to the map and raises LastUnlockedLevel from 1 to
		// 2.
		Press("NextButton", "NextLevelClick");
		Assert.Equal("levelSelection1", Player.CurrentScene);
		Assert.Equal(2, UserData.Current.LastUnlockedLevel);
	}

	/// <summary>
	/// Each row is a level, the taps that lose it and the localization key of the reason shown.
	/// </summary>
	[Theory]
	[InlineData(2, new int[] { 0 }, "No_More_Possible_Move")]
	[InlineData(10, new int[] { 1 }, "GameOver_VIP_Text")]
	[InlineData(13, new int[] { 4, 1, 4, 1, 3 }, "GameOver_Target_Text")]
	public void EachLostLevelShowsItsReasonAndTakesALife(int p_level, int[] p_taps, string p_reason)
	{
		Play(p_level);
		Taps(p_taps);
		Run(2);
		Assert.Equal(State.GameOver, m_game.CurrentState);
		Assert.Equal(Localization.Get(p_reason), Text("LevelLostPanel/LostReason"));
		// A lost level takes one of the five lives.
		Assert.Equal(4, UserData.Current.CurrentLives);
	}

	[Fact]
	public void OutOfMovesOffersFiveMoreThenResigningLosesALife()
	{
		Play(6);
		Taps(0, 4, 1);
		// The offer text is the localized format with 5 filled in plus a trailing space; lives
		// stay at 5 while the offer is open.
		Assert.Equal(string.Format(Localization.Get("Get_More_Moves"), 5) + " ", Text("OutOfLimitsPanel/GetMore"));
		Assert.Equal(5, UserData.Current.CurrentLives);
		Press("ResignButton", "OutOfMovesResignClick");
		Assert.Equal(Localization.Get("Level_Not_Completed"), Text("LevelLostPanel/LostReason"));
		Assert.Equal(4, UserData.Current.CurrentLives);
	}

	[Fact]
	public void OutOfTimeBuysThirtySecondsMore()
	{
		Play(5);
		// Level 5 has a 60 second limit; the extra half second lets it run out and the panel open.
		Run(60.5f);
		Assert.Equal(string.Format(Localization.Get("Get_More_Time"), 30) + " ", Text("OutOfLimitsPanel/GetMore"));
		Press("BuyMoreButton", "BuyMoreLimitClick");
		Run(0.5f);
		Assert.Equal(State.Game, m_game.CurrentState);
		// The purchase resets the limit to 30 seconds and leaves 62 berry coins.
		Assert.Equal("30", Text("LimitValue"));
		Assert.Equal(62, UserData.Current.BeesCount);
	}

	[Fact]
	public void LosingTheLastLifeShowsTheNoMoreLivesPanel()
	{
		// Four of five lives are spent, so losing level 2 spends the last one.
		for (int i = 0; i < 4; i++)
			UserData.Current.RemoveLife();
		Play(2);
		Taps(0);
		Run(1);
		// Retrying with no lives shows the no-lives panel instead of the level brief.
		Press("RetryButton", "LostRestartLevelClick");
		Run(1.5f);
		Assert.NotNull(Find("NoMoreLivesPanel"));
		Assert.Null(Find("LevelBriefPanel"));
		Press("CloseButton", "CloseNoLifePanel");
		Assert.Equal("levelSelection1", Player.CurrentScene);
	}

	[Fact]
	public void PauseContinueRestartAndHomeWarnOfALostLifeOnALimitedLevel()
	{
		// Level 3 has a limit; one move is made so that leaving the level costs a life.
		Play(3);
		Taps(0);
		Press("PauseButton", "PauseButtonClick");
		Assert.Equal(State.Pause, m_game.CurrentState);
		// The HUD is removed while paused and built again on continue.
		Assert.Null(Find("HudRoot"));
		Run(0.5f);
		Press("ContinueButton", "ContinueButtonClick");
		Run(0.5f);
		Assert.Equal(State.Game, m_game.CurrentState);
		Assert.NotNull(Find("HudRoot"));

		Press("PauseButton", "PauseButtonClick");
		Run(0.5f);
		// Restarting after a move asks first; continuing takes a life, 5 to 4, and goes back to
		// the intro.
		Press("RestartButton", "PauseRestartLevelClick");
		Run(0.5f);
		Press("LoseLifeWarningPanel/ContinueButton", "ContinueClick");
		Run(0.5f);
		Assert.Equal(State.Intro, m_game.CurrentState);
		Assert.Equal(4, UserData.Current.CurrentLives);

		// Four seconds let the intro end before the next move; going home then takes another life,
		// 4 to 3.
		Run(4);
		Taps(0);
		Press("PauseButton", "PauseButtonClick");
		Run(0.5f);
		Press("HomeButton", "GoHomeClick");
		Run(0.5f);
		Press("LoseLifeWarningPanel/ContinueButton", "ContinueClick");
		Assert.Equal("levelSelection1", Player.CurrentScene);
		Assert.Equal(3, UserData.Current.CurrentLives);
	}

	[Fact]
	public void BerryPartyPaysOutTheMovesLeft()
	{
		Play(3);
		// The last tap is not followed by Run, so RunUntil can catch the BonusPoints state before
		// it passes.
		Taps(0, 2, 0);
		Tap("Node3");
		RunUntil(State.BonusPoints);
		Assert.Equal(600, m_game.TotalScore);
		RunUntil(State.Victory);
		// Six moves are left, each paid at EXTRA_ACTION_BONUS_SCORE, while the limit label counts
		// down to 0.
		Assert.Equal(600 + 6 * DesignConstants.EXTRA_ACTION_BONUS_SCORE, m_game.TotalScore);
		Assert.Equal("0", m_game.InGameUIPanel.GetComponent<InGameUIPanelScript>().LimitValueLabel.text);
	}

	[Fact]
	public void BuyingABonusWithEnoughAndWithTooFewBerryCoins()
	{
		Play(11);
		// Slot 1 opens the buy panel, buying leaves 68 berry coins, and pressing the slot again
		// uses the bonus, raising the moves label to 13.
		Press("BonusSlot1", "Bonus1SlotClick");
		Run(0.5f);
		Press("BuyMovesPanel/BuyButton", "BuyClick");
		Assert.Equal(68, UserData.Current.BeesCount);
		Run(0.5f);
		Press("BonusSlot1", "Bonus1SlotClick");
		Assert.Equal("13", Text("LimitValue"));

		// Spending 60 leaves 8, too few for bombs, so the not-enough panel shows and neither the
		// bomb counter nor the balance changes.
		UserData.Current.TryUseBees(60);
		Press("GameManager", "GetBombsClick");
		Run(0.5f);
		Press("BuyBombsPanel/BuyButton", "BuyClick");
		Assert.NotNull(Find("NotEnoughBerryCoinsPanel"));
		Assert.Equal(3, UserData.Current.Bonuses[1].Counter);
		Assert.Equal(8, UserData.Current.BeesCount);
	}

	[Fact]
	public void BombAndMagnetTutorialsEndInGameAndAreSavedAsDone()
	{
		Play(9);
		// Levels 9 and 15 open in a bonus tutorial; pressing the slot and tapping a node ends it
		// and saves its flag as 1.
		Assert.Equal(State.UITutorial, m_game.CurrentState);
		Press("BonusSlot2", "Bonus2SlotClick");
		Taps(2);
		Assert.Equal(State.Game, m_game.CurrentState);
		Assert.Equal(1, PlayerPrefs.GetInt("BombTutorialDone"));

		Play(15);
		Assert.Equal(State.UITutorial, m_game.CurrentState);
		Press("BonusSlot3", "Bonus3SlotClick");
		Taps(4);
		Assert.Equal(State.Game, m_game.CurrentState);
		Assert.Equal(1, PlayerPrefs.GetInt("MagnetTutorialDone"));
	}

	[Fact]
	public void BackKeyClosesThePauseButNotTheLostPanel()
	{
		Play(2);
		// Escape pauses and a second Escape resumes.
		Player.PressKey(KeyCode.Escape);
		Run(0.5f);
		Assert.Equal(State.Pause, m_game.CurrentState);
		Player.PressKey(KeyCode.Escape);
		Run(0.5f);
		Assert.Equal(State.Game, m_game.CurrentState);

		Taps(0);
		Run(1);
		// Once the level is lost, Escape leaves the lost panel open.
		Player.PressKey(KeyCode.Escape);
		Run(1);
		Assert.NotNull(Find("LevelLostPanel"));
	}

	[Fact]
	public void BerryPartyPaysWholeSecondsLeftAndNothingBelowTheMinimum()
	{
		Play(5);
		// The bonus pays whole seconds left of 60: for example 12.7 seconds used gives (int)47.3 =
		// 47 seconds times EXTRA_TIME_BONUS_SCORE.
		Taps(0, 1, 0, 3);
		Tap("Node4");
		RunUntil(State.BonusPoints);
		int l_score = m_game.TotalScore;
		RunUntil(State.Victory);
		Assert.Equal(l_score + (int)(60 - m_game.CurrentLevelTime) * DesignConstants.EXTRA_TIME_BONUS_SCORE, m_game.TotalScore);

		// Level 11 is won with the score unchanged through its bonus phase.
		Play(11);
		Taps(4, 3, 2, 0, 1);
		Tap("Node4");
		RunUntil(State.BonusPoints);
		l_score = m_game.TotalScore;
		RunUntil(State.Victory);
		Assert.Equal(l_score, m_game.TotalScore);
	}

	[Fact]
	public void RestartBeforeAnyMoveCostsNoLife()
	{
		Play(3);
		Press("PauseButton", "PauseButtonClick");
		Run(0.5f);
		Press("RestartButton", "PauseRestartLevelClick");
		Run(0.5f);
		// No move has been made, so restart skips the warning and costs no life.
		Assert.Null(Find("LoseLifeWarningPanel"));
		Assert.Equal(State.Intro, m_game.CurrentState);
		Assert.Equal(5, UserData.Current.CurrentLives);
	}

	[Fact]
	public void RestartGameFromAnotherLevelPlaysTheFirstLevel()
	{
		Play(1);
		// RestartGame loads level 0, which opens with its tutorial panel.
		Press("GameManager", "RestartGame");
		Run(1.5f);
		Assert.NotNull(Find("TutorialButton"));
		Assert.Same(LevelData.Levels[0], m_game.CurrentLevelData);
	}

	[Fact]
	public void NextLevelAfterReplayingAnOldLevelLoadsItInPlace()
	{
		UserData.Current.SetScore(0, 400);
		UserData.Current.SetScore(1, 400);
		// -1 means no new level was unlocked by this win, so Next stays in the Game scene and
		// plays index 1.
		SessionData.Current.NewLevelUnlocked = -1;
		Play(0);
		Taps(0);
		RunUntil(State.Victory);
		Press("NextButton", "NextLevelClick");
		Assert.Equal("Game", Player.CurrentScene);
		Assert.Equal(1, SessionData.Current.CurrentlyPlayedLevelIndex);
		RunUntil(State.Game);
	}

	[Fact]
	public void ALevelWonRestartedAndWonAgainWithTheSameMoveScoresTheSame()
	{
		Play(0);
		Taps(0);
		RunUntil(State.Victory);
		Assert.Equal(400, m_game.TotalScore);
		Press("RestartButton", "VictoryRestartLevelClick");
		Run(1.5f);
		Press("TutorialButton", "TutorialPanelClick");
		RunUntil(State.Game);
		// As in Play, one frame after reaching Game before tapping.
		Player.Frame();
		Taps(0);
		RunUntil(State.Victory);
		Assert.Equal(400, m_game.TotalScore);
		// Replaying with the same move keeps the saved best at 400.
		Assert.Equal(400, UserData.Current.GetScore(0));
	}
}
