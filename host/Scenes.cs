// What the editor holds: the prefabs that the game loads by name and the objects of each scene. A builder names
// only the objects that the code shares, array lengths and the inspector values that the code needs; the engine
// wires the rest as Unity's deserialization leaves it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterPrefab("GameSettings", () => new GameObject("GameSettings", typeof(GameSettings), typeof(OSInputController)));
		Engine.RegisterPrefab("GameState", () => new GameObject("GameState", typeof(GameState), typeof(WorkshopController), typeof(GentelmanManager)));
		Engine.RegisterPrefab("SoundManager", () => new GameObject("SoundManager", typeof(SoundManager)));
		Engine.RegisterPrefab("CreditsMusic", () => Music<CreditsMusic>("CreditsMusic"));
		Engine.RegisterPrefab("TwitchIconCanvas", () => Canvas<TwitchIconCanvas>("TwitchIconCanvas"));
		Engine.RegisterPrefab("MainMenuMusic", () => Music<MainMenuMusic>("MainMenuMusic"));
		Engine.RegisterPrefab("LoadingScreenCanvas", LoadingScreenCanvas);

		Engine.RegisterScene("menu", () =>
		{
			Basics();
			SceneCanvas();
			Singletons();
		});
	}

	// The game's singletons stand in the first scene; they are kept when a scene loads, so they are made only once.
	static void Singletons()
	{
		foreach (string name in new[] { "SoundManager", "GameSettings", "GameState" })
		{
			if (!GameObject.Find(name))
				UnityEngine.Object.Instantiate(Resources.Load(name)).name = name;
		}
	}

	// Every scene's camera, with its fades, and event system.
	static void Basics()
	{
		new GameObject("Main Camera", typeof(Camera), typeof(CameraController)) { tag = "MainCamera" };
		new GameObject("EventSystem", typeof(EventSystem));
	}

	// A scene's screen-sized canvas; its controller's pause menu stays hidden until a match is paused.
	static GameObject SceneCanvas()
	{
		GameObject canvas = Canvas<CanvasController>("Canvas");
		((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		CanvasController controller = canvas.GetComponent<CanvasController>();
		controller.Menu = Ui<RectTransform>(canvas, "Menu", false).gameObject;
		controller.ResumeButton = Ui<Button>(controller.Menu, "ResumeButton");
		controller.ConfirmBox = Ui<ConfirmBox>(controller.Menu, "ConfirmBox");
		return canvas;
	}

	// The loading screen: its content and clapboard hidden until a stage loads.
	static GameObject LoadingScreenCanvas()
	{
		GameObject canvas = Canvas<LoadingScreen>("LoadingScreenCanvas");
		LoadingScreen loading = canvas.GetComponent<LoadingScreen>();
		loading.Content = Ui<RectTransform>(canvas, "Content", false).gameObject;
		loading.CloseButton = Label(Ui<Button>(loading.Content, "CloseButton"), "");
		loading.CutMachine = Ui<RectTransform>(canvas, "CutMachine", false);
		loading.ClapboardRowsTexts = new[] { Ui<Text>(loading.CutMachine.gameObject, "Action"), Ui<Text>(loading.CutMachine.gameObject, "Hint") };
		loading.ClapboardColumnsTexts = new[] { Ui<Text>(loading.CutMachine.gameObject, "Left"), Ui<Text>(loading.CutMachine.gameObject, "Scene"), Ui<Text>(loading.CutMachine.gameObject, "Right") };
		return canvas;
	}

	// A UI object under a parent.
	static T Ui<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	// A button's label: a text child that shows what the button does.
	static T Label<T>(T button, string text) where T : Component
	{
		Ui<Text>(button.gameObject, button.name + "Label").text = text;
		return button;
	}

	static GameObject Music<T>(string name) where T : MusicController
	{
		var music = new GameObject(name, typeof(AudioSource), typeof(T));
		var source = music.GetComponent<AudioSource>();
		source.clip = new AudioClip { name = name };
		source.loop = true;
		return music;
	}

	static GameObject Canvas<T>(string name) where T : Component
	{
		return new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(T));
	}
}
