using UnityEngine;

// The connection to Photon, kept across scenes: it connects when a room is asked for, then joins a random room (and makes
// a public one when none is free) or makes or joins a private room by its name. A room holds the two players of a match.
public class OSNetController : MonoBehaviour
{
	public static OSNetController Instance;

	private bool Joining;
	private string RoomName;
	private bool CreateRoom;

	private void Awake()
	{
		Instance = this;
	}

	public static OSNetController Get()
	{
		return Instance;
	}

	public static bool IsConnectedInRoomAndTwoPlayers()
	{
		return PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.room.PlayerCount == 2;
	}

	public void JoinRandomRoom()
	{
		Join(null, false);
	}

	public void CreatePrivateRoom(string roomName)
	{
		Join(roomName, true);
	}

	public void JoinPrivateRoom(string roomName)
	{
		Join(roomName, false);
	}

	private void Join(string roomName, bool create)
	{
		Joining = true;
		RoomName = roomName;
		CreateRoom = create;
		if (PhotonNetwork.connected)
		{
			OnConnectedToMaster();
		}
		else
		{
			PhotonNetwork.ConnectUsingSettings(GameSettings.Instance.PhotonMultiVer);
		}
	}

	private void OnConnectedToMaster()
	{
		if (!Joining)
		{
			return;
		}
		Joining = false;
		if (RoomName == null)
		{
			PhotonNetwork.JoinRandomRoom();
		}
		else if (CreateRoom)
		{
			PhotonNetwork.CreateRoom(RoomName, new RoomOptions { IsVisible = false, MaxPlayers = 2 }, TypedLobby.Default);
		}
		else
		{
			PhotonNetwork.JoinRoom(RoomName);
		}
	}

	private void OnPhotonRandomJoinFailed()
	{
		PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
	}

	public void Disconnect()
	{
		Joining = false;
		PhotonNetwork.Disconnect();
	}
}
