using System;
using UnityEngine;

public class GameController : MonoBehaviour
{
	private const string Online = "owned by: The online match through the Photon stand-in";

	public static GameController GCInstance;

	public CameraController CameraController;

	public PortraitPanel LeftPortraitPanel;
	public PortraitPanel RightPortraitPanel;

	protected bool WasConnected;
	protected bool Abandoned;
	protected bool AbandonedInGame;
	protected bool OpponentAbandoned;
	protected bool OpponentAbandonedInGame;
	protected bool Disconnected;

	protected void Awake()
	{
		GCInstance = this;
	}

	protected void Update()
	{
		if (GameSettings.DoOnRemoteOpponentState)
		{
			GameSettings.DoOnRemoteOpponentState = false;
			OnRemoteOpponentState();
		}
	}

	public virtual void OnFadedIn()
	{
	}

	public virtual void OnFadedOut()
	{
	}

	public virtual void OnAbandoned(bool inGame = false)
	{
		Abandoned = true;
		AbandonedInGame = inGame;
	}

	public virtual void OnOpponentAbandoned(bool inGame = false)
	{
		OpponentAbandoned = true;
		OpponentAbandonedInGame = inGame;
	}

	public virtual void OnDisconnected()
	{
		Disconnected = true;
	}

	public void OnRemoteOpponentState()
	{
		GameSettings.IsFreshRemoteOpponentState = true;
		UpdateMultiStatsUI(true);
	}

	public void UpdateMultiStatsUI(bool updateLeft, bool updateRight = false)
	{
		throw new NotImplementedException(Online);
	}
}
