/*
 * Holds the game's tuning values as constants grouped by topic, plus BLOBS_SCORES, a list indexed
 * by blob level. For example, a level 3 blob is worth 800 points, and an index of 5 or more
 * throws. BLOBS_SCORES is static readonly, which fixes the list reference but leaves its items
 * changeable by any code holding it.
 */
using UnityEngine;
using System.Collections.Generic;


public class DesignConstants
{
	
	public const int PLAYABLE_LEVEL_COUNT	= 	119;
	public const string VERSION_NUMBER		=	"1.0.5";
	
	public const int DELAY_BETWEEN_LIVES_IN_MINUTES 	= 	20;
	public const int DELAY_BETWEEN_WORLDS_IN_MINUTES 	= 	60;
	
	public const int MAX_LIVES			= 		5;
	public const int SLOT_MACHINE_UNLOCK_LEVEL	= 	20;
	public const int MAGNET_UNLOCK_LEVEL = 15;
	public const int BOMB_UNLOCK_LEVEL = 9;
	public const int FEATURE_UNLOCK_LEVEL_POWER_UP = 9;
	
	public const int BEES_START_AMOUNT 			= 	80;
	public const int LUCKY_TOKENS_START_AMOUNT	=	5;
	
	public const int BEES_LOOT_SMALL		=	10;
	public const int BEES_LOOT_BIG		=	50;

	public const int BERRY_LOOT_SMALL		=	3;
	public const int BERRY_LOOT_BIG		=	10;

	public const int BONUS_LOOT_SMALL		= 	1;
	public const int BONUS_LOOT_BIG		= 	3;

	/// <summary>
	/// Prices and per-buy amounts are separate constants, so changing a price does not change how
	/// much a purchase grants.
	/// </summary>
	public const int LIVES_REFILL_PRICE			= 	24;
	public const int MOVES_PRICE			= 	12;
	public const int MORE_MOVES_PRICE		= 	18;
	public const int MORE_TIME_PRICE		= 	18;
	public const int SLOT_MACHINE_3_TOKEN_PRICE	= 	9;
	public const int SLOT_MACHINE_10_TOKEN_PRICE	= 	25;
	public const int SLOT_MACHINE_100_TOKEN_PRICE	= 	200;
	public const int BOMB_BONUS_PRICE	= 	32;
	public const int MAGNET_BONUS_PRICE = 18;
	public const int TICKET_FOR_NEXT_AREA_PRICE = 100;
	
	public const int MOVES_PACK_PER_BUY				=	1;
	public const int MORE_MOVES_PER_BUY				=	5;
	public const int MAGNET_PER_BUY				=	3;
	public const int BOMBS_PER_BUY				=	3;
	public const int TIME_PER_BUY				=	30;
	
	public const int ASK_FOR_RATE_FREQUENCY				=	5;
	
	public const int FEATURE_UNLOCK_LEVEL_BLOB_TOUCH	= 	0;
	public const int FEATURE_UNLOCK_LEVEL_BLOB_RESPAWN	= 	21;
	public const int FEATURE_UNLOCK_LEVEL_BLOB_UPGRADE1	= 	29;

	
	/// <summary>
	/// Points for an exploded blob, by its level.
	/// </summary>
	public static readonly List<int> 	BLOBS_SCORES						=	new List<int>(){0, 200, 400, 800, 2000};

	public const int FREE_BEES_FACEBOOK_LOGIN	= 	20;
	public const int FREE_BEES_FOR_RATING		= 	15;

	public const int MOVES_PER_PACK				= 	5;
	public const int EXTRA_ACTION_BONUS_SCORE	=	2000;
	public const int EXTRA_TIME_BONUS_SCORE		=	1000;

	public const int MIN_LEVEL_FOR_INTERSTICIAL_ADS			=	4;
	public const int TIME_BETWEEN_INSTERSTICIAL_ADS			=	8;

	public const int MIN_LEVEL_FOR_BANNER_AD			=	3;

	public const int MIN_LEVEL_FOR_RATE_MY_APP					=	10;

	/// <summary>
	/// Each berry party threshold has a jingle counterpart with an equal value; changing one leaves
	/// the other unchanged.
	/// </summary>
	public const int MIN_MOVES_LEFT_FOR_BERRY_PARTY				=	5;
	public const int MIN_MOVES_LEFT_FOR_BERRY_PARTY_JINGLE				=	5;
	public const int MIN_TIME_LEFT_FOR_BERRY_PARTY				=	10;
	public const int MIN_TIME_LEFT_FOR_BERRY_PARTY_JINGLE				=	10;
}
