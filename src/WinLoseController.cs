/*
 * Shows the match result and turns the player's choice into a scene load; every load goes through
 * a fade-out whose end loads NextScene. Offline, each choice leaves at once. Online, a rematch or
 * a change of stage is sent to the other side by RPC, and flags record what was asked here and
 * what arrived from the other side. Messages that arrived before this scene started are held in
 * GameSettings and replayed in Start. Once the opponent has left, rematch and stage-change clicks
 * do nothing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The result of a match ("winlose"): who won, then a rematch on the same stage, another stage, or back to the menu.
// Online, a rematch waits until both want it, and the other stage is one that both have, drawn by the room's master.
public class WinLoseController : GameController
{
	public enum WinLose { SINGLE_LOSE, MULTIPLAYER_WIN, MULTIPLAYER_LOSE, MULTIPLAYER_ABANDONED, MULTIPLAYER_DISCONNECTED }

	public enum WinLoseFinalWinner { NONE, ME, OPPONENT }

	public static WinLoseController Instance;

	public string SceneToLoad;

	public Text ResultText;

	private string NextScene;

	private bool RematchWanted;
	private bool RemoteRematchWanted;
	private bool RandomRematchWanted;
	private string RemoteAvailableScenes;
	private bool OpponentLeft;

	private new void Awake()
	{
		base.Awake();
		Instance = this;
	}

	private void Start()
	{
		GameSettings.Instance.LastSceneWasInWinLose = true;
		CameraController.GameController = this;
		CameraController.SetFadeInProgress(0f, true);
		CameraController.FadeIn();
		ResultText.text = GetResultText();
		// An abandoned match counts as the opponent gone, so the online rematch and stage change
		// are blocked.
		OpponentLeft = GameSettings.Instance.WinLoseType == WinLose.MULTIPLAYER_ABANDONED;
		GameSettings settings = GameSettings.Instance;
		// Each held message is cleared before it is replayed, so it is handled once; they run in
		// the order rematch, random rematch, then player left.
		if (settings.WinLoseRematchReceived)
		{
			settings.WinLoseRematchReceived = false;
			OnRemoteRematch();
		}
		if (settings.WinLoseRandomRematchReceived)
		{
			settings.WinLoseRandomRematchReceived = false;
			OnRemoteRandomRematch(settings.WinLoseAvailableScenes);
		}
		if (settings.WinLosePlayerLeft)
		{
			settings.WinLosePlayerLeft = false;
			OnRemotePlayerLeft(settings.WinLosePlayerLeftInGame);
		}
	}

	private static bool IsOnline()
	{
		return GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER;
	}

	private static void NetSend(string methodName, params object[] parameters)
	{
		// The call goes to every other player in the room through the net controller's PhotonView.
		GameSettings.Instance.GetNetController().GetComponent<PhotonView>().RPC(methodName, PhotonTargets.Others, parameters);
	}

	private string GetResultText()
	{
		if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER)
		{
			// Offline, gentleman one's name is shown when FinalWinner is ME, and gentleman two's
			// for NONE or OPPONENT.
			string winnerId = GameSettings.Instance.FinalWinner == WinLoseFinalWinner.ME ? GameSettings.Instance.GetGentelmanOneId() : GameSettings.Instance.GetGentelmanTwoId();
			return GentelmenListManager.GetGentelmanDesc(winnerId)._Name + " wins!";
		}
		switch (GameSettings.Instance.WinLoseType)
		{
			case WinLose.MULTIPLAYER_WIN:
				return "You win!";
			case WinLose.MULTIPLAYER_ABANDONED:
				return I2.Loc.ScriptLocalization.Get("OnlineMulti/OPPONENT_ABANDONED");
			case WinLose.MULTIPLAYER_DISCONNECTED:
				return I2.Loc.ScriptLocalization.Get("OnlineMulti/DISCONNECTED");
			// MULTIPLAYER_LOSE and SINGLE_LOSE both end up here.
			default:
				return "You lose!";
		}
	}

	// The same gentlemen on the same stage.
	public void OnRematch()
	{
		if (IsOnline())
		{
			// RematchWanted makes later clicks do nothing, so the request is sent only once;
			// TwitchEnabled is sent along with it.
			if (!OpponentLeft && !RematchWanted)
			{
				RematchWanted = true;
				NetSend("OnRematch", GameSettings.Instance.TwitchEnabled);
				TryRematch();
			}
			return;
		}
		// Offline, the Unity scene of the current SceneId loads right away.
		GameSettings.Instance.DoRematchAfterFight = true;
		SceneToLoad = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName;
		Leave(SceneToLoad);
	}

	// The same gentlemen, another stage from the selection.
	public void OnChangeScene()
	{
		if (IsOnline())
		{
			if (!OpponentLeft && !RandomRematchWanted)
			{
				RandomRematchWanted = true;
				// Sends this player's available scenes as JSON, then tries the draw, which happens
				// only on the master once the other side's list has arrived.
				NetSend("OnRandomRematch", GameState.Instance.GetAvailableScenesAsJson(), GameSettings.Instance.TwitchEnabled);
				DrawRandomScene();
			}
			return;
		}
		GameSettings.Instance.ChangeSceneAfterFight = true;
		Leave("newselection");
	}

	public void OnBack()
	{
		if (IsOnline())
		{
			// Tells the other side that this player left outside the game (false) before the net
			// controller is destroyed and the connection is closed.
			NetSend("OnPlayerLeft", false);
			GameSettings.Instance.DestroyNetController();
			OSNetController.Get().Disconnect();
		}
		Leave("menu");
	}

	private void Leave(string scene)
	{
		NextScene = scene;
		CameraController.FadeOut();
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene(NextScene, true);
	}

	public void OnRemoteRematch()
	{
		// OpponentLeft is not checked here; the remote wish is kept until this player also asks.
		RemoteRematchWanted = true;
		TryRematch();
	}

	private void TryRematch()
	{
		// The first side to ask waits; on each side, whichever of the two wishes comes last starts
		// the load.
		if (RematchWanted && RemoteRematchWanted)
		{
			GameSettings.Instance.DoRematchAfterFight = true;
			SceneToLoad = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName;
			Leave(SceneToLoad);
		}
	}

	public void OnRemoteRandomRematch(string availableScenesJson)
	{
		// Kept so that the draw can still happen if this player asks later, since OnChangeScene
		// also calls DrawRandomScene.
		RemoteAvailableScenes = availableScenesJson;
		DrawRandomScene();
	}

	// The master draws the stage of the random rematch from those that both players have.
	private void DrawRandomScene()
	{
		// Needs both wishes and the remote list; a client that is not the master does nothing here
		// and waits for OnSetRandomScene.
		if (RandomRematchWanted && RemoteAvailableScenes != null && PhotonNetwork.isMasterClient)
		{
			string[] common = GameState.Instance.GetAvailableScenes().List.Intersect(JsonUtility.FromJson<StringList>(RemoteAvailableScenes).List).ToArray();
			// Random.Range with ints excludes its upper bound, so with three common scenes the
			// index is 0, 1 or 2.
			string sceneId = common[Random.Range(0, common.Length)];
			NetSend("OnSetRandomScene", sceneId);
			// The master applies the same id locally, so both sides load the same stage.
			OnRemoteSetRandomScene(sceneId);
		}
	}

	public void OnRemoteSetRandomScene(string sceneId)
	{
		// SceneId is set before leaving, so the next match uses the drawn stage.
		GameSettings.Instance.SceneId = sceneId;
		SceneToLoad = Google2u.SceneList.Instance.GetRow(sceneId)._UnitySceneName;
		Leave(SceneToLoad);
	}

	public void OnRemotePlayerLeft(bool inGame)
	{
		OpponentLeft = true;
		// The notice is added below the result; from now on only Back does anything.
		ResultText.text += "\n" + I2.Loc.ScriptLocalization.Get("OnlineMulti/OPPONENT_ABANDONED");
	}
}
