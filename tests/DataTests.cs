/*
 * Checks the player data rules (scores, unlocks, lives, spending and saving) and the shipped level
 * sheet, all without a scene. Reload clears the cached UserData and the in-memory PlayerPrefs
 * keys, so the next read comes from the prefs file. That lets a test edit a saved key, or check
 * that a value survives a save and a load.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	static UserData User { get { return UserData.Current; } }

	/// <summary>Drops the loaded player and the keys in memory: the next read comes from the file.</summary>
	static void Reload()
	{
		// Clears the private static m_current, so the next UserData.Current is built again from
		// the saved keys.
		typeof(UserData).GetField("m_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// Assigning the path to itself runs the setter, which nulls PlayerPrefs.m_data, so the
		// keys are read again from the file.
		Player.PrefsPath = Player.PrefsPath;
	}

	static void MoveLivesTimeBack(TimeSpan p_time)
	{
		// LivesTime holds a tick count as a string; subtracting ticks makes the stored moment
		// older, which acts like waiting that long.
		long l_ticks = long.Parse(PlayerPrefs.GetString("LivesTime"));
		PlayerPrefs.SetString("LivesTime", (l_ticks - p_time.Ticks).ToString());
		Reload();
	}

	[Fact]
	public void OnlyABetterScoreIsSyncedAndAWinUnlocksTheNextLevelUpToTheLast()
	{
		User.SetScore(0, 300);
		Assert.Equal(1, User.LastUnlockedLevel);
		Assert.Equal(1, SessionData.Current.NewLevelUnlocked);
		User.SetScore(0, 200);
		User.ScoresToSync.Clear();
		// 250 is lower than the stored 300, so the score is kept and nothing is queued for sync.
		User.SetScore(0, 250);
		Assert.Equal(300, User.GetScore(0));
		Assert.Empty(User.ScoresToSync);
		User.SetScore(0, 500);
		User.SetScore(0, 600);
		Assert.Equal(600, User.GetScore(0));
		// Two better scores on level 0 still leave a single entry, 0, in the sync list.
		Assert.Equal(new List<int> { 0 }, User.ScoresToSync);
		Assert.Equal(1, User.LastUnlockedLevel);

		int l_last = SessionData.Current.CurrentWorldLastLevelIndex;
		// Wins every level through the world's last; unlocking then stops at that last index.
		for (int i = 1; i <= l_last; i++)
			User.SetScore(i, 1);
		Assert.Equal(l_last, User.LastUnlockedLevel);
	}

	[Fact]
	public void LostLivesComeBackOneByOneWithTime()
	{
		User.RemoveLife();
		TimeSpan l_delay = TimeSpan.FromMinutes(DesignConstants.DELAY_BETWEEN_LIVES_IN_MINUTES);
		MoveLivesTimeBack(l_delay * 0.6);
		User.RemoveLife();
		MoveLivesTimeBack(l_delay * 0.6);
		// After the two shifts, the first loss is 1.2 delays old, so one life has come back and
		// the count is one under the maximum.
		Assert.Equal(DesignConstants.MAX_LIVES - 1, User.CurrentLives);
		Assert.InRange(User.TimeBeforeNewLife, l_delay * 0.7, l_delay * 0.8);

		// Ten delays is more than enough for every missing life, so the count is full and the
		// timer is zero.
		MoveLivesTimeBack(l_delay * 10);
		Assert.Equal(DesignConstants.MAX_LIVES, User.CurrentLives);
		Assert.Equal(TimeSpan.Zero, User.TimeBeforeNewLife);
	}

	[Fact]
	public void LivesStayBetweenZeroAndMax()
	{
		// Removes MAX_LIVES + 1 lives, one more than there are, to check that the count stops at
		// zero.
		for (int i = 0; i <= DesignConstants.MAX_LIVES; i++)
			User.RemoveLife();
		Assert.Equal(0, User.CurrentLives);
		User.AddLives(DesignConstants.MAX_LIVES + 1);
		Assert.Equal(DesignConstants.MAX_LIVES, User.CurrentLives);
	}

	[Fact]
	public void SpendingIsRefusedWhenShort()
	{
		// One bee more than the player owns is refused, and the count is left unchanged.
		Assert.False(User.TryUseBees(DesignConstants.BEES_START_AMOUNT + 1));
		Assert.Equal(DesignConstants.BEES_START_AMOUNT, User.BeesCount);
		Assert.True(User.TryUseBees(DesignConstants.BEES_START_AMOUNT));
		Assert.Equal(0, User.BeesCount);
	}

	[Fact]
	public void ProgressIsSavedAndLoadedBack()
	{
		User.AddBees(5);
		User.CoinCount = 7;
		User.IsBombTutorialDone = true;
		User.IsMagnetTutorialDone = true;
		User.UnlockPremiumMode();
		User.SetFacebookBonusCoinsGranted();
		User.Bonuses[1] = new Bonus() { m_type = Bonus.BONUS_TYPE.BOMB, Counter = 3 };
		User.SetScore(0, 250);
		User.RemoveLife();
		Reload();

		Assert.Equal(DesignConstants.BEES_START_AMOUNT + 5, User.BeesCount);
		Assert.Equal(7, User.CoinCount);
		Assert.True(User.IsBombTutorialDone && User.IsMagnetTutorialDone && User.IsPremium && User.FacebookLoginFreeBeesGranted);
		// These were never set in this test, so they check the loaded defaults: sound on, world 1
		// and an empty first bonus slot.
		Assert.True(User.IsMusicOn && User.IsSoundEffectOn);
		Assert.Equal(1, User.CurrentWorld);
		Assert.Null(User.Bonuses[0]);
		Assert.Equal(Bonus.BONUS_TYPE.BOMB, User.Bonuses[1].m_type);
		Assert.Equal(3, User.Bonuses[1].Counter);
		Assert.Equal(250, User.GetScore(0));
		Assert.Equal(new List<int> { 0 }, User.ScoresToSync);
		Assert.Equal(1, User.LastUnlockedLevel);
		Assert.Equal(DesignConstants.MAX_LIVES - 1, User.CurrentLives);
	}

	[Fact]
	public void TheShippedSheetHoldsTheLevelsTheCodeReads()
	{
		LevelData.Load();
		List<LevelData> l_levels = LevelData.Levels;
		Assert.True(l_levels.Count >= 30);
		HashSet<LevelData.LevelType> l_types = new HashSet<LevelData.LevelType>();
		bool l_teleport = false;
		for (int i = 0; i < l_levels.Count; i++)
		{
			l_types.Add(l_levels[i].LType);
			// Levels 0 through 20, the first 21, must use the NoSpawn rule.
			if (i <= 20)
				Assert.Equal(LevelData.SpecialRule.NoSpawn, l_levels[i].LevelSpecialRule);
			l_teleport |= l_levels[i].LinksData.Exists(l => l.m_type == LinkData.LINK_TYPE.TELEPORT);
			List<int> l_indexes = l_levels[i].NodesData.ConvertAll(n => n.Index);
			for (int j = 0; j < l_indexes.Count; j++)
				Assert.InRange(l_indexes[j], j == 0 ? 0 : l_indexes[j - 1] + 1, 34);
			foreach (LinkData l_link in l_levels[i].LinksData)
				Assert.True(l_indexes.Contains(l_link.StartNodeIndex) && l_indexes.Contains(l_link.EndNodeIndex));
		}
		Assert.True(l_teleport);
		Assert.Superset(l_types, new HashSet<LevelData.LevelType> { LevelData.LevelType.Clear, LevelData.LevelType.ActionLimited,
			LevelData.LevelType.TimeLimited, LevelData.LevelType.TargetToReach, LevelData.LevelType.VIP, LevelData.LevelType.Survival });

		// Level 9's third node must hold a blob of level 2 or more and have no links at all.
		NodeData l_bombTarget = l_levels[9].NodesData[2];
		Assert.True(l_bombTarget.BlobLevel >= 2);
		Assert.DoesNotContain(l_levels[9].LinksData, l => l.StartNodeIndex == l_bombTarget.Index || l.EndNodeIndex == l_bombTarget.Index);
		int l_magnetTarget = l_levels[15].NodesData[4].Index;
		Assert.Contains(l_levels[15].LinksData, l => l.StartNodeIndex == l_magnetTarget || l.EndNodeIndex == l_magnetTarget);
	}
}
