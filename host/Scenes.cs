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
		Engine.RegisterPrefab("CreditsMusic", () => Music<CreditsMusic>("CreditsMusic"));
		Engine.RegisterPrefab("TwitchIconCanvas", () => Canvas<TwitchIconCanvas>("TwitchIconCanvas"));

		Engine.RegisterScene("menu", () => Basics());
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
