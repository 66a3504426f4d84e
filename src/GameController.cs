/*
 * Base controller for a game scene that tracks online match state and shows the players' online
 * records beside their portraits. Awake registers the instance globally. Each frame, Update
 * services a flag raised elsewhere to refresh the opponent's stats. Once a subclass sets
 * WasConnected, Update also watches Photon for a dropped connection or an opponent who has left.
 * The virtual hooks only record flags, and those flags stop Update from reporting the same event
 * again; subclasses override the hooks to react.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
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
		// Each controller that wakes replaces the static reference, so GCInstance points to the
		// most recently awoken one.
		GCInstance = this;
	}

	protected void Update()
	{
		if (GameSettings.DoOnRemoteOpponentState)
		{
			// The flag is cleared before the call, so one raising of it gives exactly one refresh.
			GameSettings.DoOnRemoteOpponentState = false;
			OnRemoteOpponentState();
		}

		// Online, a connection that drops without the player leaving, or an opponent gone from the room.
		if (WasConnected && !Abandoned && !Disconnected && !PhotonNetwork.connected)
		{
			// The Disconnected flag set in OnDisconnected stops this from firing every frame, and
			// Abandoned keeps the player's own leaving from counting as a drop.
			OnDisconnected();
		}
		else if (WasConnected && !OpponentAbandoned && PhotonNetwork.inRoom && PhotonNetwork.room.PlayerCount < 2)
		{
			// The else means this is checked only while still connected, and OpponentAbandoned,
			// set by the base hook, stops repeats.
			OnOpponentAbandoned(true);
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

	// The online records beside the portraits: the player's from the save, the opponent's as he sent it; or only the
	// player's ranking place. A place not known yet leaves the portrait's own text ("Checking ranking...").
	public void UpdateMultiStatsUI(bool withOpponent, bool placeOnly = false)
	{
		if (!LeftPortraitPanel)
		{
			return;
		}
		GameSettings settings = GameSettings.Instance;
		GameState.GameData data = GameState.Instance.GetData();
		// An index of 0 puts the player on the left panel; any other value, such as 1, puts the
		// player on the right and the opponent on the left.
		PortraitPanel mine = settings.NetGentelmanIndex == 0 ? LeftPortraitPanel : RightPortraitPanel;
		PortraitPanel opponent = settings.NetGentelmanIndex == 0 ? RightPortraitPanel : LeftPortraitPanel;
		if (placeOnly)
		{
			string place = GameState.Instance.GetNewTextForRankPlce(true);
			if (place != string.Empty)
			{
				mine.PortraitPlaceText.text = place;
			}
			return;
		}
		ShowMultiStats(mine, data.MultiWinsCount, data.MultiLosesCount, data.MultiAbandonedCount, GameState.Instance.GetNewTextForRankPlce(true));
		if (withOpponent)
		{
			ShowMultiStats(opponent, settings.MultiOpponentWinsCount, settings.MultiOpponentLosesCount, settings.MultiOpponentAbandonedCount, GameState.Instance.GetNewTextForRankPlce(false));
		}
	}

	public static void ShowMultiStats(PortraitPanel panel, int wins, int loses, int abandoned, string place)
	{
		// For example, 3 wins and 2 losses give "Wins 3 Losses 2".
		panel.PortraitWinLoseText.text = "Wins " + wins + " Losses " + loses;
		panel.PortraitAbandonedText.text = "Abandoned " + abandoned;
		if (place != string.Empty)
		{
			panel.PortraitPlaceText.text = place;
		}
	}
}
