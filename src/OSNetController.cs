using System;
using UnityEngine;

public class OSNetController : MonoBehaviour
{
	private const string Online = "owned by: The online match through the Photon stand-in";

	public static OSNetController Instance;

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

	public void Disconnect() { throw new NotImplementedException(Online); }
}
