using System;
using UnityEngine;
using UnityEngine.UI;

// The result of a match ("winlose"): who won, then a rematch on the same stage, another stage, or back to the menu.
public class WinLoseController : GameController
{
	private const string Online = "owned by: The online match through the Photon stand-in";

	public enum WinLose { SINGLE_LOSE, MULTIPLAYER_WIN, MULTIPLAYER_LOSE, MULTIPLAYER_ABANDONED, MULTIPLAYER_DISCONNECTED }

	public enum WinLoseFinalWinner { NONE, ME, OPPONENT }

	public static WinLoseController Instance;

	public string SceneToLoad;

	public Text ResultText;

	private string NextScene;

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
	}

	private string GetResultText()
	{
		if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER)
		{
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
			default:
				return "You lose!";
		}
	}

	// The same gentlemen on the same stage.
	public void OnRematch()
	{
		GameSettings.Instance.DoRematchAfterFight = true;
		SceneToLoad = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName;
		Leave(SceneToLoad);
	}

	// The same gentlemen, another stage from the selection.
	public void OnChangeScene()
	{
		GameSettings.Instance.ChangeSceneAfterFight = true;
		Leave("newselection");
	}

	public void OnBack()
	{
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

	public void OnRemoteRematch() { throw new NotImplementedException(Online); }
	public void OnRemoteRandomRematch(string availableScenesJson) { throw new NotImplementedException(Online); }
	public void OnRemoteSetRandomScene(string sceneId) { throw new NotImplementedException(Online); }
	public void OnRemotePlayerLeft(bool inGame) { throw new NotImplementedException(Online); }
}
