/*
 * Holds the player's progress as one shared instance that loads lazily. Current calls Load, which
 * reads PlayerPrefs only the first time and uses default values when there is no "Bees" key. Every
 * method that changes a value refills lives first, where lives matter, and then calls Save, which
 * writes each value back under its own key. Lives come back without any timer: RefillLives
 * compares DateTime.Now with m_livesTime whenever lives are read or changed. SetScore also unlocks
 * the next level and reports it to SessionData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's progress, kept in PlayerPrefs with one key per value (lists comma-joined).
/// </summary>
public class UserData
{
	static UserData m_current;

	public static UserData Current
	{
		get
		{
			// After the first call Load returns at once, so each read of Current costs only a null
			// check.
			Load();
			return m_current;
		}
	}

	public int BeesCount { get; private set; }
	public int CoinCount;
	public int CurrentWorld { get; private set; }
	public int LastUnlockedLevel { get; set; }
	public bool IsMusicOn { get; private set; }
	public bool IsSoundEffectOn { get; private set; }
	public bool IsBombTutorialDone;
	public bool IsMagnetTutorialDone;
	public bool IsPremium { get; private set; }
	public bool FacebookLoginFreeBeesGranted { get; private set; }
	/// <summary>
	/// Slot 0 moves, 1 bombs, 2 magnets; null until GameManagerScript fills them.
	/// </summary>
	public Bonus[] Bonuses = new Bonus[3];
	/// <summary>
	/// Levels whose best score the game service hasn't received yet.
	/// </summary>
	public List<int> ScoresToSync = new List<int>();

	List<int> m_scores = new List<int>();
	int m_lives;
	/// <summary>
	/// When the count went below MAX_LIVES, moved on by each life won back.
	/// </summary>
	DateTime m_livesTime;

	static TimeSpan LifeDelay
	{
		get { return TimeSpan.FromMinutes(DesignConstants.DELAY_BETWEEN_LIVES_IN_MINUTES); }
	}

	public int CurrentLives
	{
		get
		{
			RefillLives();
			return m_lives;
		}
	}

	/// <summary>
	/// Time left before the next life, zero when the lives are full.
	/// </summary>
	public TimeSpan TimeBeforeNewLife
	{
		get
		{
			RefillLives();
			// Cannot go negative: below MAX_LIVES, RefillLives has just used up every full delay.
			// With a 30-minute delay and m_livesTime 10 minutes ago, 20 minutes are left.
			return m_lives >= DesignConstants.MAX_LIVES ? TimeSpan.Zero : m_livesTime + LifeDelay - DateTime.Now;
		}
	}

	void RefillLives()
	{
		// Adds one life for each full delay since m_livesTime. It moves m_livesTime on by exactly
		// that delay, not to now, so time already spent toward the next life is kept. With a
		// 30-minute delay, 70 minutes gone and two lives missing, two lives are added and
		// m_livesTime moves 60 minutes, leaving 10 minutes counted. At MAX_LIVES it stops and
		// leaves m_livesTime stale.
		while(m_lives < DesignConstants.MAX_LIVES && DateTime.Now - m_livesTime >= LifeDelay)
		{
			m_lives++;
			m_livesTime += LifeDelay;
		}
	}

	public void RemoveLife()
	{
		RefillLives();
		// The timer restarts from now only when lives were full. Below the maximum the running
		// timer is kept, so losing another life does not push back the life already on its way.
		if(m_lives == DesignConstants.MAX_LIVES)
		{
			m_livesTime = DateTime.Now;
		}
		// At zero the count stays at zero, but Save still runs.
		if(m_lives > 0)
		{
			m_lives--;
		}
		Save();
	}

	public void AddLives(int p_count)
	{
		RefillLives();
		// Capped at MAX_LIVES. m_livesTime is left alone, so below the cap the next life still
		// comes on the old schedule.
		m_lives = Mathf.Min(DesignConstants.MAX_LIVES, m_lives + p_count);
		Save();
	}

	public int GetScore(int p_level)
	{
		// A level never scored, including any index past the list, reads 0.
		return p_level < m_scores.Count ? m_scores[p_level] : 0;
	}

	/// <summary>
	/// Called on a victory: keeps the best score and unlocks the next level after the last
	/// unlocked one.
	/// </summary>
	public void SetScore(int p_level, int p_score)
	{
		// Only a strictly higher score is kept. The list is padded with zeros up to p_level so it
		// stays indexed by level, and a level is queued for sync only once.
		if(p_score > GetScore(p_level))
		{
			while(m_scores.Count <= p_level)
			{
				m_scores.Add(0);
			}
			m_scores[p_level] = p_score;
			if(!ScoresToSync.Contains(p_level))
			{
				ScoresToSync.Add(p_level);
			}
		}
		// Runs whether or not the score improved, but only when the furthest unlocked level is won
		// and it is not the world's last. With LastUnlockedLevel 4 and last index 9, winning level
		// 4 unlocks 5, while winning level 3 again unlocks nothing.
		if(p_level == LastUnlockedLevel && p_level < SessionData.Current.CurrentWorldLastLevelIndex)
		{
			LastUnlockedLevel++;
			SessionData.Current.NewLevelUnlocked = LastUnlockedLevel;
		}
		Save();
	}

	public bool TryUseBees(int p_count)
	{
		// A short balance spends and saves nothing.
		if(BeesCount < p_count)
		{
			return false;
		}
		BeesCount -= p_count;
		Save();
		return true;
	}

	public void AddBees(int p_count)
	{
		BeesCount += p_count;
		Save();
	}

	public void SetFacebookBonusCoinsGranted()
	{
		FacebookLoginFreeBeesGranted = true;
		Save();
	}

	public void UnlockPremiumMode()
	{
		IsPremium = true;
		Save();
	}

	/// <summary>
	/// Reads the save once, or makes a new player when there is none.
	/// </summary>
	public static void Load()
	{
		if(m_current != null)
		{
			return;
		}
		UserData l_data = new UserData();
		m_current = l_data;
		// Without the "Bees" key the defaults stand and nothing is written until the first Save.
		// m_livesTime stays DateTime.MinValue, which does not matter while lives are full.
		if(!PlayerPrefs.HasKey("Bees"))
		{
			l_data.BeesCount = DesignConstants.BEES_START_AMOUNT;
			l_data.CoinCount = DesignConstants.LUCKY_TOKENS_START_AMOUNT;
			l_data.m_lives = DesignConstants.MAX_LIVES;
			l_data.CurrentWorld = 1;
			l_data.IsMusicOn = true;
			l_data.IsSoundEffectOn = true;
			return;
		}
		l_data.BeesCount = PlayerPrefs.GetInt("Bees");
		l_data.CoinCount = PlayerPrefs.GetInt("Coins");
		l_data.m_lives = PlayerPrefs.GetInt("Lives");
		// Ticks are stored as a string because PlayerPrefs has no 64-bit integer setter.
		l_data.m_livesTime = new DateTime(long.Parse(PlayerPrefs.GetString("LivesTime")));
		l_data.CurrentWorld = PlayerPrefs.GetInt("World");
		l_data.LastUnlockedLevel = PlayerPrefs.GetInt("LastUnlockedLevel");
		l_data.IsMusicOn = PlayerPrefs.GetInt("Music") == 1;
		l_data.IsSoundEffectOn = PlayerPrefs.GetInt("SoundEffects") == 1;
		l_data.IsBombTutorialDone = PlayerPrefs.GetInt("BombTutorialDone") == 1;
		l_data.IsMagnetTutorialDone = PlayerPrefs.GetInt("MagnetTutorialDone") == 1;
		l_data.IsPremium = PlayerPrefs.GetInt("Premium") == 1;
		l_data.FacebookLoginFreeBeesGranted = PlayerPrefs.GetInt("FacebookBeesGranted") == 1;
		l_data.m_scores = ReadList("Scores");
		l_data.ScoresToSync = ReadList("ScoresToSync");
		for(int i = 0; i < l_data.Bonuses.Length; i++)
		{
			int l_type = PlayerPrefs.GetInt("Bonus" + i + "Type");
			// A type of -1 marks an empty slot, which is what Save writes for null.
			if(l_type >= 0)
			{
				l_data.Bonuses[i] = new Bonus(){m_type = (Bonus.BONUS_TYPE)l_type, Counter = PlayerPrefs.GetInt("Bonus" + i + "Counter")};
			}
		}
	}

	public static void Save()
	{
		UserData l_data = Current;
		PlayerPrefs.SetInt("Bees", l_data.BeesCount);
		PlayerPrefs.SetInt("Coins", l_data.CoinCount);
		PlayerPrefs.SetInt("Lives", l_data.m_lives);
		PlayerPrefs.SetString("LivesTime", l_data.m_livesTime.Ticks.ToString());
		PlayerPrefs.SetInt("World", l_data.CurrentWorld);
		PlayerPrefs.SetInt("LastUnlockedLevel", l_data.LastUnlockedLevel);
		PlayerPrefs.SetInt("Music", l_data.IsMusicOn ? 1 : 0);
		PlayerPrefs.SetInt("SoundEffects", l_data.IsSoundEffectOn ? 1 : 0);
		PlayerPrefs.SetInt("BombTutorialDone", l_data.IsBombTutorialDone ? 1 : 0);
		PlayerPrefs.SetInt("MagnetTutorialDone", l_data.IsMagnetTutorialDone ? 1 : 0);
		PlayerPrefs.SetInt("Premium", l_data.IsPremium ? 1 : 0);
		PlayerPrefs.SetInt("FacebookBeesGranted", l_data.FacebookLoginFreeBeesGranted ? 1 : 0);
		// The lists are comma-joined. ReadList drops empty entries, so an empty list comes back
		// empty.
		PlayerPrefs.SetString("Scores", string.Join(",", l_data.m_scores));
		PlayerPrefs.SetString("ScoresToSync", string.Join(",", l_data.ScoresToSync));
		for(int i = 0; i < l_data.Bonuses.Length; i++)
		{
			PlayerPrefs.SetInt("Bonus" + i + "Type", l_data.Bonuses[i] == null ? -1 : (int)l_data.Bonuses[i].m_type);
			PlayerPrefs.SetInt("Bonus" + i + "Counter", l_data.Bonuses[i] == null ? 0 : l_data.Bonuses[i].Counter);
		}
	}

	static List<int> ReadList(string p_key)
	{
		List<int> l_list = new List<int>();
		foreach(string l_value in PlayerPrefs.GetString(p_key).Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
		{
			l_list.Add(int.Parse(l_value));
		}
		return l_list;
	}
}
