// Stand-in for Photon PUN classic's helpers (PhotonClasses.cs): GameObject.GetActive(), IDictionary.Merge() and
// SceneManagerHelper.
using System.Collections;
using UnityEngine;

public static class GameObjectExtensions
{
	public static bool GetActive(this GameObject target)
	{
		return target.activeInHierarchy;
	}
}

public static class Extensions
{
	// Copies every entry of the source into the target, replacing the target's value of a key both have.
	public static void Merge(this IDictionary target, IDictionary addHash)
	{
		if (addHash == null || ReferenceEquals(target, addHash))
			return;
		foreach (object key in addHash.Keys)
			target[key] = addHash[key];
	}
}

public static class SceneManagerHelper
{
	public static string ActiveSceneName
	{
		get { return Application.loadedLevelName; }
	}
}
