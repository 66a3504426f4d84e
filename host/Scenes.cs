// What the editor holds: the prefabs that the game loads by name and the objects of each scene. A builder names
// only the objects that the code shares, array lengths and the inspector values that the code needs; the engine
// wires the rest as Unity's deserialization leaves it.
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Register()
	{
		// The prefabs are registered by the names that Singletons and Resources.Load ask for, so
		// "GameSettings", "GameState" and "SoundManager" here must keep matching the array in
		// Singletons.
		Engine.RegisterPrefab("GameSettings", GameSettingsPrefab);
		// One object carries the game's state together with the workshop, the gentlemen and the
		// achievements, so a single Singletons instance brings all four into a scene.
		Engine.RegisterPrefab("GameState", () => new GameObject("GameState", typeof(GameState), typeof(WorkshopController), typeof(GentelmanManager), typeof(AchieveThat)));
		Engine.RegisterPrefab("SoundManager", () => new GameObject("SoundManager", typeof(SoundManager)));
		Engine.RegisterPrefab("CreditsMusic", () => Music<CreditsMusic>("CreditsMusic"));
		Engine.RegisterPrefab("TwitchIconCanvas", TwitchIconCanvas);
		Engine.RegisterPrefab("TwitchController", () => new GameObject("TwitchController", typeof(TwitchController), typeof(TwitchChatClient)));
		Engine.RegisterPrefab("MainMenuMusic", () => Music<MainMenuMusic>("MainMenuMusic"));
		Engine.RegisterPrefab("LoadingScreenCanvas", LoadingScreenCanvas);

		Engine.RegisterScene("menu", Menu);
		Engine.RegisterScene("newselection", NewSelection);
		// The stage's screen before its duel and after it share one builder; SingleModeInfo makes
		// the same objects for both names.
		Engine.RegisterScene("singlemodeinfo", SingleModeInfo);
		Engine.RegisterScene("singlemodefinished", SingleModeInfo);
		// Each of these adds its own scenes (the stages and the result, the online room and
		// meeting, the workshop) to the same engine registry, and the online one also registers
		// the NetController prefab.
		RegisterStages();
		RegisterOnline();
		RegisterWorkshop();
		Engine.RegisterScene("TestGrammar", TestGrammar);
	}

	// The settings (with the input and the connection to Photon), with the font colours of the buttons' labels and the menu's icons.
	static GameObject GameSettingsPrefab()
	{
		// The settings object also carries the input and the network controllers, so making it
		// once in Singletons makes both.
		GameSettings settings = new GameObject("GameSettings", typeof(GameSettings), typeof(OSInputController), typeof(OSNetController)).GetComponent<GameSettings>();
		settings.FontColorNormal = settings.FontColorHighlighted = settings.FontColorPressed = Color.white;
		settings.FontColorDisabled = Color.gray;
		// The settings' NetController field is left None rather than wired, as the stage scenes do
		// for fields whose objects they don't make.
		Engine.None(settings, "NetController");
		// Five icons, each a bare sprite with only its name, are added in this order to the
		// settings' icon list.
		foreach (string icon in new[] { "MenuIcon_QuickGame", "MenuIcon_Career", "MenuIcon_LocalMulti", "MenuIcon_OnlineMulti", "MenuIcon_Singleplayer" })
			settings.Icons.Add(new Sprite { name = icon });
		return settings.gameObject;
	}

	// The Twitch icon over every scene while a channel is joined; its label stands in for the art.
	static GameObject TwitchIconCanvas()
	{
		// The canvas object carries the TwitchIconCanvas component itself, which is why the next
		// lines fetch it from the canvas.
		GameObject canvas = Canvas<TwitchIconCanvas>("TwitchIconCanvas");
		Text icon = Ui<Text>(canvas, "TwitchIcon");
		icon.text = "Twitch";
		canvas.GetComponent<TwitchIconCanvas>().Icon = icon.GetComponent<RectTransform>();
		return canvas;
	}

	// The main menu: the splash, the entries, options, the Twitch panel, credits and the quit box.
	static void Menu()
	{
		Basics();
		GameObject canvas = SceneCanvas();
		// The start controller stands at the scene's root, not under the canvas.
		NewStartController start = new GameObject("StartController", typeof(NewStartController)).GetComponent<NewStartController>();
		// The inactive online panel is made under the start controller and stays hidden until the
		// controller shows it.
		GameObject onlinePanels = Ui<RectTransform>(start.gameObject, "MultiPanel", false).gameObject;
		// The three online panels share one object; in the same way two input fields share one
		// field below, and five room buttons share one button.
		start.MultiPanel = start.MultiCreatePrivatePanel = start.MultiJoinPrivatePanel = onlinePanels;
		start.CreatePrivateRoomInputField = start.JoinPrivateRoomInputField = Ui<InputField>(onlinePanels, "RoomName");
		start.JoinRandomRoom = start.CreatePrivateRoom = start.JoinPrivateRoom = start.Create = start.Join = Ui<Button>(onlinePanels, "Room");

		MainMenuButtonPanel menu = Ui<MainMenuButtonPanel>(canvas, "MainMenu");
		menu.PlayerDesc = Ui<MainMenuLabel>(menu.gameObject, "PlayerDesc");
		menu.PlayerDesc.MyText = Ui<Text>(menu.PlayerDesc.gameObject, "PlayerDescText");
		// The main column starts inactive; MainMenuButtonPanel's states switch it, options, Twitch
		// and credits.
		VerticalButtonPanel main = Ui<VerticalButtonPanel>(menu.gameObject, "MainPanel", false);
		menu.MainPanel = start.MainPanel = main.gameObject;
		// The array's order is the column's order, from Campaign down to Quit; the Quick Play and
		// Local Multiplayer entries are also stored on the start controller as they are made.
		main.Buttons = new Selectable[]
		{
			Entry(main, "Campaign", "Campaign", start.OnStoryMode),
			start.PlaySingleplayer = Entry(main, "QuickPlay", "Quick Play", start.OnQuickPlay),
			Entry(main, "Tutorial", "Tutorial", start.OnTutorial),
			start.PlayLocalMutliplayer = Entry(main, "LocalMulti", "Local Multiplayer", start.OnPlayLocalMultiPlayer),
			Entry(main, "OnlineMulti", "Online Multiplayer", start.OnPlayOnline),
			Entry(main, "Twitch", "Twitch", () => menu.SwitchState(MainMenuButtonPanel.MenuState.TWITCH)),
			Entry(main, "Workshop", "Workshop", start.OnWorkshop),
			Entry(main, "Options", "Options", () => menu.SwitchState(MainMenuButtonPanel.MenuState.OPTIONS)),
			Entry(main, "Credits", "Credits", () => menu.SwitchState(MainMenuButtonPanel.MenuState.CREDITS)),
			Entry(main, "Quit", "Quit", start.OnQuit),
		};
		// One action, shared by the Back entries of options and Twitch, returns the menu to its
		// started state.
		UnityAction back = () => menu.SwitchState(MainMenuButtonPanel.MenuState.MENUSTARTED);

		VerticalButtonPanel options = Ui<VerticalButtonPanel>(menu.gameObject, "OptionsPanel", false);
		menu.OptionsPanel = options.gameObject;
		// The mixer comes from the registered SoundManager prefab, so both sliders below drive the
		// same mixer as the sound manager.
		AudioMixer mixer = ((GameObject)Resources.Load("SoundManager")).GetComponent<SoundManager>().Mixer;
		Volume(options.gameObject, "Music", "MusicVolume", mixer);
		Volume(options.gameObject, "Sound", "SoundVolume", mixer);
		// The player-name field is an Image object that gets a MainMenuInput, and it leads the
		// options column before Back.
		menu.PlayerNameInput = Ui<Image>(options.gameObject, "PlayerName").gameObject.AddComponent<MainMenuInput>();
		options.Buttons = new Selectable[] { menu.PlayerNameInput, Entry(options, "OptionsBack", "Back", back) };

		VerticalButtonPanel twitchColumn = Ui<VerticalButtonPanel>(menu.gameObject, "TwitchPanel", false);
		TwitchPanel twitch = twitchColumn.gameObject.AddComponent<TwitchPanel>();
		menu.TwitchPanel = twitch.gameObject;
		twitch.Channel = Ui<Image>(twitch.gameObject, "Channel").gameObject.AddComponent<TwitchInput>();
		twitch.Login = Ui<Image>(twitch.gameObject, "Login").gameObject.AddComponent<TwitchInput>();
		twitch.OAuth = Ui<Image>(twitch.gameObject, "OAuth").gameObject.AddComponent<TwitchInput>();
		// The join button gets an empty label; the next lines find that label's Text child,
		// including inactive ones, so the panel can change its words.
		twitch.ToggleButton = Label(Ui<Button>(twitch.gameObject, "JoinChannel"), "");
		twitch.ToggleButton.onClick.AddListener(twitch.ToggleJoin);
		twitch.EnableButtonText = twitch.ToggleButton.GetComponentInChildren<Text>(true);
		twitchColumn.Buttons = new Selectable[] { Entry(twitchColumn, "TwitchBack", "Back", back) };

		CreditsScreen credits = menu.Credits = Ui<CreditsScreen>(canvas, "Credits", false);
		credits.MyScrollRect = Ui<ScrollRect>(credits.gameObject, "CreditsScroll");
		credits.MyScrollRect.content = Ui<RectTransform>(credits.MyScrollRect.gameObject, "CreditsContent");
		// The content is 1100 units tall with no added width, giving the scroll rect room to
		// scroll the credits text.
		credits.MyScrollRect.content.sizeDelta = new Vector2(0f, 1100f);
		credits.TextObject = Ui<Text>(credits.MyScrollRect.content.gameObject, "CreditsText");
		credits.TextObject.text = "Oh...Sir!! The Hollywood Roast\n\nThank you for playing!";
		credits.MyScrollBar = Ui<Scrollbar>(credits.gameObject, "CreditsScrollBar", false);
		// When the credits end, the controller switches to the main column.
		credits.SwitchToObjectOnEnd = main.gameObject;
		Label(Ui<MenuButton>(credits.gameObject, "CreditsBack"), "Back").onClick.AddListener(credits.FadeOut);

		ConfirmBox quit = start.ConfirmBox = Ui<ConfirmBox>(canvas, "QuitConfirmBox", false);
		quit.InfoText = Ui<Text>(quit.gameObject, "QuitQuestion");
		quit.InfoText.text = "Quit the game?";
		quit.AcceptButton = Label(Ui<MenuButton>(quit.gameObject, "QuitYes"), "Yes");
		quit.AcceptButton.onClick.AddListener(Application.Quit);
		quit.DeclineButton = Label(Ui<MenuButton>(quit.gameObject, "QuitNo"), "No");
		// No hides only the question box; the quit question itself is answered by Application.Quit
		// on Yes.
		quit.DeclineButton.onClick.AddListener(() => quit.gameObject.SetActive(false));
		quit.DontShowAgainToggle = Ui<Toggle>(quit.gameObject, "DontShowAgain", false);

		Ui<MainMenuHands>(canvas, "Hands");
		// The splash and trailer objects are parented with worldPositionStays false, so they keep
		// their local values under the canvas.
		new GameObject("Splash", typeof(RectTransform), typeof(GUITexture), typeof(SplashMovie)).transform.SetParent(canvas.transform, false);
		new GameObject("Trailer", typeof(RectTransform), typeof(GUITexture), typeof(AudioSource), typeof(TrailerMovie)).transform.SetParent(canvas.transform, false);
		Singletons();
	}

	// An entry of a menu column, with its label and what it runs.
	static MainMenuButton Entry(VerticalButtonPanel panel, string name, string label, UnityAction onClick)
	{
		// The button's name is its object's name and the label is its visible text, e.g.
		// "QuickPlay" shows "Quick Play".
		MainMenuButton button = Label(Ui<MainMenuButton>(panel.gameObject, name), label);
		button.onClick.AddListener(onClick);
		return button;
	}

	// A volume of the mixer: its slider and its on/off button.
	static void Volume(GameObject panel, string name, string parameter, AudioMixer mixer)
	{
		// The slider object's name also prefixes its children, e.g. "Music" gives the children
		// "MusicVolume" and "MusicOnOff".
		MainMenuSlider volume = Ui<MainMenuSlider>(panel, name);
		volume.Mixer = mixer;
		// The parameter names the mixer's exposed value that this slider sets, "MusicVolume" or
		// "SoundVolume".
		volume.MixerParameter = parameter;
		volume.Slider = Ui<Slider>(volume.gameObject, name + "Volume");
		volume.Button = Label(Ui<Button>(volume.gameObject, name + "OnOff"), "ON");
	}

	// The game's singletons stand in the first scene; they are kept when a scene loads, so they are made only once.
	static void Singletons()
	{
		// GameObject.Find sees only active objects by name; a singleton already kept from an
		// earlier scene is found and not made twice.
		foreach (string name in new[] { "SoundManager", "GameSettings", "GameState" })
		{
			// Instantiate names its copy with a "(Clone)" suffix, so the name is set back; without
			// it, Find would miss the kept object on the next scene and make a duplicate.
			if (!GameObject.Find(name))
				UnityEngine.Object.Instantiate(Resources.Load(name)).name = name;
		}
	}

	// Every scene's camera, with its fades, and event system.
	static void Basics()
	{
		// The MainCamera tag lets Camera.main find this camera.
		new GameObject("Main Camera", typeof(Camera), typeof(CameraController)) { tag = "MainCamera" };
		new GameObject("EventSystem", typeof(EventSystem));
	}

	// A scene's screen-sized canvas; its controller's pause menu (Resume, and Quit with its question) stays hidden until a
	// match is paused, and covers the whole screen.
	static GameObject SceneCanvas()
	{
		GameObject canvas = Canvas<CanvasController>("Canvas");
		((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		CanvasController controller = canvas.GetComponent<CanvasController>();
		// The pause menu starts inactive; the controller's OnPause shows it.
		RectTransform menu = Ui<Image>(canvas, "Menu", false).rectTransform;
		// Anchors from zero to one with a zero size delta stretch the menu over the whole canvas.
		menu.anchorMin = Vector2.zero;
		menu.anchorMax = Vector2.one;
		menu.sizeDelta = Vector2.zero;
		controller.Menu = menu.gameObject;
		controller.ResumeButton = Label(Ui<MenuButton>(controller.Menu, "ResumeButton"), "Resume");
		controller.ResumeButton.onClick.AddListener(controller.OnResume);
		Label(Ui<MenuButton>(controller.Menu, "QuitMatch"), "Quit").onClick.AddListener(controller.OnQuit);
		// The question box sits inside the pause menu and starts hidden, so it can only show while
		// the menu is shown.
		ConfirmBox quit = controller.ConfirmBox = Ui<ConfirmBox>(controller.Menu, "ConfirmBox", false);
		quit.InfoText = Ui<Text>(quit.gameObject, "QuitMatchQuestion");
		quit.InfoText.text = "Leave the match?";
		quit.AcceptButton = Label(Ui<MenuButton>(quit.gameObject, "QuitMatchYes"), "Yes");
		quit.AcceptButton.onClick.AddListener(controller.OnQuitAccepted);
		quit.DeclineButton = Label(Ui<MenuButton>(quit.gameObject, "QuitMatchNo"), "No");
		quit.DeclineButton.onClick.AddListener(() => quit.gameObject.SetActive(false));
		return canvas;
	}

	// The selection: the wheel of gentlemen or scenes in its frame, with the info panel, and the bottom Back and Select buttons.
	// The singletons come first, as their Awake sets the instances that the selection's Awake uses.
	static void NewSelection()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		SelectionWheeler wheeler = Ui<SelectionWheeler>(canvas, "SelectionWheeler");
		// One linear curve object, rising from 0 to 1 over one unit, is shared by all four of the
		// wheeler's curves.
		wheeler.RiseUpCurve = wheeler.ShakeCurve = wheeler.InfoSlideInCurve = wheeler.ElementSlideInCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		// Two source buttons, gentlemen first and mods second, each with its image and its name as
		// label.
		wheeler.GentelmanSourceButtons = new[] { LabelledButton<SideButton>(wheeler.gameObject, "Gentlemen"), LabelledButton<SideButton>(wheeler.gameObject, "Mods") };
		wheeler.SteamModOnlineConfirmBox = ModPrompt(wheeler, "SteamModOnline", "Your opponent sees this mod only if he has it from the Workshop too; else he sees the gentleman it is made from. Play it?");
		wheeler.CustomModOnlineConfirmBox = ModPrompt(wheeler, "CustomModOnline", "Your opponent doesn't have this mod: he sees the gentleman it is made from. Play it?");
		// An empty question gives a notice with OK only; its text comes from the localization term
		// set on the next line instead.
		wheeler.LockedModPromptConfirmBox = ModPrompt(wheeler, "LockedModPrompt", "");
		wheeler.LockedModPromptConfirmBox.InfoText.gameObject.AddComponent<Localize>().Term = "Selection/MOD_BASE_CHARACTER_LOCKED";
		SelectionFrame frame = Ui<SelectionFrame>(wheeler.gameObject, "SelectionFrame");
		wheeler.FrameRectTransform = (RectTransform)frame.transform;
		// Three frame entries, all left at their default values.
		frame.Frames = new SelectionFrame.FrameSprites[3];
		frame.LeftButton = Label(Ui<Button>(frame.gameObject, "Previous"), "<");
		// Previous turns the wheel by -1 and Next by +1.
		frame.LeftButton.onClick.AddListener(() => wheeler.OnSelect(-1));
		frame.RightButton = Label(Ui<Button>(frame.gameObject, "Next"), ">");
		frame.RightButton.onClick.AddListener(() => wheeler.OnSelect(1));
		SelectionInfo info = Ui<SelectionInfo>(wheeler.gameObject, "Info");
		// The tab button made here serves as the template from which the info panel copies its
		// tabs.
		info.TabButtonObjAsPrefab = Label(Ui<Button>(info.gameObject, "Tab"), "").gameObject;
		info.Vulnerabilities = Ui<RectTransform>(info.gameObject, "Vulnerabilities");
		info.VulnerabilitiesText = Ui<Text>(info.Vulnerabilities.gameObject, "VulnerabilitiesText");
		// The Prefabs container is inactive, so the selection element template under it stays
		// inactive too.
		SelectionElement element = Ui<SelectionElement>(Ui<RectTransform>(canvas, "Prefabs", false).gameObject, "SelectionElement");
		element.gameObject.AddComponent<OSGentelmanAnimator>();
		// The element's GentelmanAnimator field is left None even though an OSGentelmanAnimator
		// was just added.
		Engine.None(element, "GentelmanAnimator");
		element.InfoButtonContainer = Ui<RectTransform>(element.gameObject, "InfoButtonContainer").gameObject;
		element.InfoButton = Ui<Button>(element.InfoButtonContainer, "InfoButton");
		NewSelectionController controller = Ui<NewSelectionController>(canvas, "NewSelectionController");
		controller.SelectionBottomButtonLeft = Ui<RectTransform>(controller.gameObject, "BackContainer");
		LabelledButton<SelectionBottomButton>(controller.SelectionBottomButtonLeft.gameObject, "Back");
		controller.SelectionBottomButtonRight = Ui<RectTransform>(controller.gameObject, "SelectContainer");
		LabelledButton<SelectionBottomButton>(controller.SelectionBottomButtonRight.gameObject, "Select");
	}

	// The campaign's stage, before its duel and after it: the stage, the opponent, the scene, the three conditions and the
	// result; a button on, and one back.
	static void SingleModeInfo()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		SingleModeInfoController info = Ui<SingleModeInfoController>(canvas, "SingleModeInfo");
		Engine.None(info, "LeftPortraitPanel");
		Engine.None(info, "RightPortraitPanel");
		info.Label = Ui<Text>(info.gameObject, "Stage");
		info.OpponentText = Ui<Text>(info.gameObject, "Opponent");
		info.SceneText = Ui<Text>(info.gameObject, "Scene");
		// The three condition texts are stored in order, index 0 to 2.
		info.Conditions = new[] { Ui<Text>(info.gameObject, "Condition0"), Ui<Text>(info.gameObject, "Condition1"), Ui<Text>(info.gameObject, "Condition2") };
		info.ResultText = Ui<Text>(info.gameObject, "Result");
		Button next = Ui<Button>(info.gameObject, "Continue");
		next.onClick.AddListener(info.OnContinue);
		info.ContinueText = Ui<Text>(next.gameObject, "ContinueLabel");
		Label(Ui<Button>(info.gameObject, "Back"), "Back").onClick.AddListener(info.OnBack);
	}

	// A question of the selection about the mod chosen, hidden until it asks; a notice (no question) has its OK only.
	static ConfirmBox ModPrompt(SelectionWheeler wheeler, string name, string question)
	{
		// The box is created inactive under the wheeler, so it is hidden until the wheeler shows
		// it.
		ConfirmBox box = Ui<ConfirmBox>(wheeler.gameObject, name + "ConfirmBox", false);
		box.InfoText = Ui<Text>(box.gameObject, name + "Question");
		box.InfoText.text = question;
		// A question gives Yes and No; an empty one gives OK, and its No is created inactive, as
		// for LockedModPrompt.
		box.AcceptButton = Label(Ui<Button>(box.gameObject, "AcceptButton"), question == "" ? "OK" : "Yes");
		box.DeclineButton = Label(Ui<Button>(box.gameObject, "DeclineButton", question != ""), "No");
		return box;
	}

	// A button with its image and a label that shows its name.
	static T LabelledButton<T>(GameObject parent, string name) where T : Button
	{
		// The label repeats the button's name, so "Back" shows "Back".
		T button = Label(Ui<T>(parent, name), name);
		// The Image is added after the label's child is made; it sits on the button's own object.
		button.gameObject.AddComponent<Image>();
		return button;
	}

	// The loading screen: its content and clapboard hidden until a stage loads.
	static GameObject LoadingScreenCanvas()
	{
		GameObject canvas = Canvas<LoadingScreen>("LoadingScreenCanvas");
		LoadingScreen loading = canvas.GetComponent<LoadingScreen>();
		// Content and the cut machine both start inactive; the loading screen shows them when a
		// stage loads.
		loading.Content = Ui<RectTransform>(canvas, "Content", false).gameObject;
		loading.CloseButton = Label(Ui<Button>(loading.Content, "CloseButton"), "");
		loading.CutMachine = Ui<RectTransform>(canvas, "CutMachine", false);
		// The clapboard has two rows, action then hint, and three columns, left, scene and right.
		loading.ClapboardRowsTexts = new[] { Ui<Text>(loading.CutMachine.gameObject, "Action"), Ui<Text>(loading.CutMachine.gameObject, "Hint") };
		loading.ClapboardColumnsTexts = new[] { Ui<Text>(loading.CutMachine.gameObject, "Left"), Ui<Text>(loading.CutMachine.gameObject, "Scene"), Ui<Text>(loading.CutMachine.gameObject, "Right") };
		return canvas;
	}

	// A UI object under a parent.
	static T Ui<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		// The object is made with a RectTransform so that it lays out as UI under its canvas.
		var go = new GameObject(name, typeof(RectTransform));
		// Passing false keeps the new object's local position and scale instead of its world ones.
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		// An object has exactly one transform, so a RectTransform request returns the existing one
		// instead of adding a component.
		return typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	// A button's label: a text child that shows what the button does.
	static T Label<T>(T button, string text) where T : Component
	{
		// The label child is named after its button plus "Label", e.g. "QuitYesLabel".
		Ui<Text>(button.gameObject, button.name + "Label").text = text;
		return button;
	}

	/// <summary>
	/// Music objects carry a looping AudioSource whose clip is named after the object, plus the
	/// music controller of type T.
	/// </summary>
	static GameObject Music<T>(string name) where T : MusicController
	{
		var music = new GameObject(name, typeof(AudioSource), typeof(T));
		var source = music.GetComponent<AudioSource>();
		source.clip = new AudioClip { name = name };
		source.loop = true;
		return music;
	}

	/// <summary>
	/// The canvas object carries its controller T beside the Canvas, so callers fetch T from the
	/// returned object.
	/// </summary>
	static GameObject Canvas<T>(string name) where T : Component
	{
		return new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(T));
	}
}
