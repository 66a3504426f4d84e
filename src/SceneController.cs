using System;
using UnityEngine;

// A stage: sets itself up from the settings (the two gentlemen, their roles, what they say in the intro and the outro),
// shows whose turn it is, and holds the scene's shared parts. Online, each side tells the other once its stage is set
// up (the handshake); the room's master then draws the roles for both, and the stage is loaded.
public class SceneController : MonoBehaviour
{
	public static SceneController Instance;

	public PersonController[] Players;
	public int[] RoleIndexToPlayerIndex;
	public string SceneName;
	public AudioClip[] TestClips;
	public Fail Fail;
	public PhotonView NetControllerPhotonView;
	public bool SceneLoaded;

	public Intro Intro;
	public Outro Outro;
	public Tutorial Tutorial;
	public GameObject[] Indicators;

	private int IndicatorIndex;
	private bool TwoPlayersInGame;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		ComebackManager.CreateSingleton();
		NGAtomManager.CreateSingleton();
		string[] ids = { GameSettings.Instance.GetGentelmanOneId(), GameSettings.Instance.GetGentelmanTwoId() };
		for (int i = 0; i < Players.Length; i++)
		{
			Players[i].Index = i;
			Players[i].Setup(ids[i]);
			VOManager.Instance.Load(Players[i].VoiceOverID, string.Empty);
		}

		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			NetControllerPhotonView = GameSettings.Instance.GetNetController().GetComponent<PhotonView>();
			NetControllerPhotonView.RPC("OnHandshake", PhotonTargets.Others);
			if (OSNetViewController.Instance.CheckHandshake())
			{
				OnHandshake();
			}
			return;
		}
		int firstRole = GameSettings.Instance.SingleStoryModeRole >= 0 ? GameSettings.Instance.SingleStoryModeRole : UnityEngine.Random.Range(0, 2);
		OnSceneRoles(firstRole, (firstRole + 1) % 2);
	}

	public void OnHandshake()
	{
		TwoPlayersInGame = true;
		if (PhotonNetwork.isMasterClient)
		{
			int firstRole = UnityEngine.Random.Range(0, 2);
			NetControllerPhotonView.RPC("OnSceneRoles", PhotonTargets.Others, firstRole, (firstRole + 1) % 2);
			OnSceneRoles(firstRole, (firstRole + 1) % 2);
		}
	}

	public bool AreTwoPlayersInGame()
	{
		return TwoPlayersInGame;
	}

	public void OnSceneRoles(int roleOnePlayerIndex, int roleTwoPlayerIndex)
	{
		RoleIndexToPlayerIndex = new[] { roleOnePlayerIndex, roleTwoPlayerIndex };
		GameBaseController.Instance.RoleIndexToPlayerIndex = RoleIndexToPlayerIndex;
		for (int role = 0; role < 2; role++)
		{
			Intro.AddSentence(new Sentence(role, "Good day, sir! I am " + Players[RoleIndexToPlayerIndex[role]].NameText.text + ".", "INTRODUCTION"));
		}
		Outro.Setup();
		for (int winner = 0; winner < 2; winner++)
		{
			int winnerRole = Array.IndexOf(RoleIndexToPlayerIndex, winner);
			Outro.AddSentence(winner, new Sentence(winnerRole, "Ha ha! Good day, sir!", "HAHA"));
			Outro.AddSentence(winner, new Sentence((winnerRole + 1) % 2, "Oh... sir!", "FALL"));
		}

		SoundManager.Instance.PlaySceneAmbience(SceneName);
		GameSettings.Instance.LastSceneWasInGame = true;
		GameSettings.Instance.DuringLoadingScene = false;
		AtomManager.Instance.LoadScene(SceneName);
		AtomManager.Instance.PrepareGame();
		SceneLoaded = true;
		GameBaseController.Instance.OnSceneLoaded();
		LoadingScreen.Instance.PrepareToHide();
	}

	// The marker by the gentleman whose turn it is.
	public void StartIndicators(int playerIndex)
	{
		IndicatorIndex = playerIndex;
		for (int i = 0; i < Indicators.Length; i++)
		{
			Indicators[i].SetActive(i == playerIndex);
		}
	}

	public void DisableIndicators()
	{
		foreach (GameObject indicator in Indicators)
		{
			indicator.SetActive(false);
		}
	}

	public void SwitchIndicators()
	{
		StartIndicators((IndicatorIndex + 1) % 2);
	}
}
