/*
 * Sends gameplay, store and screen-view analytics through GoogleAnalytics.Client, and every public
 * method is a static wrapper that fills in a fixed category and action string plus a label built
 * from its arguments. Event methods call SendEventHit with category, action, label and a numeric
 * value, and pass -1 as the value wherever there is no score. View methods call SendScreenHit with
 * a single screen name. The class keeps no state, so calls can come in any order. BuyWorldUnlock
 * and each slot machine win method send two hits per call.
 */
using UnityEngine;
using System;

public class AnalyticManagerScript
{
	/// <summary>
	/// Category strings go in as the first argument of SendEventHit, and each event method pairs
	/// one of them with one ACTION_ string below. Renaming a string changes the value sent, so hits
	/// logged before and after the rename no longer share a name.
	/// </summary>
	private const string CATEGORY_PROGRESSION = "Progression";
	private const string CATEGORY_USER = "User";
	private const string CATEGORY_GAME_PURCHASE = "Game purchase";
	private const string CATEGORY_PURCHASE = "Purchase";
	private const string CATEGORY_SLOT_MACHINE = "Slot machine";
	private const string ACTION_PROGRESSION_LEVEL_COMPLETE = "Level complete";
	private const string ACTION_PROGRESSION_LEVEL_LOST = "Level lost";
	private const string ACTION_PROGRESSION_LEVEL_RETRY = "Level retry";
	private const string ACTION_PROGRESSION_WORLD_UNLOCK = "World unlock";
	private const string ACTION_USER_FACEBOOK_LOGIN = "Facebook login";
	private const string ACTION_USER_USE_BOMB = "Use bomb";
	private const string ACTION_USER_USE_MAGNET = "Use magnet";
	private const string ACTION_USER_USE_MOVES = "Use moves";
	private const string ACTION_GAME_PURCHASE_BOMBS = "Buy bombs";
	private const string ACTION_GAME_PURCHASE_MAGNETS = "Buy magnets";
	private const string ACTION_GAME_PURCHASE_LUCKY_COINS = "Buy lucky coins";
	private const string ACTION_GAME_PURCHASE_MOVES = "Buy moves";
	private const string ACTION_GAME_PURCHASE_MORE_MOVES = "Buy more moves";
	private const string ACTION_GAME_PURCHASE_MORE_TIME = "Buy more time";
	private const string ACTION_GAME_PURCHASE_WORLD_UNLOCK = "Buy World unlock";
	private const string ACTION_GAME_PURCHASE_LIVES_REFILL = "Buy lives";
	private const string ACTION_SLOT_MACHINE_WIN_SMALL_BEES = "Win small berry coins";
	private const string ACTION_SLOT_MACHINE_WIN_BIG_BEES = "Win big berry coins";
	private const string ACTION_SLOT_MACHINE_WIN_SMALL_MAGNET = "Win small magnets";
	private const string ACTION_SLOT_MACHINE_WIN_BIG_MAGNET = "Win big magnets";
	private const string ACTION_SLOT_MACHINE_WIN_SMALL_BOMB = "Win small bombs";
	private const string ACTION_SLOT_MACHINE_WIN_BIG_BOMB = "Win big bombs";
	private const string ACTION_SLOT_MACHINE_WIN_SMALL_LUCKY_COINS = "Win small lucky coins";
	private const string ACTION_SLOT_MACHINE_WIN_BIG_LUCKY_COINS = "Win big lucky coins";
	private const string ACTION_SLOT_MACHINE_WIN = "Win";
	private const string ACTION_SLOT_MACHINE_LOSE = "Lose";
	private const string ACTION_SLOT_MACHINE_PLAY = "Play";
	private const string ACTION_PURCHASE_BEES = "Buy berry coins";
	private const string ACTION_PURCHASE_PREMIUM = "Buy premium";

	/// <summary>
	/// Screen names for SendScreenHit; unlike the ACTION_ strings, they are sent without a
	/// category, label or value.
	/// </summary>
	private const string VIEW_ABOUT = "About";
	private const string VIEW_PURCHASE_BOMB = "Check bombs";
	private const string VIEW_PURCHASE_MAGNET = "Check magnets";
	private const string VIEW_PURCHASE_LUCKY_COINS = "Check lucky coins";
	private const string VIEW_PURCHASE_MOVES = "Check moves";
	private const string VIEW_PURCHASE_LIVES = "Check lives";
	private const string VIEW_PURCHASE_BEES = "Check berry coins";
	private const string VIEW_PURCHASE_PREMIUM = "Check premium";

	/// <summary>
	/// Level indexes arrive zero-based and appear one-based in the label, so index 0 becomes "Level
	/// 1" and index 11 becomes "Level 12". The score is the only value this class sends other than
	/// -1.
	/// </summary>
	public static void LevelCompleted (int p_levelIndex, int p_score)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_PROGRESSION, ACTION_PROGRESSION_LEVEL_COMPLETE, "Level " + (p_levelIndex + 1), p_score);
	}

	public static void LevelLost (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_PROGRESSION, ACTION_PROGRESSION_LEVEL_LOST, "Level " + (p_levelIndex + 1), -1);
	}

	public static void LevelRetry (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_PROGRESSION, ACTION_PROGRESSION_LEVEL_RETRY, "Level " + (p_levelIndex + 1), -1);
	}

	/// <summary>
	/// Uses the same +1 labelling as the level methods, applied to the last unlocked level, so a
	/// last unlocked index of 4 is logged under "Level 5".
	/// </summary>
	public static void FacebookLogin (int p_lastLevelUnlocked)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_USER, ACTION_USER_FACEBOOK_LOGIN, "Level " + (p_lastLevelUnlocked + 1), -1);
	}

	/// <summary>
	/// Unlike the level labels, the world index is sent as is with no +1, so index 2 gives the
	/// label "2".
	/// </summary>
	public static void WorldUnlocked (int p_worldIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_PROGRESSION, ACTION_PROGRESSION_WORLD_UNLOCK, p_worldIndex.ToString (), -1);
	}

	public static void UseBomb (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_USER, ACTION_USER_USE_BOMB, "Level " + (p_levelIndex + 1), -1);
	}

	public static void UseMagnet (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_USER, ACTION_USER_USE_MAGNET, "Level " + (p_levelIndex + 1), -1);
	}

	public static void UseMoves (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_USER, ACTION_USER_USE_MOVES, "Level " + (p_levelIndex + 1), -1);
	}

	public static void BuyMoreMoves (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_MORE_MOVES, "Level " + (p_levelIndex + 1), -1);
	}

	public static void BuyMoreTime (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_MORE_TIME, "Level " + (p_levelIndex + 1), -1);
	}

	public static void BuyMagnets (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_MAGNETS, "Level " + (p_levelIndex + 1), -1);
	}

	public static void BuyBombs (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_BOMBS, "Level " + (p_levelIndex + 1), -1);
	}

	public static void BuyMoves (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_MOVES, "Level " + (p_levelIndex + 1), -1);
	}

	/// <summary>
	/// The label is the coin amount rather than a level, so 10 becomes "10".
	/// </summary>
	public static void BuyLuckyCoins (int p_amount)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_LUCKY_COINS, p_amount.ToString (), -1);
	}

	/// <summary>
	/// Sends the purchase hit and then the progression unlock hit through WorldUnlocked, both
	/// labelled with the raw world index. Calling WorldUnlocked as well after this would log the
	/// unlock twice.
	/// </summary>
	public static void BuyWorldUnlock (int p_worldIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_WORLD_UNLOCK, p_worldIndex.ToString (), -1);
		WorldUnlocked (p_worldIndex);
	}

	public static void BuyLives (int p_levelIndex)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_GAME_PURCHASE, ACTION_GAME_PURCHASE_LIVES_REFILL, "Level " + (p_levelIndex + 1), -1);
	}

	public static void SlotMachineBeesSmallWin ()
	{
		// Every win method sends the generic "Win" action first and then one prize-specific
		// action, both with an empty label and -1. Each win therefore appears once under "Win" and
		// once under its prize.
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_SMALL_BEES, String.Empty, -1);
	}

	public static void SlotMachineBeesBigWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_BIG_BEES, String.Empty, -1);
	}

	public static void SlotMachineMagnetSmallWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_SMALL_MAGNET, String.Empty, -1);
	}

	public static void SlotMachineMagnetBigWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_BIG_MAGNET, String.Empty, -1);
	}

	public static void SlotMachineBombSmallWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_SMALL_BOMB, String.Empty, -1);
	}

	public static void SlotMachineBombBigWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_BIG_BOMB, String.Empty, -1);
	}

	public static void SlotMachineLuckyCoinsSmallWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_SMALL_LUCKY_COINS, String.Empty, -1);
	}

	public static void SlotMachineLuckyCoinsBigWin ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN, String.Empty, -1);
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_WIN_BIG_LUCKY_COINS, String.Empty, -1);
	}

	public static void SlotMachineLose ()
	{
		// Losses and plays send a single hit, with no generic companion as wins have.
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_LOSE, String.Empty, -1);
	}
	
	public static void SlotMachinePlay ()
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_SLOT_MACHINE, ACTION_SLOT_MACHINE_PLAY, String.Empty, -1);
	}

	public static void ViewPremiumOffer ()
	{
		// Screen hits carry only the name; no level or amount is attached.
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_PREMIUM);
	}

	public static void ViewAbout ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_ABOUT);
	}

	public static void ViewBombPurchase ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_BOMB);
	}

	public static void ViewMagnetPurchase ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_MAGNET);
	}

	public static void ViewBeesPurchase ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_BEES);
	}

	public static void ViewLuckyCoinsPurchase ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_LUCKY_COINS);
	}

	public static void ViewMovesPurchase ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_MOVES);
	}

	public static void ViewLivesPurchase ()
	{
		GoogleAnalytics.Client.SendScreenHit (VIEW_PURCHASE_LIVES);
	}

	/// <summary>
	/// The amount is a string and is passed straight through as the label; BuyBerryCoinsPanelScript
	/// passes the purchased item's name here.
	/// </summary>
	public static void PurchaseBerryCoins (String p_amount)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_PURCHASE, ACTION_PURCHASE_BEES, p_amount, -1);
	}

	public static void PurchasePremium (String p_offer)
	{
		GoogleAnalytics.Client.SendEventHit (CATEGORY_PURCHASE, ACTION_PURCHASE_PREMIUM, p_offer, -1);
	}
}
