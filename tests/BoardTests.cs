using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = GameManagerScript.GameState;

/// <summary>
/// The board rules, played on shipped levels (see the level sheet) through the game scene. A
/// board reads as each node's settled blob level in NodesData order, "." for none.
/// </summary>
public class BoardTests : GameTest
{
	/// <summary>
	/// Loads the game scene at that level and plays until p_state: a touch skips the intro, the
	/// brief and a tutorial panel are tapped away.
	/// </summary>
	GameManagerScript Play(int p_level, State p_state = State.Game)
	{
		// Picks the level by index through SessionData before the scene loads; the game scene is
		// built from that index.
		SessionData.Current.CurrentlyPlayedLevelIndex = p_level;
		Load("Game");
		// The touch is queued before any frame is played, so the first Frame already sees it and
		// the intro is skipped.
		Player.SetTouch(Vector2.zero, TouchPhase.Ended);
		GameManagerScript l_game = Find("GameManager").GetComponent<GameManagerScript>();
		// The cap of 300 frames is ten seconds of game time at the default Step of 1/30 s; if the
		// state is still not reached, the assert below fails instead of looping for ever.
		for (int i = 0; i < 300 && l_game.CurrentState != p_state; i++)
		{
			Player.Frame();
			if (Find("LevelBriefPanel") != null)
				Press("LevelBriefPanel", "OnClick");
			if (Find("TutorialButton") != null)
				Press("TutorialButton", "TutorialPanelClick");
		}
		Assert.Equal(p_state, l_game.CurrentState);
		Player.Frame();
		return l_game;
	}

	string Board()
	{
		List<string> l_levels = new List<string>();
		// Reading stops at the first missing NodeN, so the nodes must be named without gaps from
		// Node0 up.
		for (int i = 0; Find("Node" + i) != null; i++)
		{
			GameObject l_blob = Find("Node" + i).GetComponent<NodeScript>().CurrentBlobOnNode;
			// A node without a blob shows "."; otherwise its BlobScript.m_level is shown, so a
			// seed reads as 0.
			l_levels.Add(l_blob == null ? "." : l_blob.GetComponent<BlobScript>().m_level.ToString());
		}
		return string.Join(" ", l_levels);
	}

	[Fact]
	public void BurstShrinksNeighboursThenExplodesThemWithScoreAndCombo()
	{
		GameManagerScript l_game = Play(6);
		Assert.Equal("1 2 1 2 1", Board());
		Tap("Node2");
		Run(0.7f);
		// The tapped level-1 blob at Node2 leaves its node empty, and both level-2 neighbours drop
		// to 1. That first tap scores nothing.
		Assert.Equal("1 1 . 1 1", Board());
		Assert.Equal(0, l_game.TotalScore);

		Tap("Node1");
		Run(0.7f);
		Assert.Equal(". . 1 1 1", Board());
		Assert.Equal(200, l_game.TotalScore);

		Tap("Node3");
		Run(0.7f);
		Assert.Equal(". . . . .", Board());
		// Worked total: the second tap gave 200, and the third adds two blobs at 400 each, so 200
		// + 800 = 1000, with three explosions counted in all.
		Assert.Equal(200 + 2 * 400, l_game.TotalScore);
		Assert.Equal(3, l_game.ExplodedCount);
		Assert.Contains("\"2x COMBO\"", ScreenText);
	}

	[Fact]
	public void BurstBlobsSettleOnEmptyNodesAndEndTheAction()
	{
		GameManagerScript l_game = Play(4);
		Tap("Node4");
		Run(0.7f);
		Assert.Equal(". 1 1 1 .", Board());
		Assert.False(l_game.PlayerActionInProgress || l_game.PlayerMoveInProgress);
		Assert.Equal(State.Game, l_game.CurrentState);
	}

	[Fact]
	public void SquirrelEatsABlobLandingOnTheVipNodeAndTheLevelIsLost()
	{
		GameManagerScript l_game = Play(10);
		Tap("Node1");
		Run(0.7f);
		Assert.Equal(State.VIPOutro, l_game.CurrentState);
		Assert.Equal(". . . 1 1", Board());
		Tap("Node3");
		// The tap made during VIPOutro is not counted, so ActionCount stays at the single tap on
		// Node1.
		Assert.Equal(1, l_game.ActionCount);

		Run(1.1f);
		Assert.Equal(State.GameOver, l_game.CurrentState);
		Assert.Contains("The squirrel ate a blob!", ScreenText);
	}

	[Fact]
	public void TeleportNodePassesTheBlobOnOnce()
	{
		Play(14);
		Tap("Node5");
		Run(0.5f);
		Assert.Equal("1 1 . 1 2 . .", Board());
	}

	[Fact]
	public void SpawnedSeedCannotBeTappedAndGrowsToLevelOne()
	{
		GameManagerScript l_game = Play(22);
		Run(2.2f);
		Assert.Equal("1 1 2 0 1 1", Board());
		Tap("Node3");
		// Tapping the level-0 seed on Node3 is refused, so no action is counted.
		Assert.Equal(0, l_game.ActionCount);
		Run(1);
		Assert.Equal("1 1 2 1 1 1", Board());
	}

	[Fact]
	public void SpawnRaisesTheBlobOfAnUpgradeableNode()
	{
		// A one-node debug level: index 17 with a level-1 blob, and a maximum blob level of 2.
		SessionData.Current.DebugLevelData = new LevelData
		{
			LType = LevelData.LevelType.Clear,
			BlobsMaxLevel = 2,
			NodesData = new List<NodeData> { new NodeData { Index = 17, BlobLevel = 1, m_type = NodeData.NODE_TYPE.NORMAL } },
			LinksData = new List<LinkData>()
		};
		LevelData.LoadDebugData();
		Play(0);
		GameObject l_blob = Find("Node0").GetComponent<NodeScript>().CurrentBlobOnNode;
		Run(2.2f);
		Assert.Equal("2", Board());
		// The same blob object is still on the node, so the spawn raised that blob rather than
		// replacing it.
		Assert.Same(l_blob, Find("Node0").GetComponent<NodeScript>().CurrentBlobOnNode);
	}

	[Fact]
	public void BombExplodesAnyBlobAndWaitsOnAnEmptyNode()
	{
		UserData.Current.IsBombTutorialDone = true;
		GameManagerScript l_game = Play(9);
		Tap("Node0");
		Run(0.7f);
		Press("BonusSlot2", "Bonus2SlotClick");
		Tap("Node1");
		Assert.Equal(Bonus.BONUS_TYPE.BOMB, l_game.CurrentBonus);

		Tap("Node2");
		Run(0.5f);
		Assert.Equal(". . . 1 1", Board());
		Assert.Equal(200 + 2 * 400, l_game.TotalScore);
		Assert.Equal(Bonus.BONUS_TYPE.NONE, l_game.CurrentBonus);
		// One bomb was spent, so the bomb slot's counter now reads 2.
		Assert.Equal(2, UserData.Current.Bonuses[1].Counter);
		Assert.Equal(1, l_game.ActionCount);
	}

	[Fact]
	public void MagnetPullsLinkedBlobsAndExplodesThemTogether()
	{
		UserData.Current.Bonuses[2] = new Bonus() { m_type = Bonus.BONUS_TYPE.MAGNET, Counter = 3 };
		GameManagerScript l_game = Play(16);
		Assert.Equal("2 . . 1 . 2 1 1", Board());
		Press("BonusSlot3", "Bonus3SlotClick");
		Tap("Node1");
		Run(0.5f);
		Assert.Equal(". 2 . 1 . 2 1 1", Board());

		Press("BonusSlot3", "Bonus3SlotClick");
		Tap("Node3");
		Run(0.7f);
		Assert.Equal(". 2 . . . 2 . 1", Board());
		Assert.Equal(400, l_game.TotalScore);
		Assert.Contains("ScorePopup(Clone) \"400\"", ScreenText);
		Assert.DoesNotContain("ScorePopup(Clone) \"200\"", ScreenText);

		Press("BonusSlot3", "Bonus3SlotClick");
		Tap("Node3");
		Assert.Equal(Bonus.BONUS_TYPE.MAGNET, l_game.CurrentBonus);
		// The magnet slot started at 3 and two pulls have used it, so it reads 1; the third tap,
		// on the now empty Node3, spends nothing and leaves the magnet selected.
		Assert.Equal(1, UserData.Current.Bonuses[2].Counter);
	}

	[Fact]
	public void TapsCountOnlyInGameWithNoPanelAndNoActionRunning()
	{
		// Level 9's bomb tutorial: only a bonus counts.
		Play(9, State.UITutorial);
		Tap("Node0");
		Assert.Equal("1 1 2 1 1", Board());

		GameManagerScript l_game = Play(6);
		// While paused, the tap on Node2 below does nothing; the board is read only after play
		// continues.
		Press("PauseButton", "PauseButtonClick");
		Tap("Node2");
		Run(0.5f);
		Press("PauseMenuPanel/ContinueButton", "ContinueButtonClick");
		Run(0.5f);
		Tap("Node2");
		// Refused while Node2's blobs travel.
		Tap("Node0");
		Run(0.7f);
		// Of the Node2 tap after Continue and the Node0 tap during the travel, only the first
		// counts.
		Assert.Equal(1, l_game.ActionCount);
		Assert.Equal("1 1 . 1 1", Board());
	}
}
