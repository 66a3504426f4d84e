using System;
using UnityEngine;

public class WinLoseController : GameController
{
	private const string Online = "owned by: The online match through the Photon stand-in";

	public enum WinLose { SINGLE_LOSE, MULTIPLAYER_WIN, MULTIPLAYER_LOSE, MULTIPLAYER_ABANDONED, MULTIPLAYER_DISCONNECTED }

	public enum WinLoseFinalWinner { NONE, ME, OPPONENT }

	public static WinLoseController Instance;

	public string SceneToLoad;

	private new void Awake()
	{
		base.Awake();
		Instance = this;
	}

	public void OnRemoteRematch() { throw new NotImplementedException(Online); }
	public void OnRemoteRandomRematch(string availableScenesJson) { throw new NotImplementedException(Online); }
	public void OnRemoteSetRandomScene(string sceneId) { throw new NotImplementedException(Online); }
	public void OnRemotePlayerLeft(bool inGame) { throw new NotImplementedException(Online); }
}
