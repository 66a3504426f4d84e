using System;
using UnityEngine;

public class SceneController : MonoBehaviour
{
	private const string Duel = "owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match";
	private const string Online = "owned by: The online match through the Photon stand-in";

	public static SceneController Instance;

	public PersonController[] Players;
	public int[] RoleIndexToPlayerIndex;
	public string SceneName;
	public AudioClip[] TestClips;
	public Fail Fail;
	public PhotonView NetControllerPhotonView;
	public bool SceneLoaded;

	private void Awake()
	{
		Instance = this;
	}

	public void StartIndicators(int playerIndex) { throw new NotImplementedException(Duel); }
	public void DisableIndicators() { throw new NotImplementedException(Duel); }
	public void SwitchIndicators() { throw new NotImplementedException(Duel); }
	public bool AreTwoPlayersInGame() { throw new NotImplementedException(Online); }
	public void OnHandshake() { throw new NotImplementedException(Online); }
	public void OnSceneRoles(int roleOnePlayerIndex, int roleTwoPlayerIndex) { throw new NotImplementedException(Online); }
}
