/*
 * Drives the splash screen, the slot machine and the in-app stores, with billing through
 * Unibiller, whose Silent flag, approvals and recorded purchases decide each outcome. ToMap
 * reaches the map once Play appears, ToSlotMachine wins every level below the unlock level and
 * gives fresh bomb and magnet bonuses, and Spin fixes each reel's angle at its slowest so the stop
 * can be chosen. Results are read from labels, saved preferences and analytics hits counted by
 * action.
 */
using UnityEngine;
using Xunit;

public class StoreAndSplashTests : GameTest
{
	/// <summary>A new player starts the game and presses Play once billing is ready.</summary>
	void ToMap()
	{
		Program.Start();
		// Play appears between 0.7 and 1.1 seconds, once the intro has ended and billing is ready.
		Run(1.1f);
		Press("PlayButton", "GoToLevelSelection");
	}

	/// <summary>The slot machine, for a player at level 20 holding bombs and magnets.</summary>
	void ToSlotMachine()
	{
		for (int i = 0; i < DesignConstants.SLOT_MACHINE_UNLOCK_LEVEL; i++)
			UserData.Current.SetScore(i, 100);
		// Fresh bonuses, so the counters below count only what the spins pay.
		UserData.Current.Bonuses[1] = new Bonus { m_type = Bonus.BONUS_TYPE.BOMB };
		UserData.Current.Bonuses[2] = new Bonus { m_type = Bonus.BONUS_TYPE.MAGNET };
		Load("levelSelection1");
		Press("SlotMachineButton", "SlotMachineClick");
		Assert.Equal("SlotMachine", Player.CurrentScene);
		Run(0.1f);
	}

	/// <summary>A spin whose reels are turned to those angles as they reach their slowest.</summary>
	void Spin(float p_a0, float p_a1, float p_a2)
	{
		Press("SpinButton", "StartSlotMachineClick");
		BonusSlotMachineScript l_machine = Find("SlotMachine").GetComponent<BonusSlotMachineScript>();
		float[] l_angles = { p_a0, p_a1, p_a2 };
		for (int i = 0; i < 3; i++)
		{
			// Each reel is set to its angle and dropped to Min_Speed, so it stops on the section
			// at that angle.
			l_machine.Cylinders[i].transform.rotation = Quaternion.Euler(0, 0, l_angles[i]);
			l_machine.m_currentSpeed[i] = l_machine.Min_Speed;
		}
		Run(1);
	}

	int Hits(string p_action)
	{
		// Counts analytics hits with that action across the whole test.
		return GoogleAnalytics.Hits.FindAll(h => h.Action == p_action).Count;
	}

	string Label(string p_path)
	{
		return Find(p_path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void SplashShowsPlayOnceIntroEndsAndBillingIsReadyAndEscapeQuits()
	{
		Program.Start();
		Run(0.7f);
		Assert.Null(Find("PlayButton"));
		Run(0.4f);
		Assert.NotNull(Find("PlayButton"));
		Assert.Null(Find("LoadingIcon"));

		// Escape on the splash requests a quit.
		Player.PressKey(KeyCode.Escape);
		Player.Frame();
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void SplashWithoutBillingShowsLoadingIconUntilTimeOutThenPlayLoadsMap()
	{
		// Silent billing never answers, so Play waits for the timeout.
		Unibiller.Silent = true;
		Program.Start();
		Run(1.1f);
		Assert.NotNull(Find("LoadingIcon"));
		Assert.Null(Find("PlayButton"));

		Run(2);
		Assert.NotNull(Find("PlayButton"));
		Assert.Null(Find("LoadingIcon"));
		// Called directly: the loading panel appears at once, and the map loads on the next frame.
		Find("Main Camera").GetComponent<SplashScreenManagerScript>().GoToLevelSelection();
		Assert.NotNull(Find("LoadingPanel"));
		Player.Frame();
		Assert.Equal("levelSelection1", Player.CurrentScene);
	}

	[Fact]
	public void SlotMachineSpinCostsATokenStopsOnSymbolsAndGoesBack()
	{
		ToSlotMachine();
		Press("SpinButton", "StartSlotMachineClick");
		// A spin costs one of five tokens, and both the label and the saved Coins value show 4.
		Assert.Equal("4", Label("MoneyCounterLabel"));
		Assert.Equal(4, PlayerPrefs.GetInt("Coins"));

		Run(10);
		BonusSlotMachineScript l_machine = Find("SlotMachine").GetComponent<BonusSlotMachineScript>();
		Assert.False(l_machine.IsSpinning);
		foreach (GameObject l_reel in l_machine.Cylinders)
			Assert.True(l_reel.transform.rotation.eulerAngles.z % l_machine.Section_Angle < 1);
		Assert.Equal(1, Hits("Lose") + Hits("Win"));

		Press("BackButton", "GoBack");
		Assert.Equal("levelSelection1", Player.CurrentScene);
	}

	[Fact]
	public void SlotMachinePaysThreeAlikeBigAndAdjacentPairSmallAndLosesOnSquirrelsOrNoPair()
	{
		ToSlotMachine();
		// Three alike pay 3 bombs.
		Spin(180.5f, 180.5f, 180.5f);
		Assert.Equal(3, UserData.Current.Bonuses[1].Counter);
		Assert.Equal("You won 3 Bombs!", Label("WonPanel/Description"));
		Press("OkButton", "HideLootsAndConfetti");
		Run(0.5f);

		// An adjacent pair pays 3 tokens: 5 less two spins is 3, plus 3 is 6.
		Spin(225.5f, 0.5f, 135.5f);
		Assert.Equal(3 + 3, UserData.Current.CoinCount);
		Press("OkButton", "HideLootsAndConfetti");
		Run(0.5f);

		// Another pair pays 1 magnet.
		Spin(45.5f, 315.5f, 135.5f);
		Assert.Equal(1, UserData.Current.Bonuses[2].Counter);
		Press("OkButton", "HideLootsAndConfetti");
		Run(0.5f);

		// Two losing spins follow; tokens go 6, 5, 4, 3 over the last three spins, so 3 are saved.
		Spin(45.5f, 270.5f, 45.5f);
		Spin(90.5f, 135.5f, 90.5f);
		Assert.Equal(2, Hits("Lose"));
		Assert.Equal(3, Hits("Win"));
		Assert.Null(Find("WonPanel"));
		Assert.Equal(3, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void SlotMachineRefusesASpinWithoutTokensAndSellsTokensForBerryCoins()
	{
		ToSlotMachine();
		UserData.Current.CoinCount = 0;
		// With no tokens the spin is refused and no Play hit is sent.
		Press("SpinButton", "StartSlotMachineClick");
		Run(0.5f);
		Assert.Equal(0, Hits("Play"));
		Press("GetMoreButton", "GetMoreSilverCoinsClick");
		Run(0.5f);
		string[] l_buys = { "Buy1", "Buy2", "Buy3" };
		int[] l_coins = { 3, 13, 13 };
		int[] l_bees = { 71, 46, 46 };
		// Buy1 gives 3 tokens leaving 71 berry coins, Buy2 gives 10 more for 25 (71 to 46), and
		// Buy3 is refused at 46, changing neither count.
		for (int i = 0; i < 3; i++)
		{
			if (i > 0)
			{
				Press("AddCoinButton", "AddCoinClick");
				Run(0.5f);
			}
			Press("LuckyCoinsItem" + (i + 1), l_buys[i]);
			Run(0.5f);
			Assert.Equal(l_coins[i], UserData.Current.CoinCount);
			Assert.Equal(l_bees[i], UserData.Current.BeesCount);
		}
		Assert.NotNull(Find("NotEnoughBerryCoinsPanel"));

		// Topping up to exactly 200 lets Buy3 through: 100 tokens (13 to 113) for all 200 berry
		// coins.
		UserData.Current.AddBees(200 - 46);
		Press("AddCoinButton", "AddCoinClick");
		Run(0.5f);
		Press("LuckyCoinsItem3", "Buy3");
		Assert.Equal(113, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("Bees"));
	}

	[Fact]
	public void BerryCoinShopShowsPricesAndAnUnpaidPurchaseShowsTheErrorPanel()
	{
		ToMap();
		Press("BuyBerryCoinsButton", "BuyBerryCoinsClick");
		Run(0.5f);
		string[] l_prices = { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99" };
		for (int i = 0; i < 5; i++)
			Assert.Equal(l_prices[i], Label("BerryCoinsItem" + (i + 1) + "/Price"));

		// An unpaid purchase shows the error panel, and the berry coin balance stays at 80.
		Press("BerryCoinsItem2", "Buy2");
		Run(1);
		Assert.NotNull(Find("BerryCoinsErrorPanel"));
		Assert.Null(Find("BerryCoinsSuccessPanel"));
		Assert.Equal(80, UserData.Current.BeesCount);
	}

	[Fact]
	public void BerryCoinShopRetriesBillingAfterTimeOut()
	{
		Unibiller.Silent = true;
		Load("levelSelection1");
		Press("BuyBerryCoinsButton", "BuyBerryCoinsClick");
		// Silent billing times out within 5.1 seconds with no items shown.
		Run(5.1f);
		Assert.Null(Find("BerryCoinsItem1"));

		Unibiller.Silent = false;
		// Retrying once billing answers brings the items and removes the retry button.
		Press("RetryButton", "RetryUnibillInit");
		Run(1);
		Assert.Null(Find("RetryButton"));
		Assert.Equal("$0.99", Label("BerryCoinsItem1/Price"));
	}

	[Fact]
	public void PremiumShowsPricesAfterEachRefusedUnpaidPurchaseAndUnlocksOnAPaidOne()
	{
		ToMap();
		Press("GoPremiumButton", "GoPremiumClick");
		Run(0.5f);
		string[] l_prices = { "$2.99", "$4.99", "$9.99" };
		// Each refused purchase shows the error panel and keeps the prices; Hide closes the panel
		// before the next try.
		for (int l_try = 0; l_try < 2; l_try++)
		{
			Press("PremiumItem1", "Buy1");
			Run(1);
			Assert.NotNull(Find("PremiumErrorPanel"));
			Assert.False(UserData.Current.IsPremium);
			for (int i = 0; i < 3; i++)
				Assert.Equal(l_prices[i], Label("PremiumItem" + (i + 1) + "/Price"));
			Press("PremiumErrorPanel", "Hide");
			Run(0.5f);
		}

		// Only the next purchase is approved; it unlocks premium, saves it and hides the lives.
		Unibiller.ApproveNextPurchase();
		Press("PremiumItem2", "Buy2");
		Run(1);
		Assert.NotNull(Find("PremiumSuccessPanel"));
		Assert.Equal(1, PlayerPrefs.GetInt("Premium"));
		Assert.Null(Find("LivesCounter"));
	}

	[Fact]
	public void PremiumFoundAmongPreviousPurchasesUnlocks()
	{
		ToMap();
		// A recorded earlier purchase is found when the panel opens, and the panel then shows no
		// items.
		Unibiller.RecordPurchase("premium.gold");
		Press("GoPremiumButton", "GoPremiumClick");
		Assert.True(UserData.Current.IsPremium);
		Assert.Equal("You are now premium!", Label("GoPremiumPanel/DescriptionLabel"));
		Assert.Null(Find("PremiumItem1"));
		Assert.Null(Find("LivesCounter"));
	}

	[Fact]
	public void AboutShowsCreditsAndVersionAndOpensThePages()
	{
		Load("levelSelection1");
		Press("AboutButton", "AboutClick");
		Run(0.5f);
		Assert.Contains("[u]Programming[/u]", Label("AboutTextLabel"));
		Assert.EndsWith(" v1.0.5", Label("VersionNumber"));
		Assert.Contains(GoogleAnalytics.Hits, h => h.Screen == "About");
		// Both presses open URLs, in press order.
		Press("FacebookButton", "FacebookClick");
		Press("ContactButton", "ContactClick");
		Assert.Equal("https://www.facebook.com/ExampleStudioPage", Player.OpenedUrls[0]);
		Assert.Matches("^mailto:support@studio.example\\?subject=.+ Unknown 1.0.5$", Player.OpenedUrls[1]);
	}
}
