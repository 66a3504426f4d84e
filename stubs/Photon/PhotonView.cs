// Stand-in for Photon PUN classic (v1 API): the PhotonView component, the [PunRPC] attribute, and PhotonHandler,
// the kept object whose Update hands the messages received from the relay to the game on the main thread.
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

public class PhotonView : MonoBehaviour
{
	[SerializeField] int viewId;

	public int viewID
	{
		get { return viewId; }
		internal set { viewId = value; }
	}

	public bool isMine
	{
		get { return PhotonNetwork.inRoom && viewId / PhotonNetwork.MaxViewIds == PhotonNetwork.LocalActor; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	void OnDestroy()
	{
		PhotonNetwork.Unregister(this);
	}
}

internal sealed class PhotonHandler : MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Dispatch();
	}

	void OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
	}
}
