/*
 * Checks the leaderboard's login, score sync and error handling against the game service file and
 * an HTTP proxy, then avatar caching, banner and interstitial rules, the debug scenes and buttons,
 * and the level editor. WinLevel0 brings the victory panel with its leaderboard, FriendAnn seeds a
 * friend and her score, and Offline switches HTTP traffic between an unreachable proxy and the
 * game service. The offline test restores the connection in a finally block, so later tests run
 * online.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using Xunit;

public class ServicesAndDebugTests : GameTest
{
	/// <summary>Level 0 won in the Game scene: the victory panel with its leaderboard.</summary>
	void WinLevel0()
	{
		Load("Game");
		Run(2);
		Press("TutorialButton", "TutorialPanelClick");
		Run(6);
		Tap("Node0");
		Run(8);
	}

	/// <summary>A friend of the player with a score of 900 on level 1, in the game service's file as a start reads it.</summary>
	static void FriendAnn()
	{
		// Ann's id is 2000; her 900 is stored under level key 1, and she has no friend links yet.
		FB.PlayerFriends = "2000:Ann";
		File.WriteAllText(Environment.GetEnvironmentVariable("GAMESERVICE_PATH"), "{\"friends\":{},\"scores\":{\"1\":{\"2000\":900}}}");
		GameService.Reset();
	}

	static void Offline(bool p_offline)
	{
		// Offline points the proxy at a local port where nothing answers; online points it at the
		// address GameService.Start returns.
		Environment.SetEnvironmentVariable("http_proxy", p_offline ? "http://127.0.0.1:1" : GameService.Start());
	}

	string Row(int p_row, string p_child)
	{
		return Find("Friend" + p_row + "/" + p_child).GetComponent<UILabel>().text;
	}

	[Fact]
	public void LeaderboardLogsInShowsFriendsScoresSendsScoresAndLogsOut()
	{
		FriendAnn();
		UserData.Current.SetScore(5, 700);
		WinLevel0();
		Assert.NotNull(Find("FacebookLoginPanel"));
		// The balance before login, to check the one-time reward of 20.
		int l_bees = UserData.Current.BeesCount;

		// The service sees each call of the chain once, the scores fetch queued by the user create's callback too.
		TextWriter l_console = Console.Out;
		StringWriter l_calls = new StringWriter();
		Console.SetOut(l_calls);
		Press("FacebookLoginButton", "FacebookLoginClick");
		Run(1);
		Console.SetOut(l_console);
		// Exactly one getScores line shows that the fetch was not sent twice.
		Assert.Single(l_calls.ToString().Split('\n'), p_line => p_line.StartsWith("GameService: getScores"));

		Assert.Equal(new[] { "Ann", "900", "Player", "400" }, new[] { Row(1, "Name"), Row(1, "Score"), Row(2, "Name"), Row(2, "Score") });
		Assert.Null(Find("Friend3"));
		Assert.NotNull(Find("Friend1/Avatar").GetComponent<UITexture>().mainTexture);
		Assert.Equal(l_bees + 20, UserData.Current.BeesCount);
		// The file now links player 1000 to Ann, adds 400 under key 1 and sends the pending 700 of
		// index 5 under key 6, so keys are level indexes plus one.
		Assert.Equal("{\"friends\":{\"1000\":[\"2000\"]},\"scores\":{\"1\":{\"2000\":900,\"1000\":400},\"6\":{\"1000\":700}}}",
			File.ReadAllText(Environment.GetEnvironmentVariable("GAMESERVICE_PATH")));
		Assert.Empty(UserData.Current.ScoresToSync);

		Press("LogoutButton", "FacebookLogoutClick");
		Assert.NotNull(Find("FacebookLoginPanel"));
		Assert.False(FB.IsLoggedIn);
		// A second login shows the rows again but pays no new reward.
		Press("FacebookLoginButton", "FacebookLoginClick");
		Run(1);
		Assert.NotNull(Find("Friend1"));
		Assert.Equal(l_bees + 20, UserData.Current.BeesCount);
	}

	[Fact]
	public void LeaderboardWaitsForThePingAndRetriesAfterAnError()
	{
		FriendAnn();
		try
		{
			Offline(true);
			WinLevel0();
			// Offline at the win, the panel shows the network error; a refresh once online brings
			// up the login panel.
			Assert.NotNull(Find("NetworkErrorIcon"));
			Offline(false);
			Press("RefreshNetworkButton", "RefreshNetworkClick");
			Assert.NotNull(Find("FacebookLoginPanel"));

			// The user create fails, then the scores fetch; no background send runs between the steps.
			UserData.Current.ScoresToSync.Clear();
			Offline(true);
			Press("FacebookLoginButton", "FacebookLoginClick");
			Run(1);
			Assert.NotNull(Find("ErrorIcon"));
			Offline(false);
			// Called without a frame, so the create is sent online and the fetch it leads to offline.
			Find("LeaderboardPanel").GetComponent<LeaderboardPanelScript>().RefreshErrorClick();
			Offline(true);
			Run(0.5f);
			// The failed fetch shows the error again.
			Assert.NotNull(Find("ErrorIcon"));

			Offline(false);
			// Online, the retry completes and Ann appears in row 1.
			Press("RefreshErrorButton", "RefreshErrorClick");
			Run(0.5f);
			Assert.Equal("Ann", Row(1, "Name"));

			// A later fetch that fails keeps the scores already shown.
			LeaderboardPanelScript l_board = Find("LeaderboardPanel").GetComponent<LeaderboardPanelScript>();
			Offline(true);
			// A fetch for player 1000 with no callback, sent offline.
			l_board.FriendsServices.GetScores("1000", null);
			Run(0.5f);
			// Redrawing after the failure still lists Ann.
			l_board.RefreshCurrentState();
			Assert.Equal("Ann", Row(1, "Name"));
		}
		finally
		{
			// Restores the connection even when an assertion fails.
			Offline(false);
		}
	}

	[Fact]
	public void AFailedFacebookScoresRequestStillAnswersItsCaller()
	{
		FacebookManagerScript.Init();
		bool l_answered = false;
		// The delegate runs before GetScores returns, even though the request fails.
		FacebookManagerScript.Instance.GetScores(3, delegate { l_answered = true; });
		Assert.True(l_answered);
	}

	[Fact]
	public void AvatarIsDownloadedSavedAndReadFromTheCacheForSixHours()
	{
		FB.IsLoggedIn = true;
		FacebookImageLoaderScript l_loader = new GameObject("Avatar").AddComponent<FacebookImageLoaderScript>();
		UITexture l_texture = l_loader.gameObject.AddComponent<UITexture>();
		string l_file = Path.Combine(Application.persistentDataPath, "2000_avatar");
		l_loader.LoadPicture("2000");
		Player.Frame();
		// The first load downloads the picture and saves it as <id>_avatar; the download here
		// matches the placeholder PNG in persistent data.
		Assert.Equal(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "facebook_placeholder.png")), File.ReadAllBytes(l_file));

		// Overwriting the cached file shows that the next load reads the cache: the texture
		// encodes back to those three bytes.
		File.WriteAllBytes(l_file, new byte[] { 1, 2, 3 });
		l_loader.LoadPicture("2000");
		Player.Frame();
		Assert.Equal(new byte[] { 1, 2, 3 }, l_texture.mainTexture.EncodeToPNG());

		DateTime l_old = DateTime.Now.AddHours(-7);
		// The save date is kept as Year|Month|Day|Hour; seven hours back is past the six-hour
		// limit, so the picture is downloaded again and is no longer 3 bytes.
		PlayerPrefs.SetString("2000_avatar_date", l_old.Year + "|" + l_old.Month + "|" + l_old.Day + "|" + l_old.Hour);
		l_loader.LoadPicture("2000");
		Player.Frame();
		Assert.NotEqual(3, l_texture.mainTexture.EncodeToPNG().Length);
	}

	[Fact]
	public void BannerIsShownFromLevel3AndHiddenForANonPremiumPlayerOnly()
	{
		SessionData.Current.CurrentlyPlayedLevelIndex = 3;
		Load("Game");
		Run(1.5f);
		// From level 3 one banner exists and is visible; going home hides it.
		Assert.True(Assert.Single(GoogleMobileAd.Banners).IsVisible);
		Press("GameManager", "GoHomeClick");
		Assert.False(GoogleMobileAd.Banners[0].IsVisible);

		UserData.Current.UnlockPremiumMode();
		Load("Game");
		Run(1.5f);
		// For a premium player no second banner is created; the list still holds the first.
		Assert.Single(GoogleMobileAd.Banners);
	}

	[Fact]
	public void InterstitialShowsFromLevel4EveryEightMinutesWhileNoPanelIsOpen()
	{
		// The last ad was nine minutes ago, past the eight-minute spacing.
		SessionData.Current.TimeOfLastIntersticialAd = DateTime.Now.AddMinutes(-9);
		Load("levelSelection1");
		Run(1.5f);
		// With no level won the map shows none.
		Assert.Equal(0, GoogleMobileAd.InterstitialsShown);

		for (int i = 0; i < 4; i++)
			UserData.Current.SetScore(i, 1000);
		Load("levelSelection1");
		// With four levels won, the open About panel holds the ad back, and closing it lets one
		// show.
		Press("AboutButton", "AboutClick");
		Run(1.5f);
		Assert.Equal(0, GoogleMobileAd.InterstitialsShown);
		Press("AboutPanel/CloseButton", "Hide");
		Run(1);
		Assert.Equal(1, GoogleMobileAd.InterstitialsShown);

		Load("levelSelection1");
		Run(1.5f);
		// Loading the map again shows no second ad so soon after the first.
		Assert.Equal(1, GoogleMobileAd.InterstitialsShown);
	}

	[Fact]
	public void DebugLanguageButtonCyclesAndLevelsButtonLoadsTheLevels()
	{
		// Cleared so that the splash scene has to load the levels.
		LevelData.Levels = null;
		Load("SplashScreen");
		Player.Frame();
		Assert.NotNull(LevelData.Levels);
		List<string> l_languages = new List<string>();
		for (int i = 0; i < 8; i++)
		{
			Press("DebugLangButton", "SwitchLang");
			l_languages.Add(Find("DebugLangButton").GetComponent<UILabel>().text);
		}
		// Eight presses go round the cycle back to English, and the active language follows the
		// label.
		Assert.Equal(new[] { "Italian", "Portuguese", "Spanish", "Finnish", "German", "Polish", "French", "English" }, l_languages);
		Assert.Equal("English", Localization.language);
	}

	[Fact]
	public void DebugScenesBlobViewerWrapsEyesFollowThePointerBillingShowsTheSphere()
	{
		Load("DebugBlobSprite");
		Player.Frame();
		// Prev from the first blob wraps to index 4, and Next wraps back to 0.
		Press("PrevButton", "PrevClick");
		Assert.Equal("4 Blob_4", Find("NameLabel").GetComponent<UILabel>().text + " " + Find("SpriteRight").GetComponent<SpriteRenderer>().sprite.name);
		Press("NextButton", "NextClick");
		Assert.Equal("0 Blob_0", Find("NameLabel").GetComponent<UILabel>().text + " " + Find("SpriteLeft").GetComponent<SpriteRenderer>().sprite.name);

		Load("DebugEyes");
		Player.Frame();
		Transform l_pupil = Find("PupilRight").transform;
		Vector3 l_rest = l_pupil.position;
		Player.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(3, 0, 0)), true);
		Player.Frame();
		// Pressing at x = 3 moves the pupil 0.2 units toward the pointer, to the right; releasing
		// returns it to rest.
		Assert.Equal(0.2f, Vector3.Distance(l_rest, l_pupil.position), 3);
		Assert.True(l_pupil.position.x > l_rest.x);
		Player.SetMouse(Vector3.zero, false);
		Player.Frame();
		Assert.Equal(l_rest, l_pupil.position);

		Load("AdTestUnibill");
		// The sphere appears within one second, not at load.
		Assert.Null(Find("Sphero"));
		Run(1);
		Assert.NotNull(Find("Sphero"));
	}

	[Fact]
	public void DebugIsCopiedToTheClipboardAndViewportFitsItsCorners()
	{
		PlayerPrefs.SetString("DEBUG", "debug log");
		Load("Game");
		Press("GameManager", "CopyDebugToClipboard");
		// The DEBUG preference is copied as it is.
		Assert.Equal("debug log", Player.Clipboard);

		Load("levelSelection1");
		Player.Frame();
		// Width: 6 / (20 × 640 / 960) = 6 / 13.33 = 0.45 of the screen; height: 10 / 20 = 0.5.
		Camera l_camera = Find("ViewportCamera").GetComponent<Camera>();
		// Corners 6 x 10 units apart under a camera showing 20 units over 640 x 960 pixels.
		Assert.Equal(new[] { 0.45f, 0.5f, 0.5f }, new[] { l_camera.rect.width, l_camera.rect.height, l_camera.orthographicSize });
	}

	[Fact]
	public void EditedLevelIsTestedWonCopiedAndBackInTheEditor()
	{
		// Nodes 10, 17, 24 and 3 are placed, then blobs go on 10 and 17.
		Load("LevelEditor");
		foreach (int l_cell in new[] { 10, 17, 24, 3 })
			Tap("EditorNode" + l_cell);
		// The third argument is the tool index passed to ToolClick.
		Press("BlobToolButton", "ToolClick", 2);
		Tap("EditorNode10");
		Tap("EditorNode17");
		Press("LinkToolButton", "ToolClick", 3);
		// Node 0 is off; 17-24 is removed from its other end and linked again from 24; 24-3 goes
		// with node 3.
		foreach (int l_cell in new[] { 10, 0, 17, 17, 24, 24, 17, 24, 17, 24, 3 })
			Tap("EditorNode" + l_cell);
		Press("NodeToolButton", "ToolClick", 0);
		Tap("EditorNode3");

		// Testing the level skips the tutorial, and one tap on node 0 wins it.
		Press("TestLevelButton", "TestLevelClick");
		Run(6);
		Assert.Null(Find("TutorialPanel"));
		Tap("Node0");
		Run(8);
		Assert.NotNull(Find("LevelVictoryPanel"));
		Press("GameManager", "CopyDebugToClipboard");
		// Three nodes and two links remain, matching the editor shown after BackToEditor.
		Assert.Equal("10;1;1;0#17;1;1;0#24;0;1;0+10;17;0;0|24;17;0;0", Player.Clipboard);

		Press("GameManager", "BackToEditor");
		// Off nodes are filtered out, leaving the three nodes, the blobs on 10 and 17, and links
		// 10-17 and 24-17.
		Assert.Equal(new[] { "EditorNode10 <Node>", "EditorBlob(Clone) <Blob_1>", "EditorNode17 <Node>", "EditorBlob(Clone) <Blob_1>", "EditorNode24 <Node>",
			"EditorLink(Clone) <Link> link 10 17", "EditorLink(Clone) <Link> link 24 17" },
			ScreenText.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Editor") && !l.EndsWith("<NodeOff>")));
	}

	[Fact]
	public void LevelsToggleOpensEveryLevelThenPutsTheLastUnlockedBack()
	{
		UserData.Current.SetScore(0, 1000);
		Load("SplashScreen");
		Player.Frame();

		Press("DebugLevelsButton", "ToggleLevelsUnlock");
		// With level 0 won, the toggle opens all 30 levels with index 29 last; toggling again
		// restores 2 and 1.
		Assert.Equal("30 29", Find("DebugLevelsButton").GetComponent<UILabel>().text + " " + UserData.Current.LastUnlockedLevel);
		Press("DebugLevelsButton", "ToggleLevelsUnlock");
		Assert.Equal("2 1", Find("DebugLevelsButton").GetComponent<UILabel>().text + " " + UserData.Current.LastUnlockedLevel);
	}
}
