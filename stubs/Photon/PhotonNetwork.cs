// Stand-in for Photon PUN classic (v1 API): PhotonNetwork and its room types. It connects to the relay named by the
// setting OHSIR_RELAY (host:port, default 127.0.0.1:5055), joins or creates rooms, instantiates prefabs on every
// client of the room and sends RPCs. Callbacks are messages to every active MonoBehaviour, as PUN sends them.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }
/// <summary>
/// PUN also has AllBuffered, OthersBuffered, AllViaServer and AllBufferedViaServer. This stub has
/// only these three targets, so no RPC is kept for players who join later.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient }

/// <summary>
/// PUN's RoomOptions has more settings, such as IsOpen and CustomRoomProperties. Here only
/// visibility and the player limit reach the relay.
/// </summary>
public class RoomOptions
{
	public bool IsVisible = true;
	public byte MaxPlayers;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class Room
{
	internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();

	public string Name { get; internal set; }
	public int MaxPlayers { get; internal set; }

	public int PlayerCount
	{
		get { return Players.Count; }
	}
}

public class PhotonPlayer
{
	public readonly int ID;

	internal PhotonPlayer(int id)
	{
		ID = id;
	}

	public bool IsMasterClient
	{
		get { return PhotonNetwork.inRoom && PhotonNetwork.MasterId == ID; }
	}

	public override string ToString()
	{
		return "#" + ID.ToString("00");
	}
}

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, ConnectedToMaster, Busy, Joined }

	internal const int MaxViewIds = 1000;
	const string DefaultRelay = "127.0.0.1:5055";

	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;

	static readonly ConcurrentQueue<KeyValuePair<RelayConnection, JsonObject>> received = new ConcurrentQueue<KeyValuePair<RelayConnection, JsonObject>>();
	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static readonly Dictionary<int, GameObject> instantiated = new Dictionary<int, GameObject>();
	static State state;
	static RelayConnection connection;
	static PhotonHandler handler;
	static Room current;
	static int lastViewNumber;
	internal static int LocalActor = -1;
	internal static int MasterId;

	public static bool connected
	{
		get
		{
			KeepHandler();
			return state >= State.ConnectedToMaster;
		}
	}

	public static bool inRoom
	{
		get
		{
			KeepHandler();
			return state == State.Joined;
		}
	}

	public static Room room
	{
		get { return inRoom ? current : null; }
	}

	public static bool isMasterClient
	{
		// No offline mode exists in this stub, so outside a room this is always false. PUN returns
		// true for the local client while it is in offline mode.
		get { return inRoom && MasterId == LocalActor; }
	}

	// Connecting and rooms.
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != State.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		string address = System.Environment.GetEnvironmentVariable("OHSIR_RELAY");
		if (string.IsNullOrEmpty(address))
			address = DefaultRelay;
		int colon = address.LastIndexOf(':');
		state = State.Connecting;
		connection = new RelayConnection(received);
		connection.Open(address.Substring(0, colon).Trim('[', ']'), int.Parse(address.Substring(colon + 1)), new JsonObject { ["op"] = "hello", ["version"] = gameVersion });
		KeepHandler();
		return true;
	}

	public static void Disconnect()
	{
		if (connection == null)
			return;
		connection.Close();
		connection = null;
		state = State.Disconnected;
		LeftRoomCleanup();
		received.Enqueue(new KeyValuePair<RelayConnection, JsonObject>(null, new JsonObject { ["ev"] = "closed" }));
		KeepHandler();
	}

	public static bool JoinRandomRoom()
	{
		return Operation("JoinRandomRoom", new JsonObject { ["op"] = "random" });
	}

	public static bool JoinRoom(string roomName)
	{
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
			return false;
		}
		return Operation("JoinRoom", new JsonObject { ["op"] = "join", ["room"] = roomName });
	}

	// A null name makes the relay name the room.
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		roomOptions = roomOptions ?? new RoomOptions();
		// The typedLobby argument is ignored. PUN puts the new room in the given lobby.
		return Operation("CreateRoom", new JsonObject { ["op"] = "create", ["room"] = roomName, ["visible"] = roomOptions.IsVisible, ["max"] = (int)roomOptions.MaxPlayers });
	}

	public static bool LeaveRoom()
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
			return false;
		}
		state = State.Busy;
		Send(new JsonObject { ["op"] = "leave" });
		return true;
	}

	static bool Operation(string name, JsonObject operation)
	{
		KeepHandler();
		if (state != State.ConnectedToMaster)
		{
			Debug.LogError(name + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster. State: " + state);
			return false;
		}
		state = State.Busy;
		Send(operation);
		return true;
	}

	// Networked objects: a view id is the owner's actor number times 1000 plus a number of the owner's.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (!inRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current state: " + state);
			return null;
		}
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		if (prefab.GetComponent<PhotonView>() == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component.");
			return null;
		}
		var ids = new JsonArray();
		foreach (PhotonView unused in prefab.GetComponentsInChildren<PhotonView>(true))
		{
			do
				lastViewNumber = lastViewNumber % (MaxViewIds - 1) + 1;
			while (views.ContainsKey(LocalActor * MaxViewIds + lastViewNumber));
			ids.Add(LocalActor * MaxViewIds + lastViewNumber);
		}
		// The group argument never reaches this message. PUN assigns it to the new views as their
		// interest group.
		var message = new JsonObject
		{
			["op"] = "inst", ["prefab"] = prefabName, ["views"] = ids,
			["pos"] = new JsonArray(position.x, position.y, position.z), ["rot"] = new JsonArray(rotation.x, rotation.y, rotation.z, rotation.w)
		};
		GameObject go = Create(prefab, message);
		Send(message);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		int id = targetGo == null ? 0 : instantiated.FirstOrDefault(pair => pair.Value == targetGo).Key;
		if (id == 0)
		{
			Debug.LogError("Failed to 'network-remove' GameObject. It was not made by PhotonNetwork.Instantiate: " + targetGo);
			return;
		}
		if (inRoom && id / MaxViewIds != LocalActor && !isMasterClient)
		{
			Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + targetGo);
			return;
		}
		if (inRoom)
			Send(new JsonObject { ["op"] = "destroy", ["id"] = id });
		Remove(id);
	}

	// Sets the prefab's view ids before the copy, so that the copy has them from its Awake on.
	static GameObject Create(GameObject prefab, JsonObject message)
	{
		int[] ids = message["views"].AsArray().Select(id => (int)id).ToArray();
		JsonArray pos = message["pos"].AsArray(), rot = message["rot"].AsArray();
		PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		for (int i = 0; i < prefabViews.Length && i < ids.Length; i++)
			prefabViews[i].viewID = ids[i];
		GameObject go;
		try
		{
			go = (GameObject)Object.Instantiate(prefab, new Vector3((float)pos[0], (float)pos[1], (float)pos[2]), new Quaternion((float)rot[0], (float)rot[1], (float)rot[2], (float)rot[3]));
		}
		finally
		{
			foreach (PhotonView view in prefabViews)
				view.viewID = 0;
		}
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
			views[view.viewID] = view;
		instantiated[ids[0]] = go;
		return go;
	}

	static void Remove(int id)
	{
		if (!instantiated.TryGetValue(id, out GameObject go))
			return;
		instantiated.Remove(id);
		if (go == null)
			return;
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
			views.Remove(view.viewID);
		Object.Destroy(go);
	}

	internal static void Unregister(PhotonView view)
	{
		if (views.TryGetValue(view.viewID, out PhotonView known) && ReferenceEquals(known, view))
			views.Remove(view.viewID);
	}

	static void LeftRoomCleanup()
	{
		foreach (int id in instantiated.Keys.ToList())
			Remove(id);
		views.Clear();
		current = null;
		LocalActor = -1;
		MasterId = 0;
	}

	// RPCs.
	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		parameters = parameters ?? new object[0];
		if (!inRoom)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
			if (target == PhotonTargets.All)
				Execute(view.viewID, methodName, parameters);
			return;
		}
		bool local = target == PhotonTargets.All || target == PhotonTargets.MasterClient && isMasterClient;
		if (!local || target == PhotonTargets.All)
		{
			var args = new JsonArray(parameters.Select(Encode).ToArray());
			Send(new JsonObject { ["op"] = "rpc", ["view"] = view.viewID, ["method"] = methodName, ["to"] = target == PhotonTargets.MasterClient ? "master" : "others", ["args"] = args });
		}
		if (local)
			Execute(view.viewID, methodName, parameters);
	}

	// The [PunRPC] method of that name, whatever its access, on each MonoBehaviour of the view's object; an enum
	// parameter takes the int that stands for it.
	static void Execute(int viewId, string methodName, object[] args)
	{
		if (!views.TryGetValue(viewId, out PhotonView view) || view == null)
		{
			Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewId + " but this PhotonView does not exist!");
			return;
		}
		bool found = false;
		foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
		{
			for (System.Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Arguments(m, args) != null);
				if (method == null)
					continue;
				found = true;
				try
				{
					method.Invoke(behaviour, Arguments(method, args));
				}
				catch (TargetInvocationException e)
				{
					Engine.Exceptions.Add(e.InnerException);
					Debug.LogException(e.InnerException);
				}
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewId + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes ("
				+ string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)) + ")");
	}

	static object[] Arguments(MethodInfo method, object[] args)
	{
		ParameterInfo[] parameters = method.GetParameters();
		// A method must take exactly the sent arguments. PUN also calls a [PunRPC] method whose
		// extra last parameter is a PhotonMessageInfo and fills that parameter in. Here such a
		// method does not match, and the call logs the no-method error.
		if (parameters.Length != args.Length)
			return null;
		var converted = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			System.Type type = parameters[i].ParameterType;
			if (args[i] == null ? !type.IsValueType : type.IsInstanceOfType(args[i]))
				converted[i] = args[i];
			else if (type.IsEnum && args[i] is int number)
				converted[i] = System.Enum.ToObject(type, number);
			else
				return null;
		}
		return converted;
	}

	static JsonNode Encode(object value)
	{
		switch (value)
		{
			case null:
				return new JsonObject { ["t"] = "null" };
			case string text:
				return new JsonObject { ["t"] = "string", ["v"] = text };
			case int number:
				return new JsonObject { ["t"] = "int", ["v"] = number };
			case bool flag:
				return new JsonObject { ["t"] = "bool", ["v"] = flag };
			case float number:
				return new JsonObject { ["t"] = "float", ["v"] = number };
			case string[] texts:
				return new JsonObject { ["t"] = "string[]", ["v"] = new JsonArray(texts.Select(t => (JsonNode)t).ToArray()) };
			case float[] numbers:
				return new JsonObject { ["t"] = "float[]", ["v"] = new JsonArray(numbers.Select(n => (JsonNode)n).ToArray()) };
			case System.Enum enumValue:
				return new JsonObject { ["t"] = "int", ["v"] = System.Convert.ToInt32(enumValue) };
			// Any other type throws here. PUN also sends byte, short, long, double, Vector3,
			// Quaternion and PhotonPlayer, among others.
			default:
				throw new System.ArgumentException("cannot serialize an RPC argument of type " + value.GetType());
		}
	}

	static object Decode(JsonNode node)
	{
		JsonNode value = node["v"];
		switch ((string)node["t"])
		{
			case "string":
				return (string)value;
			case "int":
				return (int)value;
			case "bool":
				return (bool)value;
			case "float":
				return (float)value;
			case "string[]":
				return value.AsArray().Select(t => (string)t).ToArray();
			case "float[]":
				return value.AsArray().Select(n => (float)n).ToArray();
			default:
				return null;
		}
	}

	// Received messages, on the main thread during a frame (PhotonHandler's Update).
	static void KeepHandler()
	{
		if (handler == null && (connection != null || !received.IsEmpty))
		{
			var go = new GameObject("PhotonHandler");
			Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
	}

	static void Send(JsonObject message)
	{
		if (logLevel == PhotonLogLevel.Full)
			Debug.Log("PUN sends: " + message.ToJsonString());
		connection?.Send(message);
	}

	internal static void Dispatch()
	{
		while (received.TryDequeue(out KeyValuePair<RelayConnection, JsonObject> item))
		{
			if (item.Key != null && item.Key != connection)
				continue;
			if (logLevel == PhotonLogLevel.Full)
				Debug.Log("PUN received: " + item.Value.ToJsonString());
			Handle(item.Key != null, item.Value);
		}
	}

	static void Handle(bool fromRelay, JsonObject message)
	{
		switch ((string)message["ev"])
		{
			case "welcome":
				state = State.ConnectedToMaster;
				Callback("OnConnectedToMaster");
				break;
			case "connectfailed":
				connection = null;
				state = State.Disconnected;
				Callback("OnFailedToConnectToPhoton");
				break;
			case "closed":
				if (fromRelay)
				{
					connection.Close();
					connection = null;
					state = State.Disconnected;
					LeftRoomCleanup();
				}
				Callback("OnDisconnectedFromPhoton");
				break;
			case "joined":
				current = new Room { Name = (string)message["room"], MaxPlayers = (int)message["max"] };
				current.Players.AddRange(message["players"].AsArray().Select(id => new PhotonPlayer((int)id)));
				LocalActor = (int)message["actor"];
				MasterId = (int)message["master"];
				lastViewNumber = 0;
				state = State.Joined;
				if ((bool)message["created"])
					Callback("OnCreatedRoom");
				Callback("OnJoinedRoom");
				break;
			case "failed":
				state = State.ConnectedToMaster;
				string op = (string)message["op"];
				object[] codeAndMsg = { (short)(int)message["code"], (string)message["msg"] };
				Callback(op == "create" ? "OnPhotonCreateRoomFailed" : op == "join" ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed", new object[] { codeAndMsg });
				break;
			case "left":
				LeftRoomCleanup();
				state = State.ConnectedToMaster;
				Callback("OnLeftRoom");
				Callback("OnConnectedToMaster");
				break;
			case "enter":
				var entered = new PhotonPlayer((int)message["actor"]);
				current.Players.Add(entered);
				Callback("OnPhotonPlayerConnected", entered);
				break;
			case "leave":
				int left = (int)message["actor"], master = (int)message["master"];
				PhotonPlayer player = current.Players.First(p => p.ID == left);
				if (master != MasterId)
				{
					MasterId = master;
					Callback("OnMasterClientSwitched", current.Players.First(p => p.ID == master));
				}
				foreach (int id in instantiated.Keys.Where(id => id / MaxViewIds == left).ToList())
					Remove(id);
				current.Players.Remove(player);
				Callback("OnPhotonPlayerDisconnected", player);
				break;
			case "inst":
				GameObject prefab = Resources.Load((string)message["prefab"], typeof(GameObject)) as GameObject;
				if (prefab == null)
					Debug.LogError("Failed to Instantiate prefab: " + message["prefab"] + " for a remote client. Verify the Prefab is in a Resources folder");
				else
					Create(prefab, message);
				break;
			case "destroy":
				Remove((int)message["id"]);
				break;
			case "rpc":
				Execute((int)message["view"], (string)message["method"], message["args"].AsArray().Select(Decode).ToArray());
				break;
		}
	}

	// As PUN, a callback reaches the methods of that name that take its arguments and those that take none.
	static void Callback(string name, params object[] args)
	{
		if (logLevel >= PhotonLogLevel.Informational)
			Debug.Log("PUN callback: " + name);
		Engine.Broadcast(name, args);
		if (args.Length > 0)
			Engine.Broadcast(name);
	}
}
