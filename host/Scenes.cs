/*
 * Builds each game scene in code, filling the script fields a saved scene would otherwise supply.
 * RegisterAll maps each scene name to its builder. The helpers under Parts compose: Obj makes a
 * positioned, tagged child on its parent's layer; Text, Ui, Button and Picture add a label,
 * sprite, button or world sprite; Panel and LoadingPanel build hidden pop-ups. Builders that have
 * widgets call UiRoot first and hang the widgets under it. The effect and art helpers make named
 * objects with no real content behind them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code, with every object and field their scripts read, as the editor
/// would have saved them. Prefabs sit under an inactive "Prefabs" holder so only their copies play;
/// panels start inactive with a TweenScale; buttons are named objects that `press` finds.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// These names are the strings that the load command and Player.LoadScene take; Program starts
	/// with "SplashScreen". A new scene needs a builder plus a line here.
	/// </summary>
	public static void RegisterAll()
	{
		Player.RegisterScene("SplashScreen", Splash);
		Player.RegisterScene("levelSelection1", Map);
		Player.RegisterScene("Game", Game);
		Player.RegisterScene("SlotMachine", SlotMachine);
		Player.RegisterScene("LevelEditor", LevelEditor);
		Player.RegisterScene("DebugBlobSprite", DebugBlobSprite);
		Player.RegisterScene("DebugEyes", DebugEyes);
		Player.RegisterScene("AdTestUnibill", AdTestUnibill);
	}

	#region Parts

	/// <summary>
	/// The layer is copied from the parent once, at creation, so a parent's layer must be set
	/// before its children are made. Positions are local, so p_x and p_y are relative to the
	/// parent.
	/// </summary>
	static GameObject Obj(string p_name, GameObject p_parent, float p_x = 0, float p_y = 0, string p_tag = "Untagged")
	{
		GameObject l_object = new GameObject(p_name);
		if (p_parent != null)
		{
			l_object.transform.parent = p_parent.transform;
			l_object.layer = p_parent.layer;
		}
		l_object.transform.localPosition = new Vector3(p_x, p_y, 0);
		l_object.tag = p_tag;
		return l_object;
	}

	static T Add<T>(GameObject p_object) where T : Component
	{
		return p_object.AddComponent<T>();
	}

	static GameObject Hidden(GameObject p_object)
	{
		// Returns the same object so that hiding can wrap a creation call inline. A hidden object,
		// and everything under it, cannot be found by Commands.Find.
		p_object.SetActive(false);
		return p_object;
	}

	static GameObject Text(string p_name, GameObject p_parent, string p_text = "")
	{
		GameObject l_object = Obj(p_name, p_parent);
		// Sets the label text at creation; ScreenText prints it in quotes.
		Add<UILabel>(l_object).text = p_text;
		return l_object;
	}

	static GameObject Ui(string p_name, GameObject p_parent, string p_spriteName)
	{
		GameObject l_object = Obj(p_name, p_parent);
		// The sprite name is what ScreenText prints in brackets.
		Add<UISprite>(l_object).spriteName = p_spriteName;
		return l_object;
	}

	/// <summary>A button: a sprite of its name with a UIButton.</summary>
	static GameObject Button(string p_name, GameObject p_parent)
	{
		// The sprite takes the button's own name, so the name that press and tap use also appears
		// in the dump.
		GameObject l_object = Ui(p_name, p_parent, p_name);
		Add<UIButton>(l_object);
		return l_object;
	}

	/// <summary>An inactive pop-up panel with its TweenScale and a Title label.</summary>
	static T Panel<T>(string p_name, GameObject p_parent) where T : MyUIPanelScript
	{
		// The panel's sprite uses the panel name. TweenScale is added disabled so that nothing
		// animates at build time. The Title label starts with the panel name, and ScenesGame's
		// Title helper finds that child later.
		GameObject l_panel = Hidden(Ui(p_name, p_parent, p_name));
		Add<TweenScale>(l_panel).enabled = false;
		Text("Title", l_panel, p_name);
		// The panel script is added last, after its sprite, tween and Title exist, and is returned
		// so that callers can fill its fields.
		return Add<T>(l_panel);
	}

	static Sprite Art(string p_name)
	{
		// Only a name is set, with no texture; that name is what ScreenText shows in angle
		// brackets.
		return new Sprite { name = p_name };
	}

	static List<Sprite> Arts(params string[] p_names)
	{
		// Order is kept, so index i holds p_names[i]. LevelEditor relies on index 0 being
		// "NodeOff".
		return new List<Sprite>(System.Array.ConvertAll(p_names, Art));
	}

	/// <summary>A silent placeholder clip.</summary>
	static AudioClip Clip(string p_name)
	{
		// Only the name is set, so the clip is identified by name alone.
		return new AudioClip { name = p_name };
	}

	static GameObject Picture(string p_name, GameObject p_parent, string p_spriteName, float p_x = 0, float p_y = 0)
	{
		GameObject l_object = Obj(p_name, p_parent, p_x, p_y);
		// A world-space sprite, unlike the NGUI sprite made by Ui.
		Add<SpriteRenderer>(l_object).sprite = Art(p_spriteName);
		return l_object;
	}

	static Camera Cam(string p_name, bool p_main, float p_size)
	{
		// Only a camera with p_main gets the MainCamera tag that Camera.main looks for. A z of -10
		// puts the camera in front of objects at z 0.
		GameObject l_object = Obj(p_name, null, 0, 0, p_main ? "MainCamera" : "Untagged");
		l_object.transform.localPosition = new Vector3(0, 0, -10);
		Camera l_camera = Add<Camera>(l_object);
		l_camera.orthographicSize = p_size;
		return l_camera;
	}

	/// <summary>The NGUI root: the active "UI Camera" on the NGUI layer.</summary>
	static GameObject UiRoot()
	{
		GameObject l_root = Cam("UI Camera", false, 1).gameObject;
		// Undoes Cam's z of -10 for the NGUI root.
		l_root.transform.localPosition = Vector3.zero;
		// Set before any child is added, so Obj copies the NGUI layer into every widget under this
		// root.
		l_root.layer = LayerMask.NameToLayer("NGUI");
		Add<UICamera>(l_root);
		return l_root;
	}

	static GameObject Prefabs()
	{
		// A hidden holder: objects under it stay inactive, while copies made from them can run.
		return Hidden(Obj("Prefabs", null));
	}

	/// <summary>An effect prefab with the renderer the code sets, gone after p_lifetime (0: stays).</summary>
	static GameObject Effect(string p_name, GameObject p_holder, float p_lifetime)
	{
		GameObject l_effect = Picture(p_name, p_holder, p_name);
		// A lifetime of 0 or less adds no EffectLifetime, so copies stay. A lifetime of 0.5 makes
		// each copy destroy itself after half a second of frame time.
		if (p_lifetime > 0)
			Add<EffectLifetime>(l_effect).Seconds = p_lifetime;
		return l_effect;
	}

	static GameObject LoadingPanel(GameObject p_ui)
	{
		// Starts hidden, with its label already saying "Loading...".
		GameObject l_panel = Hidden(Ui("LoadingPanel", p_ui, "LoadingPanel"));
		Text("LoadingLabel", l_panel, "Loading...");
		return l_panel;
	}

	/// <summary>The berry-coin shop with five items, its success and error panels.</summary>
	static BuyBerryCoinsPanelScript BerryCoinShop(GameObject p_ui)
	{
		// Used by both the map and the level scene, each with its own copy.
		BuyBerryCoinsPanelScript l_shop = Panel<BuyBerryCoinsPanelScript>("BuyBerryCoinsPanel", p_ui);
		GameObject l_panel = l_shop.gameObject;
		l_shop.BuyCoinsItems = new List<GameObject>();
		// Items are buttons BerryCoinsItem1 to BerryCoinsItem5, each with its Price label given to
		// its list-item script. BuyCoinsItems keeps them in that order.
		for (int i = 1; i <= 5; i++)
		{
			GameObject l_item = Button("BerryCoinsItem" + i, l_panel);
			Add<BuyBerryCoinsListItemScript>(l_item).PriceLabel = Text("Price", l_item);
			l_shop.BuyCoinsItems.Add(l_item);
		}
		l_shop.ErrorWidget = Hidden(Ui("ErrorWidget", l_panel, "Error"));
		// RetryButton sits under the hidden ErrorWidget, so it cannot be found until the widget is
		// shown.
		Button("RetryButton", l_shop.ErrorWidget);
		l_shop.LoadingWidget = Hidden(Ui("LoadingWidget", l_panel, "LoadingIcon"));
		// Several panels have a child named CloseButton, so a press should give a path such as
		// "BuyBerryCoinsPanel/CloseButton" to pick this one.
		Button("CloseButton", l_panel);
		// The success and error panels are separate hidden panels on the UI root, not children of
		// the shop.
		l_shop.SuccessPanel = Panel<MyUIPanelScript>("BerryCoinsSuccessPanel", p_ui).gameObject;
		l_shop.ErrorPanel = Panel<MyUIPanelScript>("BerryCoinsErrorPanel", p_ui).gameObject;
		return l_shop;
	}

	#endregion

	/// <summary>The splash: intro animation, billing start, then the play button.</summary>
	public static void Splash()
	{
		Camera l_camera = Cam("Main Camera", true, 5);
		Add<AudioSource>(l_camera.gameObject).clip = Clip("SplashMusic");
		// The manager sits on the main camera, next to the music source.
		SplashScreenManagerScript l_manager = Add<SplashScreenManagerScript>(l_camera.gameObject);
		l_manager.UnibillerTimeOut = 3;
		// The intro's onEnd is wired to the manager's EnableButton, so the end of the intro drives
		// the manager's next step.
		Add<Animator>(Obj("Intro", null)).onEnd = l_manager.EnableButton;
		Add<SplashScreenSphereScript>(Picture("Sphere", null, "Sphere")).Speed = 90;

		GameObject l_ui = UiRoot();
		Ui("Logo", l_ui, "Logo");
		// Hidden at build time, so "press PlayButton" reports no active object until something
		// shows it.
		l_manager.PlayButton = Hidden(Button("PlayButton", l_ui));
		l_manager.LoadingPanel = LoadingPanel(l_ui);
		l_manager.LoadingIcon = Hidden(Ui("LoadingIcon", l_ui, "LoadingIcon"));
		l_manager.DebugLangButton = Text("DebugLangButton", l_ui);
		Add<DebugLangButtonScript>(l_manager.DebugLangButton);
		l_manager.DebugLevelsUnlockButton = Text("DebugLevelsButton", l_ui, "Levels");
		// LevelLabel points back at the same object, so the script writes to its own label.
		Add<DebugLevelsButtonScript>(l_manager.DebugLevelsUnlockButton).LevelLabel = l_manager.DebugLevelsUnlockButton;
	}

	/// <summary>The map: a button per level, the lives, the ads and the map's panels.</summary>
	public static void Map()
	{
		// Level data is loaded only once; its count sizes both the level buttons and the scroll
		// range.
		if (LevelData.Levels == null)
			LevelData.Load();
		int l_count = LevelData.Levels.Count;

		Camera l_camera = Cam("Main Camera", true, 10);
		LevelSelectionCameraManagerScript l_scroll = Add<LevelSelectionCameraManagerScript>(l_camera.gameObject);
		l_scroll.CameraMoveSpeed = 20;
		l_scroll.ScrollSpeed = 0.25f;
		l_scroll.Inertia = 1;
		l_scroll.MAX_SCROLL_SPEED = 1;
		l_scroll.MIN_GESTURE_TRESHOLD = 5;
		// With 10 levels this is 18, the y of the last button, since buttons start at 0 and sit 2
		// apart.
		l_scroll.CAM_MAX_Y = l_scroll.CAM_MAX_Y_LANDSCAPE = 2 * (l_count - 1);

		GameObject l_map = Obj("Map", null);
		LevelSelectionManagerScript l_manager = Add<LevelSelectionManagerScript>(Obj("LevelSelectionManager", null));
		Add<AdIntersticielManagerScript>(l_manager.gameObject);
		l_manager.LevelButtons = new List<GameObject>();
		// Buttons alternate x between -1 and 1 and climb by 2: LevelButton0 at (-1,0),
		// LevelButton1 at (1,2), LevelButton2 at (-1,4). Each one's label shows i+1, so
		// LevelButton0 reads "1". They share the sprite "LevelButton" rather than taking their own
		// names.
		for (int i = 0; i < l_count; i++)
		{
			GameObject l_button = Ui("LevelButton" + i, l_map, "LevelButton");
			l_button.transform.localPosition = new Vector3(i % 2 == 0 ? -1 : 1, 2 * i, 0);
			Add<UIButton>(l_button);
			Add<UILabel>(l_button).text = (i + 1).ToString();
			l_manager.LevelButtons.Add(l_button);
		}
		// Placed at the height of the level button whose index is
		// DesignConstants.SLOT_MACHINE_UNLOCK_LEVEL, one unit right of the right-hand column.
		Button("SlotMachineButton", l_map).transform.localPosition = new Vector3(2, 2 * DesignConstants.SLOT_MACHINE_UNLOCK_LEVEL, 0);
		UIViewport l_viewport = Add<UIViewport>(Obj("ViewportCamera", null));
		l_viewport.sourceCamera = l_camera;
		// The viewport's corners are children of the map, at (-3,5) and (3,-5).
		l_viewport.topLeft = Obj("ViewportTopLeft", l_map, -3, 5).transform;
		l_viewport.bottomRight = Obj("ViewportBottomRight", l_map, 3, -5).transform;

		GameObject l_ui = UiRoot();
		l_manager.AdBanner = Obj("AdBanner", l_ui);
		Add<AdBannerManagerScript>(l_manager.AdBanner);
		l_manager.LivesCounter = Ui("LivesCounter", l_ui, "Heart");
		LevelSelectionLivesManagerScript l_lives = Add<LevelSelectionLivesManagerScript>(l_manager.LivesCounter);
		l_lives.LifeLabel = Text("LifeLabel", l_manager.LivesCounter);
		l_lives.TimeCounter = Text("TimeCounter", l_manager.LivesCounter);
		// These three buttons carry no script of their own. Press finds the method on a parent or
		// on any active object, such as the level selection manager.
		Button("AboutButton", l_ui);
		Button("GoPremiumButton", l_ui);
		Button("BuyBerryCoinsButton", l_ui);
		l_manager.LoadingPanel = LoadingPanel(l_ui);

		AboutPanelScript l_about = Panel<AboutPanelScript>("AboutPanel", l_ui);
		l_about.AboutTextLabel = Text("AboutTextLabel", l_about.gameObject);
		Text("VersionNumber", l_about.gameObject);
		Button("FacebookButton", l_about.gameObject);
		Button("ContactButton", l_about.gameObject);
		Button("CloseButton", l_about.gameObject);
		l_manager.AboutPanel = l_about.gameObject;

		// PremiumItem1 to PremiumItem3 sit under BuyItemsWidget rather than directly under the
		// panel, so their paths include it.
		GoPremiumPanelScript l_premium = Panel<GoPremiumPanelScript>("GoPremiumPanel", l_ui);
		GameObject l_panel = l_premium.gameObject;
		l_premium.DescriptionLabel = Text("DescriptionLabel", l_panel);
		l_premium.BuyItemsWidget = Obj("BuyItemsWidget", l_panel);
		l_premium.BuyPremiumItems = new List<GameObject>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject l_item = Button("PremiumItem" + i, l_premium.BuyItemsWidget);
			Add<GoPremiumListItemScript>(l_item).PriceLabel = Text("Price", l_item);
			l_premium.BuyPremiumItems.Add(l_item);
		}
		l_premium.ErrorWidget = Hidden(Ui("ErrorWidget", l_panel, "Error"));
		Button("RetryButton", l_premium.ErrorWidget);
		l_premium.LoadingWidget = Hidden(Ui("LoadingWidget", l_panel, "LoadingIcon"));
		Button("CloseButton", l_panel);
		l_premium.SuccessPanel = Panel<MyUIPanelScript>("PremiumSuccessPanel", l_ui).gameObject;
		l_premium.ErrorPanel = Panel<MyUIPanelScript>("PremiumErrorPanel", l_ui).gameObject;
		l_manager.GoPremiumPanel = l_panel;

		l_manager.BuyBerryCoinsPanel = BerryCoinShop(l_ui).gameObject;
	}

	/// <summary>
	/// The level editor: a 5 x 7 grid of nodes, all off, placed as the game's grid cells; the blob
	/// and link prefabs; buttons for the tools (ToolClick 0 to 3) and the test play.
	/// </summary>
	public static void LevelEditor()
	{
		// A size of 420 fits the grid below, whose cells sit 100 units apart.
		Cam("Main Camera", true, 420);
		LevelEditorScript l_editor = Add<LevelEditorScript>(Obj("LevelEditor", null));
		GameObject l_prefabs = Prefabs();
		l_editor.BlobPrefab = Picture("EditorBlob", l_prefabs, "Blob_1");
		Add<LevelEditorBlobScript>(l_editor.BlobPrefab).BlobsSprites = Arts("Blob_1", "Blob_2", "Blob_3", "Blob_4");
		l_editor.LinkPrefab = Picture("EditorLink", l_prefabs, "Link");
		Add<LevelEditorLinkScript>(l_editor.LinkPrefab);
		GameObject l_ui = UiRoot();
		// These buttons carry only sprites and UIButtons; press finds the tool methods on other
		// active objects.
		foreach (string l_button in new[] { "NodeToolButton", "TypeToolButton", "BlobToolButton", "LinkToolButton", "TestLevelButton" })
			Button(l_button, l_ui);
		l_editor.Nodes = new List<LevelEditorNodeScript>();
		GameObject l_grid = Obj("Grid", null);
		for (int i = 0; i < 35; i++)
		{
			// i / 7 picks the column and i % 7 the row. EditorNode0 is at (-200,-300), EditorNode6
			// at (-200,300), EditorNode7 at (-100,-300) and EditorNode34 at (200,300).
			GameObject l_object = Obj("EditorNode" + i, l_grid, -200 + 100 * (i / 7), -300 + 100 * (i % 7));
			SpriteRenderer l_renderer = Add<SpriteRenderer>(l_object);
			LevelEditorNodeScript l_node = Add<LevelEditorNodeScript>(l_object);
			l_editor.Nodes.Add(l_node);
			// Each node gets its own list of sprites, so a node's sprite list is not shared with
			// other nodes.
			l_node.NodesSprites = Arts("NodeOff", "Node", "Teleport", "VIP", "Target");
			l_node.NodeOnColor = Color.white;
			l_node.NodeOffColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			// Sprite and colour are both set to the off state, so every node starts off and the
			// two match.
			l_renderer.sprite = l_node.NodesSprites[0];
			l_node.CurrentColor = l_node.NodeOffColor;
		}
	}

	/// <summary>The blob sprite viewer: two renderers showing one of the five blob sprites.</summary>
	public static void DebugBlobSprite()
	{
		Cam("Main Camera", true, 5);
		DebugBlobSpriteScript l_viewer = Add<DebugBlobSpriteScript>(Obj("DebugBlobSprite", null));
		// Both renderers start on the sprite "None", placed at x -1 and x 1.
		l_viewer.Sprites = new GameObject[] { Picture("SpriteLeft", null, "None", -1), Picture("SpriteRight", null, "None", 1) };
		l_viewer.SpritesSources = Arts("Blob_0", "Blob_1", "Blob_2", "Blob_3", "Blob_4");
		GameObject l_ui = UiRoot();
		l_viewer.NameLabel = Text("NameLabel", l_ui);
		Button("NextButton", l_ui);
		Button("PrevButton", l_ui);
	}

	/// <summary>Eyes whose pupils follow the pointer while the button is held.</summary>
	public static void DebugEyes()
	{
		Cam("Main Camera", true, 5);
		GameObject l_eyes = Picture("Eyes", null, "Eyes");
		EyesScript l_script = Add<EyesScript>(l_eyes);
		// The pupils are children of the eyes at x ±0.5, so 0.2 bounds their motion relative to
		// those spots.
		l_script.PupilLeft = Picture("PupilLeft", l_eyes, "Pupil", -0.5f);
		l_script.PupilRight = Picture("PupilRight", l_eyes, "Pupil", 0.5f);
		l_script.PupilMaxMoveRadius = 0.2f;
		Add<DebugEyeLookScript>(l_eyes);
	}

	/// <summary>The billing test: a sphere shows once billing is ready.</summary>
	public static void AdTestUnibill()
	{
		Cam("Main Camera", true, 5);
		// Sphero starts hidden, and only the test script holds a reference to it.
		Add<AdTestUnibillScript>(Obj("AdTestUnibill", null)).Sphero = Hidden(Picture("Sphero", null, "Sphere"));
	}
}
