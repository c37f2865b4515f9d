// The start: builds in code the scene the scripts expect (what the engine's scene file would hold)
// and runs the engine's frames on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// The objects that receive the messages sent by button clicks; Build sets them before making
	/// the screens whose buttons point at them.
	/// </summary>
	static GameObject uiManager, levelGenerator, loginManager;
	/// <summary>
	/// The current screen's gamepad buttons in the order they were made; Screen&lt;T&gt; starts a
	/// fresh list, so Link chains buttons only within one screen.
	/// </summary>
	static List<OuyaButton> links;

	/// <summary>
	/// The parent is set before the active flag. Until EngineHost.Load runs, SetActive only records
	/// the flag, so no Awake or OnEnable fires while Build wires the scene.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject (name);
		go.transform.parent = parent;
		go.SetActive (active);
		return go;
	}

	static tk2dTextMesh Text (string name, Transform parent)
	{
		return Make (name, parent).AddComponent<tk2dTextMesh> ();
	}

	/// <summary>
	/// Must be called before the screen's buttons are made, because it resets links. Each screen
	/// starts inactive, is named after its type and has screenType set.
	/// </summary>
	static T Screen<T> (UIManager.ScreenType type) where T : UIScreen, new()
	{
		links = new List<OuyaButton> ();
		T screen = Make (type.ToString (), null, false).AddComponent<T> ();
		screen.screenType = type;
		return screen;
	}

	/// <summary>
	/// A button that sends method to target when clicked, with its up, down and hover looks, linked
	/// for the gamepad after the screen's previous button.
	/// </summary>
	static GameObject Button (Component screen, string name, GameObject target, string method)
	{
		GameObject go = Make (name, screen.transform);
		tk2dUIItem item = go.AddComponent<tk2dUIItem> ();
		item.sendMessageTarget = target;
		// A null method is stored as an empty string, as for the select buttons and the game
		// screen's back button.
		item.SendMessageOnClickMethodName = method ?? string.Empty;
		tk2dUIUpDownHoverButton looks = go.AddComponent<tk2dUIUpDownHoverButton> ();
		looks.uiItem = item;
		looks.upStateGO = Make ("up", go.transform);
		looks.downStateGO = Make ("down", go.transform, false);
		// Look marks a button as highlighted by whether this hover object is active, so it starts
		// hidden along with down.
		looks.hoverOverStateGO = Make ("hover", go.transform, false);
		return go;
	}

	/// <summary>
	/// The first button of a screen becomes its start button, and each later one is joined both
	/// ways to the one before. For example, menu play then create gives play.Below = play.Right =
	/// create and create.Above = create.Left = play. The ends are not wrapped, so the first
	/// button's Above and Left and the last button's Below and Right stay unset.
	/// </summary>
	static void Link (OuyaButton button)
	{
		if (links.Count == 0)
			button.isStartButton = true;
		else
		{
			OuyaButton last = links [links.Count - 1];
			last.Below = last.Right = button;
			button.Above = button.Left = last;
		}
		links.Add (button);
	}

	static GameObject PadButton (Component screen, string name, GameObject target, string method)
	{
		GameObject go = Button (screen, name, target, method);
		Link (go.AddComponent<OuyaButton> ());
		return go;
	}

	/// <summary>
	/// Stage and level buttons: a locked look and five stars beside the others.
	/// </summary>
	static GameObject SelectButton (Component screen, string name, out tk2dSprite[] stars, out GameObject locked)
	{
		// There is no target or method here; what a click does comes from the selector the caller
		// adds. The five stars start as active sprites; only the count of Range matters, not its
		// values.
		GameObject go = Button (screen, name, null, null);
		locked = Make ("locked", go.transform, false);
		stars = Enumerable.Range (1, 5).Select (i => Make ("star", go.transform).AddComponent<tk2dSprite> ()).ToArray ();
		return go;
	}

	static tk2dUITextInput Input (Component screen, string name)
	{
		return Make (name, screen.transform).AddComponent<tk2dUITextInput> ();
	}

	/// <summary>
	/// Look prints a grid cell as the index of its colour in this array, found by exact equality,
	/// so two equal entries would both print as the lower index.
	/// </summary>
	public static readonly Color[] Palette = {
		new Color (0.5f, 0.5f, 0.5f), new Color (0.9f, 0.2f, 0.2f), new Color (0.2f, 0.4f, 0.9f),
		new Color (0.2f, 0.8f, 0.3f), new Color (0.95f, 0.85f, 0.2f), new Color (0.6f, 0.3f, 0.8f)
	};

	public static void Build ()
	{
		// This is the scene's only Camera, so Camera.main finds it.
		Make ("Main Camera").AddComponent<Camera> ();
		Make ("OuyaInputController").AddComponent<OuyaInputController> ();
		StoreManager.Instance.CurrentStore = new PlatformStore ();

		uiManager = Make ("UIManager");
		UIManager ui = uiManager.AddComponent<UIManager> ();
		ui.musicSource = uiManager.AddComponent<AudioSource> ();
		ui.musicSource.volume = 0;
		ui.menuClip = new AudioClip ("menu music");
		ui.gameClip = new AudioClip ("game music");

		GameObject alerts = Make ("AlertManager");
		AlertManager alert = alerts.AddComponent<AlertManager> ();
		alert.panel = Make ("alert", alerts.transform, false);
		alert.text = alert.panel.AddComponent<tk2dTextMesh> ();
		// Made under the panel, so it hides along with it; ShowAlert also turns it on or off by
		// its closable argument. Clicks send HideAlert to the AlertManager object.
		alert.closeButton = Button (alert.panel.transform, "close", alerts, "HideAlert");

		Make ("LevelLoader").AddComponent<LevelLoader> ();
		loginManager = Make ("LoginManager");
		LoginManager login = loginManager.AddComponent<LoginManager> ();
		GameObject tutorials = Make ("TutorialManager");
		// Both tutorial objects start hidden; Look lists the ones that are shown.
		tutorials.AddComponent<TutorialManager> ().Tutorials = new [] { Make ("tutorial 1", tutorials.transform, false), Make ("tutorial 2", tutorials.transform, false) };

		levelGenerator = Make ("LevelGenerator");
		// The centre of the 1280 by 720 screen that EngineHost.Reset sets.
		levelGenerator.transform.position = new Vector3 (640, 360, 0);
		LevelGenerator generator = levelGenerator.AddComponent<LevelGenerator> ();
		generator.width = generator.height = 8;
		generator.SpriteWidth = generator.SpriteHeight = 64;
		generator.Colors = Palette;
		generator.SpecialBlockColors = new [] { new Color (0.1f, 0.1f, 0.1f), new Color (1, 1, 1) };
		// Value 1 selects layer 0, which every object made here keeps, so Raycast can hit the
		// block colliders.
		generator.mask = new LayerMask { value = 1 };
		generator.flippedNoise = new [] { new AudioClip ("flip") };
		generator.shakeAnimation = new Vector3 (0.2f, 0.2f, 0);
		// StageNumber caps the colours. SetColorIndex wraps any index above StageNumber + 1, or at
		// least Colors.Length, to 1. So with stage 1, index 3 becomes 1 and only indices 1 and 2
		// are used.
		generator.StageNumber = generator.LevelNumber = 1;
		GameObject block = Make ("block");
		ColorBlock colorBlock = block.AddComponent<ColorBlock> ();
		colorBlock.sprite = block.AddComponent<tk2dSprite> ();
		// Raycast accepts points within half the size, so a tap within 32 pixels of a block's
		// centre on both x and y hits it.
		block.AddComponent<BoxCollider> ().size = new Vector3 (64, 64, 1);
		colorBlock.outline = Make ("outline", block.transform).AddComponent<tk2dSprite> ();
		// AddPrefab takes the block and its outline out of the scene, so this template is never
		// updated and never returned by Find. Resources.Load ("block") then returns it, and the
		// generator holds it as Sprite.
		EngineHost.AddPrefab ("block", block);
		generator.Sprite = block;

		var screens = new List<UIScreen> ();
		screens.Add (Screen<IntroOUYAScreen> (UIManager.ScreenType.Intro));

		MainMenuScreen menu = Screen<MainMenuScreen> (UIManager.ScreenType.MainMenuScreen_Standalone);
		// Play is made first, so it becomes the menu's start button; the order of the lines below
		// is the gamepad order.
		PadButton (menu, "play", uiManager, "ShowStageSelect");
		PadButton (menu, "create", levelGenerator, "CreateLevel");
		PadButton (menu, "chaser", levelGenerator, "PlayChaser");
		PadButton (menu, "challenge", levelGenerator, "PlayUserMapsGame");
		PadButton (menu, "login", loginManager, "ShowLoginScreen");
		PadButton (menu, "register", loginManager, "ShowRegistrationScreen");
		PadButton (menu, "options", uiManager, "ShowOptions");
		PadButton (menu, "credits", uiManager, "ShowCredits");
		PadButton (menu, "quit", uiManager, "OnQuitPressed");
		menu.PurchaseButton = PadButton (menu, "purchase", uiManager, "PurchaseGame");
		screens.Add (menu);

		TutorialScreen tutorial = Screen<TutorialScreen> (UIManager.ScreenType.Tutorial);
		// No target; the tutorial screen keeps only the item of this button.
		tutorial.btnDontShow = PadButton (tutorial, "dont show", null, null).GetComponent<tk2dUIItem> ();
		PadButton (tutorial, "continue", uiManager, "ForceShowStageSelect");
		PadButton (tutorial, "back", uiManager, "ShowMainMenu");
		screens.Add (tutorial);

		UIScreen stages = Screen<UIScreen> (UIManager.ScreenType.StageSelectionScreen);
		for (int stage = 1; stage <= 2; stage++)
		{
			// Two stages, with only the first unlocked by override. The selector's looks are the
			// button's own state objects, so both change the same objects.
			GameObject go = SelectButton (stages, "stage " + stage, out tk2dSprite[] stars, out GameObject locked);
			StageSelector selector = go.AddComponent<StageSelector> ();
			selector.stageID = stage;
			selector.overrideUnlocked = stage == 1;
			selector.btn = go.GetComponent<tk2dUIUpDownHoverButton> ();
			selector.stars = stars;
			selector.upGameObject = selector.btn.upStateGO;
			selector.downGameObject = selector.btn.downStateGO;
			selector.hoverGameObject = selector.btn.hoverOverStateGO;
			selector.lockedGameObject = locked;
			// Added here rather than by PadButton, since the button comes from SelectButton. Link
			// accepts it, so the select type is an OuyaButton.
			Link (go.AddComponent<OuyaButtonStageSelect> ());
		}
		PadButton (stages, "back", uiManager, "ShowMainMenu");
		screens.Add (stages);

		LevelSelection levels = Screen<LevelSelection> (UIManager.ScreenType.LevelSelectionScreen);
		// Eight levels, each pointing back at the screen through controller; only level 1 is
		// unlocked by override.
		for (int level = 1; level <= 8; level++)
		{
			GameObject go = SelectButton (levels, "level " + level, out tk2dSprite[] stars, out GameObject locked);
			LevelSelector selector = go.AddComponent<LevelSelector> ();
			selector.levelID = level;
			selector.overrideUnlocked = level == 1;
			selector.controller = levels;
			selector.btn = go.GetComponent<tk2dUIUpDownHoverButton> ();
			selector.stars = stars;
			selector.upGameObject = selector.btn.upStateGO;
			selector.downGameObject = selector.btn.downStateGO;
			selector.hoverGameObject = selector.btn.hoverOverStateGO;
			selector.lockedGameObject = locked;
			Link (go.AddComponent<OuyaButtonLevelSelect> ());
		}
		// Back from the level screen goes to stage select, not to the main menu.
		PadButton (levels, "back", uiManager, "ShowStageSelect");
		screens.Add (levels);

		GameScreen game = Screen<GameScreen> (UIManager.ScreenType.Game);
		// The back button gets no method name; the game screen keeps its tk2dUIItem.
		game.backButton = PadButton (game, "back", uiManager, null).GetComponent<tk2dUIItem> ();
		game.taps = Text ("taps", game.transform);
		game.goal = Text ("goal", game.transform);
		screens.Add (game);

		CreateScreen create = Screen<CreateScreen> (UIManager.ScreenType.CreateGame);
		// The save and hint buttons get tweeners with 0.3 s in and out times and start hidden.
		// They are linked before being hidden, so they stay in the gamepad chain.
		create.btnSave = PadButton (create, "save", levelGenerator, "OnSave").AddComponent<UITweener> ();
		create.btnHint = PadButton (create, "hint", levelGenerator, "OnToggleHintOn").AddComponent<UITweener> ();
		create.btnSave.outTime = create.btnHint.outTime = 0.3f;
		create.btnSave.inTime = create.btnHint.inTime = 0.3f;
		create.btnSave.gameObject.SetActive (false);
		create.btnHint.gameObject.SetActive (false);
		create.backButton = PadButton (create, "back", uiManager, "ShowMainMenu").GetComponent<tk2dUIItem> ();
		create.taps = Text ("taps", create.transform);
		create.goal = Text ("goal", create.transform);
		screens.Add (create);

		UIScreen chaserOver = Screen<UIScreen> (UIManager.ScreenType.ChaserGameOver);
		// The score text sits on a child, and ChaserScoreScreen sits beside the screen's UIScreen
		// on the same object.
		chaserOver.gameObject.AddComponent<ChaserScoreScreen> ().text = Text ("score", chaserOver.transform);
		PadButton (chaserOver, "back", uiManager, "ShowMainMenu");
		screens.Add (chaserOver);

		UIScreen options = Screen<UIScreen> (UIManager.ScreenType.Options_Standalone);
		OptionScreen option = options.gameObject.AddComponent<OptionScreen> ();
		// Each button carries its own text mesh for the option's label and sends its method to the
		// options object, where OptionScreen receives it.
		option.music = PadButton (options, "music", options.gameObject, "ToggleMusic").AddComponent<tk2dTextMesh> ();
		option.sound = PadButton (options, "sound", options.gameObject, "ToggleSound").AddComponent<tk2dTextMesh> ();
		option.resolution = PadButton (options, "resolution", options.gameObject, "CycleResolution").AddComponent<tk2dTextMesh> ();
		option.fullScreen = PadButton (options, "fullscreen", options.gameObject, "ToggleFullScreen").AddComponent<tk2dTextMesh> ();
		PadButton (options, "back", uiManager, "ShowMainMenu");
		screens.Add (options);

		UIScreen credits = Screen<UIScreen> (UIManager.ScreenType.Credits);
		PadButton (credits, "back", uiManager, "ShowMainMenu");
		PadButton (credits, "website", levelGenerator, "OnShowWebsite");
		// The credits branch starts at startPos (0.5, 0) with speed 30.
		GrowBranch branch = Make ("branch", credits.transform).AddComponent<GrowBranch> ();
		branch.startingBranch = true;
		branch.startPos = new Vector2 (0.5f, 0);
		branch.speed = 30;
		screens.Add (credits);
		// A template for further branches; AddPrefab takes it out of the scene so that
		// Resources.Load ("Branch") finds it.
		GameObject branchPrefab = Make ("Branch");
		branchPrefab.AddComponent<GrowBranch> ().speed = 30;
		EngineHost.AddPrefab ("Branch", branchPrefab);

		UIScreen thanks = Screen<UIScreen> (UIManager.ScreenType.ThankYou);
		PadButton (thanks, "back", uiManager, "ShowMainMenu");
		screens.Add (thanks);

		UIScreen loginScreen = Screen<UIScreen> (UIManager.ScreenType.LoginScreen);
		// The type command fills these fields by name. Both screens have fields named username and
		// password, and Find prefers the ones on the current screen.
		login.loginUsername = Input (loginScreen, "username");
		login.loginPassword = Input (loginScreen, "password");
		PadButton (loginScreen, "login", loginManager, "Login");
		PadButton (loginScreen, "back", uiManager, "ShowMainMenu");
		screens.Add (loginScreen);

		UIScreen register = Screen<UIScreen> (UIManager.ScreenType.RegisterScreen);
		login.registerUsername = Input (register, "username");
		login.registerPassword = Input (register, "password");
		login.registerPasswordConfirm = Input (register, "confirm");
		PadButton (register, "register", loginManager, "Register");
		PadButton (register, "back", uiManager, "ShowMainMenu");
		screens.Add (register);

		// The screens are kept in the order they were made, and Look walks them in this order.
		ui.screens = screens.ToArray ();
		// Load comes last, so the Awake and OnEnable of every active object run only now, after
		// every reference above has been set.
		EngineHost.Load ();
	}
}
