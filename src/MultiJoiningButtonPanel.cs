using UnityEngine;
using UnityEngine.UI;

// "multijoining": the player's gentleman and online record, and the way into a match: a public room with any opponent, or
// a private one that a player makes under a name and the other joins by that name. With two in the room both go on to
// MultiModeInfoController's scene; Back leaves Photon for the selection. What the last meeting and match left is cleared
// here (ResetMultiplayerData), so that the next meeting waits for the new opponent.
public class MultiJoiningButtonPanel : MonoBehaviour
{
	public static MultiJoiningButtonPanel MultiJoiningButtonPanelInstance;

	public PortraitPanel LeftPortraitPanel;
	public InputField RoomNameInput;
	public Text InfoText;

	private bool Leaving;

	private void Awake()
	{
		MultiJoiningButtonPanelInstance = this;
		GameSettings.Instance.LastSceneWasInMultiJoining = true;
		GameSettings.Instance.ResetMultiplayerData();
	}

	private void Start()
	{
		LeftPortraitPanel.PortraitImage.sprite = OSAnimationManager.Instance.GetPortrait(GentelmenListManager.GetGentelmanDesc(GameSettings.Instance.GetMyNetGentelmanId()));
		LeftPortraitPanel.PortraitName.text = GameState.Instance.GetData().MultiNickName;
		UpdateMultiStatsUI(LeftPortraitPanel);
	}

	private void Update()
	{
		if (!Leaving && OSNetController.IsConnectedInRoomAndTwoPlayers())
		{
			Leaving = true;
			GameSettings.Instance.LoadScene("multimodeinfo", false);
		}
	}

	public void UpdateMultiStatsUI(PortraitPanel panel)
	{
		GameState.GameData data = GameState.Instance.GetData();
		GameController.ShowMultiStats(panel, data.MultiWinsCount, data.MultiLosesCount, data.MultiAbandonedCount, GameState.Instance.GetNewTextForRankPlce(true));
	}

	public void OnPublicRoom()
	{
		GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PUBLIC;
		InfoText.text = "Looking for an opponent...";
		OSNetController.Get().JoinRandomRoom();
	}

	public void OnCreatePrivateRoom()
	{
		GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PRIVATE;
		OSNetController.Get().CreatePrivateRoom(RoomNameInput.text);
	}

	public void OnJoinPrivateRoom()
	{
		GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PRIVATE;
		OSNetController.Get().JoinPrivateRoom(RoomNameInput.text);
	}

	public void OnBack()
	{
		OSNetController.Get().Disconnect();
		GameSettings.Instance.LoadScene("newselection", false);
	}

	private void OnJoinedRoom()
	{
		InfoText.text = "Waiting for an opponent in room " + PhotonNetwork.room.Name;
	}

	private void OnPhotonCreateRoomFailed()
	{
		InfoText.text = "A room of that name is open already";
	}

	private void OnPhotonJoinRoomFailed()
	{
		InfoText.text = "No room of that name is free";
	}

	private void OnFailedToConnectToPhoton()
	{
		InfoText.text = "No connection to the server";
	}
}
