// What the editor holds: the prefabs that the game loads by name and the objects of each scene. A builder names
// only the objects that the code shares, array lengths and the inspector values that the code needs; the engine
// wires the rest as Unity's deserialization leaves it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterPrefab("GameSettings", () => new GameObject("GameSettings", typeof(GameSettings), typeof(OSInputController)));
		Engine.RegisterPrefab("GameState", () => new GameObject("GameState", typeof(GameState), typeof(WorkshopController), typeof(GentelmanManager)));
		Engine.RegisterPrefab("SoundManager", () => new GameObject("SoundManager", typeof(SoundManager)));
		Engine.RegisterPrefab("CreditsMusic", () => Music<CreditsMusic>("CreditsMusic"));
		Engine.RegisterPrefab("TwitchIconCanvas", () => Canvas<TwitchIconCanvas>("TwitchIconCanvas"));

		Engine.RegisterScene("menu", () =>
		{
			Basics();
			new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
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

	// Every scene's camera and event system.
	static void Basics()
	{
		new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		new GameObject("EventSystem", typeof(EventSystem));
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
