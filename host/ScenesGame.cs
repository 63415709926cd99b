/*
 * Builds the level scene and the slot machine scene. Game makes three cameras, the backgrounds,
 * and one GameManager object holding the manager and its helper scripts. It then fills the hidden
 * Prefabs holder with the node, link, blob and effect prefabs. Hud and Panels then build the UI
 * under the root and store each widget in a GameManagerScript field or a panel script field.
 * Title, Objective, BuyThings and Leaderboard are shared builders for repeated panel parts.
 * Objects used by several scripts, such as the star explosion effect, are made once and passed
 * down.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The level scene: GameManagerScript with its prefabs, cameras and backgrounds, the HUD and
	/// every panel it names. Values keep each phase of a level to a second or two.
	/// </summary>
	public static void Game()
	{
		// All three cameras use size 420, but only Main Camera gets the MainCamera tag. The
		// background camera alone gets an Animator.
		Camera l_background = Cam("BackgroundCamera", false, 420);
		Add<Animator>(l_background.gameObject);
		Camera l_static = Cam("StaticBackgroundCamera", false, 420);
		Cam("Main Camera", true, 420);
		GameObject l_world = Picture("WorldBackground", null, "WorldBackground");
		GameObject l_board = Obj("BoardBackground", null);
		// The music source is on the board object itself, and the board's picture is a child of
		// it.
		Add<AudioSource>(l_board).clip = Clip("GameMusic");
		Picture("BoardBackgroundSprite", l_board, "BoardBackground");

		GameObject l_managerObject = Obj("GameManager", null);
		GameManagerScript l_game = Add<GameManagerScript>(l_managerObject);
		Add<SoundEffectManagerScript>(l_managerObject);
		Add<AudioSource>(l_managerObject);
		PeriodicEffectScript l_periodic = Add<PeriodicEffectScript>(l_managerObject);
		// The effect this period applies to is assigned further down, once the effect prefabs
		// exist.
		l_periodic.Period = 3;
		BerryPartyManagerScript l_party = Add<BerryPartyManagerScript>(l_managerObject);
		l_party.StepDelay = 0.05f;
		l_party.PartyJingle = Clip("PartyJingle");

		l_game.BackgroundCamera = l_background.gameObject;
		l_game.StaticBackgroundCamera = l_static.gameObject;
		l_game.WorldBackground = l_world;
		l_game.BoardBackground = l_board;
		// GameAreaSize 500 x 700 divided by NodeGridSize 5 x 7 gives 100 units per cell. This
		// equals BoardBackgroundSideSize and the level editor's node spacing.
		l_game.BoardBackgroundSideSize = 100;
		l_game.BoardGameBorderMargin = 0.5f;
		l_game.GameAreaSize = new Vector2(500, 700);
		l_game.NodeGridSize = new Vector2(5, 7);
		l_game.Spawn_Frequency = 2;
		// These three durations are doubles, unlike the other timings.
		l_game.BACKGROUND_POPUP_DURATION = 0.3;
		l_game.NODES_POPUP_DURATION = 0.6;
		l_game.LINKS_POPUP_DURATION = 0.3;
		l_game.VIPOutroDelayDuration = 1;
		l_game.SafetyBlobDelay = 2;
		l_game.LevelStartJingle = Clip("LevelStart");
		l_game.LevelWinJingle = Clip("LevelWin");
		l_game.LevelLoseJingle = Clip("LevelLose");
		l_game.SquirrelChewSound = Clip("SquirrelChew");
		l_game.NodePopupSound = Clip("NodePopup");
		l_game.PurchaseSound = Clip("Purchase");
		// Each sound list holds a single clip.
		l_game.BlobsCollideSounds = new List<AudioClip> { Clip("BlobsCollide") };
		l_game.Combo2XSounds = new List<AudioClip> { Clip("Combo2X") };
		l_game.Combo3XSounds = new List<AudioClip> { Clip("Combo3X") };
		l_game.Combo4XSounds = new List<AudioClip> { Clip("Combo4X") };

		GameObject l_prefabs = Prefabs();
		// The Node tag is set on the prefab root, and its SubNode child gets its own tag below.
		GameObject l_node = Obj("Node", l_prefabs, 0, 0, "Node");
		NodeScript l_nodeScript = Add<NodeScript>(l_node);
		GameObject l_subNode = Picture("SubNode", l_node, "Node");
		// Tagging it SubNode makes ScreenText skip this picture, and the squirrel and target mark
		// placed under it.
		l_subNode.tag = "SubNode";
		l_nodeScript.NodeSprite = l_subNode.GetComponent<SpriteRenderer>();
		l_nodeScript.VIPSquirrel = Picture("VIPSquirrel", l_subNode, "Squirrel");
		l_nodeScript.TargetMark = Picture("TargetMark", l_subNode, "Target");
		// A node can use one of three teleport colours: blue, green and magenta.
		l_nodeScript.TeleportColors = new List<Color> { new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 0, 1) };
		l_game.NodePrefab = l_node;
		l_game.LinkPrefab = Picture("Link", l_prefabs, "Link");
		// Tags are set after Picture, whose Obj call tags objects "Untagged".
		l_game.LinkPrefab.tag = "Link";
		Add<LinkScript>(l_game.LinkPrefab);
		// One spawn effect prefab is shared by every blob prefab.
		GameObject l_spawnEffect = Effect("SpawnEffect", l_prefabs, 0.5f);
		l_game.BlobPrefabs = new List<GameObject>();
		// Blob prefabs Blob0 to Blob4 use sprites Blob_0 to Blob_4, with m_level equal to i. So
		// the index in BlobPrefabs is also the blob's level.
		for (int i = 0; i <= 4; i++)
		{
			GameObject l_blob = Picture("Blob" + i, l_prefabs, "Blob_" + i);
			l_blob.tag = "Blob";
			BlobScript l_blobScript = Add<BlobScript>(l_blob);
			l_blobScript.m_level = i;
			l_blobScript.SpawnEffect = l_spawnEffect;
			l_game.BlobPrefabs.Add(l_blob);
		}
		l_game.NodePopupEffectPrefab = Effect("NodePopupEffect", l_prefabs, 0.5f);
		// This lifetime is 1 second, while the other effects last 0.5 seconds.
		l_periodic.Effect = Effect("PeriodicEffect", l_prefabs, 1);
		GameObject l_starEffect = Effect("StarExplodeEffect", l_prefabs, 0.5f);

		GameObject l_ui = UiRoot();
		// The HUD and the victory panel's star counter receive the same star effect prefab.
		Hud(l_game, l_ui, l_prefabs, l_starEffect);
		Panels(l_game, l_ui, l_starEffect);
	}

	static void Hud(GameManagerScript p_game, GameObject p_ui, GameObject p_prefabs, GameObject p_starEffect)
	{
		// The HUD is active from the start, unlike the panels built by Panel.
		GameObject l_object = Obj("InGameUIPanel", p_ui);
		InGameUIPanelScript l_hud = Add<InGameUIPanelScript>(l_object);
		p_game.InGameUIPanel = l_object;
		l_hud.HudRoot = Obj("HudRoot", l_object);
		l_hud.PauseButton = Button("PauseButton", l_hud.HudRoot);
		// The no-spawn icon starts hidden inside HudRoot.
		l_hud.NoSpawnIcon = Hidden(Ui("NoSpawnIcon", l_hud.HudRoot, "NoSpawn"));

		GameObject l_holderObject = Obj("PowerUpHolder", l_hud.HudRoot);
		PowerUpHolderScript l_holder = Add<PowerUpHolderScript>(l_holderObject);
		l_holder.BonusSlots = new GameObject[3];
		// BonusSlot1 to BonusSlot3 are buttons. Each holds a disabled TweenScale, a SlotSprite
		// with a disabled TweenAlpha, a hidden Bonus sprite, and an AddButton object carrying a
		// Count label.
		for (int i = 0; i < 3; i++)
		{
			GameObject l_slot = Button("BonusSlot" + (i + 1), l_holderObject);
			Add<TweenScale>(l_slot).enabled = false;
			Add<TweenAlpha>(Ui("SlotSprite", l_slot, "Slot")).enabled = false;
			Hidden(Ui("Bonus", l_slot, "None"));
			Text("Count", Obj("AddButton", l_slot));
			l_holder.BonusSlots[i] = l_slot;
		}
		// One slot sprite name per slot; all three are "Slot".
		l_holder.SlotSpriteNames = new string[] { "Slot", "Slot", "Slot" };
		// Index 0 is "None", the same sprite the hidden Bonus children start with.
		l_holder.BonusesSpritesNames = new List<string> { "None", "Moves", "Bomb", "Magnet" };
		// A lifetime of 0 means copies of the selection effect stay until removed.
		l_holder.SlotSelectedEffect = Effect("SlotSelectedEffect", p_prefabs, 0);
		l_holder.FxHolder = Obj("FxHolder", l_holderObject);
		l_holder.EmptyColor = new Color(0.5f, 0.5f, 0.5f);
		l_holder.SelectedColor = new Color(1, 0.9f, 0.3f);
		l_hud.PowerUpHolder = l_holder;
		// The bomb tutorial points at the second slot (index 1) and the magnet tutorial at the
		// third (index 2).
		p_game.TutorialBombStep1Target = l_holder.BonusSlots[1];
		p_game.TutorialMagnetStep1Target = l_holder.BonusSlots[2];

		// The gauge turns from 0 down to -180 degrees; FillSpeed stays under the 180 degrees
		// StarFillerScript's wrap check needs.
		l_hud.StarPanel = Obj("StarPanel", l_object);
		GameObject l_fillerObject = Obj("StarFiller", l_hud.StarPanel);
		StarFillerScript l_filler = Add<StarFillerScript>(l_fillerObject);
		// The filler sprite is a child of the StarFiller object, not the object itself.
		l_filler.StarFiller = Ui("Filler", l_fillerObject, "StarFiller");
		l_filler.Stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
			l_filler.Stars[i] = Hidden(Ui("Star" + (i + 1), l_fillerObject, "Star"));
		l_filler.EmptyAngle = 0;
		l_filler.FullAngle = -180;
		// One angle per star, between EmptyAngle and FullAngle, in the order the gauge reaches
		// them; the last is one degree short of -180.
		l_filler.StarsAngle = new float[] { -60, -120, -179 };
		l_filler.FillSpeed = 150;
		l_filler.StarExplodeEffect = p_starEffect;
		l_hud.StarFiller = l_filler;
		// The score label starts at "0", and only its UILabel is stored.
		l_hud.ScoreLabel = Text("ScoreLabel", l_hud.StarPanel, "0").GetComponent<UILabel>();
		l_hud.LimitCounter = Obj("LimitCounter", l_hud.StarPanel);
		l_hud.LimitTitleLabel = Text("LimitTitle", l_hud.LimitCounter).GetComponent<UILabel>();
		l_hud.LimitValueLabel = Text("LimitValue", l_hud.LimitCounter).GetComponent<UILabel>();
		l_hud.NoLimit = Ui("NoLimit", l_hud.StarPanel, "NoLimit");

		ScoreUIManagerScript l_scores = Add<ScoreUIManagerScript>(Obj("ScoreUIManager", l_object));
		l_scores.SCORE_VERTICAL_OFFSET = 20;
		l_scores.COMBO_VERTICAL_OFFSET = 60;
		// The score and combo popups are prefabs under Prefabs. The score popup fades to alpha 0
		// over 0.8 seconds; the combo popup grows to 1.5 times its size over 0.8 seconds.
		GameObject l_scorePopup = Text("ScorePopup", p_prefabs);
		TweenAlpha l_fade = Add<TweenAlpha>(l_scorePopup);
		l_fade.to = 0;
		l_fade.duration = 0.8f;
		// The ScoreLabelScript is added inline, so the finish delegate targets the component on
		// this same popup.
		l_fade.onFinished.Add(new EventDelegate(Add<ScoreLabelScript>(l_scorePopup).ScoreAnimationOver));
		l_scores.ScoreLabelPrefab = l_scorePopup;
		GameObject l_comboPopup = Text("ComboPopup", p_prefabs);
		TweenScale l_grow = Add<TweenScale>(l_comboPopup);
		l_grow.to = new Vector3(1.5f, 1.5f, 1.5f);
		l_grow.duration = 0.8f;
		l_grow.onFinished.Add(new EventDelegate(Add<ScoreLabelScript>(l_comboPopup).ScoreAnimationOver));
		l_scores.ComboLabelPrefab = l_comboPopup;
		l_hud.ScoreUIManager = l_scores;

		// The arrow starts hidden; its script is stored rather than its object.
		l_hud.TutorialArrow = Add<TutorialArrowScript>(Hidden(Ui("TutorialArrow", l_object, "Arrow")));
		// This banner belongs to the HUD and is separate from the map scene's AdBanner.
		l_hud.AdBanner = Add<AdBannerManagerScript>(Obj("AdBanner", l_object));
	}

	static void Panels(GameManagerScript p_game, GameObject p_ui, GameObject p_starEffect)
	{
		LevelBriefPanelScript l_brief = Panel<LevelBriefPanelScript>("LevelBriefPanel", p_ui);
		l_brief.DisplayDuration = 1;
		l_brief.LevelLabel = Text("LevelLabel", l_brief.gameObject).GetComponent<UILabel>();
		l_brief.Objective = Objective("Objective", l_brief.gameObject);
		p_game.LevelBriefPanel = l_brief.gameObject;

		// The label, sprite and button here are not stored in any field; scripts or press reach
		// them by name.
		GameObject l_panel = Panel<TutorialPanelScript>("TutorialPanel", p_ui).gameObject;
		Text("Label", l_panel);
		Ui("Sprite", l_panel, "");
		Button("TutorialButton", l_panel);
		p_game.TutorialPanel = l_panel;

		// The complete panel is built without Panel. It has no panel script and no TweenScale, and
		// it slides down from y 800 over 0.5 seconds. When the slide finishes, OutroCompleted is
		// called on the game manager.
		GameObject l_complete = Hidden(Ui("LevelCompletePanel", p_ui, "LevelComplete"));
		TweenPosition l_slide = Add<TweenPosition>(l_complete);
		l_slide.from = new Vector3(0, 800, 0);
		l_slide.duration = 0.5f;
		l_slide.enabled = false;
		l_slide.onFinished.Add(new EventDelegate(p_game.OutroCompleted));
		Text("Title", l_complete, "Level complete");
		p_game.LevelCompletePanel = l_complete;

		LevelVictoryPanelScript l_victory = Panel<LevelVictoryPanelScript>("LevelVictoryPanel", p_ui);
		l_panel = l_victory.gameObject;
		// TitleLabel reuses the Title label that Panel made rather than creating a new one.
		l_victory.TitleLabel = Title(l_panel);
		l_victory.TitleShadowLabel = Text("TitleShadow", l_panel);
		l_victory.ScoreLabelObject = Text("Score", l_panel);
		l_victory.SCORE_DISPLAY_DURATION = 1;
		l_victory.StarCounter = Obj("StarCounter", l_panel);
		StarCounterInPanelScript l_stars = Add<StarCounterInPanelScript>(l_victory.StarCounter);
		l_stars.StarsObjects = new GameObject[3];
		for (int i = 0; i < 3; i++)
			l_stars.StarsObjects[i] = Hidden(Ui("Star" + (i + 1), l_victory.StarCounter, "Star"));
		l_stars.StarExplodeEffect = p_starEffect;
		l_stars.StarSound = Clip("Star");
		Button("NextButton", l_panel);
		Button("RestartButton", l_panel);
		Button("HomeButton", l_panel);
		// The leaderboard is nested inside the victory panel, so it cannot be found while that
		// panel is hidden.
		l_victory.LeaderboardPanel = Leaderboard(l_panel);
		p_game.LevelVictoryPanel = l_panel;

		LevelLostPanelScript l_lost = Panel<LevelLostPanelScript>("LevelLostPanel", p_ui);
		l_panel = l_lost.gameObject;
		l_lost.TitleLabel = Title(l_panel);
		l_lost.TitleShadowLabel = Text("TitleShadow", l_panel);
		l_lost.LostReasonLabel = Text("LostReason", l_panel);
		// This label is created with fixed text and is not stored in any field.
		Text("LostLifeLabel", l_panel, "-1 life");
		Button("RetryButton", l_panel);
		Button("HomeButton", l_panel);
		p_game.LevelLostPanel = l_panel;

		OutOfLimitsPanelScript l_out = Panel<OutOfLimitsPanelScript>("OutOfLimitsPanel", p_ui);
		l_panel = l_out.gameObject;
		l_out.TitleLabel = Title(l_panel);
		l_out.TitleShadowLabel = Text("TitleShadow", l_panel);
		l_out.ContentLabel = Text("Content", l_panel);
		l_out.GetMoreLabel = Text("GetMore", l_panel);
		l_out.ValueLabel = Text("Value", l_panel);
		l_out.CreditLabel = Text("Credit", l_panel);
		Button("BuyMoreButton", l_panel);
		Button("ResignButton", l_panel);
		p_game.OutOfLimitsPanel = l_panel;

		PausePanelScript l_pause = Panel<PausePanelScript>("PauseMenuPanel", p_ui);
		l_panel = l_pause.gameObject;
		l_pause.LevelLabel = Text("LevelLabel", l_panel);
		l_pause.LevelLabelShadow = Text("LevelLabelShadow", l_panel);
		// The pause panel holds two objective rows, and only their objects are stored.
		l_pause.Objectives = new List<GameObject> { Objective("Objective1", l_panel).gameObject, Objective("Objective2", l_panel).gameObject };
		Button("ContinueButton", l_panel);
		Button("RestartButton", l_panel);
		Button("HomeButton", l_panel);
		p_game.PauseMenuPanel = l_panel;

		NoMoreLivesPanelScript l_noLives = Panel<NoMoreLivesPanelScript>("NoMoreLivesPanel", p_ui);
		l_noLives.TimerLabel = Text("TimerLabel", l_noLives.gameObject);
		Button("BuyLivesButton", l_noLives.gameObject);
		Button("CloseButton", l_noLives.gameObject);
		p_game.NoMoreLivesPanel = l_noLives.gameObject;

		l_panel = Panel<LoseLifeWarningPanelScript>("LoseLifeWarningPanel", p_ui).gameObject;
		Button("ContinueButton", l_panel);
		Button("CancelButton", l_panel);
		p_game.LoseLifeWarningPanel = l_panel;

		// The five buy panels share one layout; each icon sprite is named after its panel.
		p_game.BuyBombsPanel = BuyThings("BuyBombsPanel", p_ui);
		p_game.BuyMagnetsPanel = BuyThings("BuyMagnetsPanel", p_ui);
		p_game.BuyMovesPanel = BuyThings("BuyMovesPanel", p_ui);
		p_game.BuyMoreMovesPanel = BuyThings("BuyMoreMovesPanel", p_ui);
		p_game.BuyLivesPanel = BuyThings("BuyLivesPanel", p_ui);
		p_game.NotEnoughBerryCoinsPanel = Panel<NotEnoughBerryCoinsPanelScript>("NotEnoughBerryCoinsPanel", p_ui).gameObject;
		Button("CloseButton", p_game.NotEnoughBerryCoinsPanel);
		// The level scene gets its own copy of the berry-coin shop, separate from the map's.
		p_game.BuyBerryCoinsPanel = BerryCoinShop(p_ui).gameObject;
		p_game.EndOfDemoPanel = Panel<MyUIPanelScript>("EndOfDemoPanel", p_ui).gameObject;
		p_game.LoadingPanel = LoadingPanel(p_ui);
	}

	static GameObject Title(GameObject p_panel)
	{
		// Transform.Find searches the panel's children even while the panel is inactive. It needs
		// the Title child that Panel creates; a panel without one would make this throw.
		return p_panel.transform.Find("Title").gameObject;
	}

	static LevelObjectiveScript Objective(string p_name, GameObject p_parent)
	{
		GameObject l_object = Obj(p_name, p_parent);
		LevelObjectiveScript l_objective = Add<LevelObjectiveScript>(l_object);
		// The icon starts with an empty sprite name.
		l_objective.Icon = Ui("Icon", l_object, "");
		l_objective.Label = Text("Label", l_object);
		return l_objective;
	}

	static GameObject BuyThings(string p_name, GameObject p_ui)
	{
		BuyThingsPanelScript l_panel = Panel<BuyThingsPanelScript>(p_name, p_ui);
		GameObject l_object = l_panel.gameObject;
		l_panel.TitleLabel = Title(l_object);
		l_panel.TitleShadowLabel = Text("TitleShadow", l_object);
		l_panel.DescriptionLabel = Text("Description", l_object);
		l_panel.PriceLabel = Text("Price", l_object);
		// The icon's sprite takes the panel name, such as "BuyBombsPanel".
		l_panel.IconSprite = Ui("Icon", l_object, p_name);
		l_panel.CreditLabel = Text("Credit", l_object);
		Button("BuyButton", l_object);
		Button("CloseButton", l_object);
		return l_object;
	}

	/// <summary>The victory panel's leaderboard: the game-service client and three friend rows.</summary>
	static GameObject Leaderboard(GameObject p_parent)
	{
		// Starts hidden at y -1300, with a disabled TweenPosition.
		GameObject l_object = Hidden(Obj("LeaderboardPanel", p_parent, 0, -1300));
		Add<TweenPosition>(l_object).enabled = false;
		// The service manager and the leaderboard script share this object.
		Add<FriendsServiceManagerScript>(l_object);
		LeaderboardPanelScript l_board = Add<LeaderboardPanelScript>(l_object);
		l_board.NetworkErrorIcon = Hidden(Ui("NetworkErrorIcon", l_object, "NoNetwork"));
		Button("RefreshNetworkButton", l_board.NetworkErrorIcon);
		l_board.LeaderboardPanel = Hidden(Obj("Leaderboard", l_object));
		l_board.LeaderboardUsers = new List<GameObject>();
		l_board.Separators = new List<GameObject>();
		// Rows Friend1 to Friend3 get separators only between them, so three rows get two
		// separators.
		for (int i = 1; i <= 3; i++)
		{
			GameObject l_row = Obj("Friend" + i, l_board.LeaderboardPanel);
			FacebookFriendScript l_friend = Add<FacebookFriendScript>(l_row);
			l_friend.Avatar = Obj("Avatar", l_row);
			// Each avatar has a UITexture together with its image loader.
			Add<UITexture>(l_friend.Avatar);
			Add<FacebookImageLoaderScript>(l_friend.Avatar);
			l_friend.Name = Text("Name", l_row);
			l_friend.Score = Text("Score", l_row);
			l_board.LeaderboardUsers.Add(l_row);
			if (i < 3)
				l_board.Separators.Add(Ui("Separator" + i, l_board.LeaderboardPanel, "Separator"));
		}
		// The login panel, logout button, loading widget and error icon all start hidden. The
		// refresh buttons under the icons stay unreachable until those icons are shown.
		l_board.FacebookLoginPanel = Hidden(Obj("FacebookLoginPanel", l_object));
		l_board.FacebookLoginDescriptionLabel = Text("FacebookLoginDescription", l_board.FacebookLoginPanel);
		Button("FacebookLoginButton", l_board.FacebookLoginPanel);
		l_board.LogoutButton = Hidden(Button("LogoutButton", l_object));
		l_board.LoadingWidget = Hidden(Ui("LoadingWidget", l_object, "LoadingIcon"));
		l_board.ErrorIcon = Hidden(Ui("ErrorIcon", l_object, "Error"));
		Button("RefreshErrorButton", l_board.ErrorIcon);
		return l_object;
	}

	/// <summary>
	/// The slot machine: three reels that brake until each stops on a section edge (Min_Speed under
	/// the one-degree window, reels stopping in order), the result and buying panels.
	/// </summary>
	public static void SlotMachine()
	{
		Cam("Main Camera", true, 5);
		GameObject l_managerObject = Obj("SlotMachineSceneManager", null);
		SlotMachineSceneManagerScript l_manager = Add<SlotMachineSceneManagerScript>(l_managerObject);
		l_manager.PurchaseSound = Clip("Purchase");
		l_manager.LandscapeBackgroundScale = new Vector3(1.5f, 1.5f, 1);
		l_manager.Background = Picture("Background", null, "SlotBackground");
		l_manager.Confetti = Picture("Confetti", null, "Confetti");

		GameObject l_machineObject = Obj("SlotMachine", null);
		BonusSlotMachineScript l_machine = Add<BonusSlotMachineScript>(l_machineObject);
		Add<AudioSource>(l_machineObject).clip = Clip("SlotSpin");
		Add<SoundEffectManagerScript>(l_machineObject);
		l_machine.Cylinders = new List<GameObject>();
		for (int i = 1; i <= 3; i++)
			l_machine.Cylinders.Add(Picture("Reel" + i, l_machineObject, "Reel", 2 * (i - 2)));
		// Each spin starts between speeds 10 and 12.
		l_machine.InitialRotationSpeedMin = 10;
		l_machine.InitialRotationSpeedMax = 12;
		l_machine.Min_Speed = 0.9f;
		l_machine.Min_Angle = 0;
		// A section angle of 45 gives eight sections per full turn.
		l_machine.Section_Angle = 45;
		l_machine.FrictionMagicNumber = 3;
		l_machine.FrictionUnit = 0.05f;
		// This links back to the manager's object, while the manager's SlotMachine field points
		// here, so each side can reach the other.
		l_machine.SceneManager = l_managerObject;
		l_machine.Stop1Sound = Clip("Stop1");
		l_machine.Stop2Sound = Clip("Stop2");
		l_machine.WinSound = Clip("Win");
		l_machine.LoseSound = Clip("Lose");
		l_machine.ResultSoundDelay = 0.5f;
		l_manager.SlotMachine = l_machineObject;

		GameObject l_ui = UiRoot();
		l_manager.MoneyCounterLabel = Text("MoneyCounterLabel", l_ui);
		Button("SpinButton", l_ui);
		Button("AddCoinButton", l_ui);
		Button("BackButton", l_ui);
		l_manager.LoadingPanel = LoadingPanel(l_ui);

		SlotMachineResultPanelScript l_won = Panel<SlotMachineResultPanelScript>("WonPanel", l_ui);
		l_won.DescriptionLabel = Text("Description", l_won.gameObject);
		l_won.LootSprite = Ui("LootSprite", l_won.gameObject, "");
		Button("OkButton", l_won.gameObject);
		l_manager.WonPanel = l_won.gameObject;

		// The silver-coin warning reuses the berry-coin panel script type.
		l_manager.NotEnoughSilverCoinPanel = Panel<NotEnoughBerryCoinsPanelScript>("NotEnoughSilverCoinPanel", l_ui).gameObject;
		Button("GetMoreButton", l_manager.NotEnoughSilverCoinPanel);
		Button("CloseButton", l_manager.NotEnoughSilverCoinPanel);

		// Its three LuckyCoinsItem buttons reuse BuyBerryCoinsListItemScript for their price
		// labels.
		BuyLuckyCoinsPanelScript l_buy = Panel<BuyLuckyCoinsPanelScript>("BuySilverCoinsPanel", l_ui);
		l_buy.BuyCoinsItems = new List<GameObject>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject l_item = Button("LuckyCoinsItem" + i, l_buy.gameObject);
			Add<BuyBerryCoinsListItemScript>(l_item).PriceLabel = Text("Price", l_item);
			l_buy.BuyCoinsItems.Add(l_item);
		}
		l_buy.CreditLabel = Text("Credit", l_buy.gameObject);
		Button("CloseButton", l_buy.gameObject);
		l_manager.BuySilverCoinsPanel = l_buy.gameObject;

		l_manager.NotEnoughBerryCoinsPanel = Panel<NotEnoughBerryCoinsPanelScript>("NotEnoughBerryCoinsPanel", l_ui).gameObject;
		// As in the other panels, this CloseButton shares its name with others, so a path such as
		// "NotEnoughBerryCoinsPanel/CloseButton" picks it.
		Button("CloseButton", l_manager.NotEnoughBerryCoinsPanel);
	}
}
