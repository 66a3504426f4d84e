// Stand-in for the Photon cloud (its master and game servers): a relay that keeps rooms by name and forwards, between
// the clients of a room, RPCs and the instantiations of networked objects, which it keeps for a client who joins later.
// One JSON object a line each way over TCP; one thread per client; one line of log per connection or room event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class PhotonRelay
{
	class Client
	{
		public int Number;
		public StreamWriter Writer;
		public string Version = "";
		public Room Room;
		public int Actor;
	}

	class Room
	{
		public string Version;
		public string Name;
		public bool Visible;
		public int MaxPlayers;
		public int NextActor = 1;
		public int Master;
		public readonly List<Client> Players = new List<Client>();
		public readonly List<JsonObject> Instantiated = new List<JsonObject>();

		public bool Full
		{
			get { return MaxPlayers > 0 && Players.Count >= MaxPlayers; }
		}
	}

	// Photon's error codes of the failed joins.
	const int GameIdAlreadyExists = 32766, GameFull = 32765, NoRandomMatchFound = 32760, GameDoesNotExist = 32758;

	readonly TcpListener listener;
	readonly object gate = new object();
	readonly List<Room> rooms = new List<Room>();
	int clients;

	public PhotonRelay(IPEndPoint endpoint)
	{
		listener = new TcpListener(endpoint);
	}

	public void Start()
	{
		listener.Start();
		Log("listening on " + listener.LocalEndpoint);
		new Thread(Accept) { IsBackground = true, Name = "Photon relay" }.Start();
	}

	static void Log(string line)
	{
		Console.WriteLine("photon relay: " + line);
	}

	void Accept()
	{
		while (true)
		{
			TcpClient tcp = listener.AcceptTcpClient();
			var client = new Client { Number = Interlocked.Increment(ref clients) };
			new Thread(() => Serve(tcp, client)) { IsBackground = true, Name = "Photon relay client " + client.Number }.Start();
		}
	}

	void Serve(TcpClient tcp, Client client)
	{
		Log("client " + client.Number + " connected from " + tcp.Client.RemoteEndPoint);
		string reason = "closed";
		try
		{
			tcp.NoDelay = true;
			NetworkStream stream = tcp.GetStream();
			var reader = new StreamReader(stream, new UTF8Encoding(false));
			client.Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JsonObject message = JsonNode.Parse(line).AsObject();
				lock (gate)
					Handle(client, message);
			}
		}
		catch (Exception e)
		{
			reason = e.Message;
		}
		lock (gate)
		{
			Leave(client);
			client.Writer = null;
		}
		tcp.Close();
		Log("client " + client.Number + " disconnected (" + reason + ")");
	}

	void Handle(Client client, JsonObject message)
	{
		Room room = client.Room;
		switch ((string)message["op"])
		{
			case "hello":
				client.Version = (string)message["version"] ?? "";
				Send(client, new JsonObject { ["ev"] = "welcome" });
				break;
			case "create":
				Leave(client);
				string name = (string)message["room"] ?? Guid.NewGuid().ToString();
				if (Find(client.Version, name) != null)
				{
					Fail(client, "create", GameIdAlreadyExists, "A game with the specified id already exist.");
					break;
				}
				room = new Room { Version = client.Version, Name = name, Visible = (bool)message["visible"], MaxPlayers = (int)message["max"] };
				rooms.Add(room);
				Log("client " + client.Number + " created room '" + name + "' (" + (room.Visible ? "visible" : "hidden") + ", max " + room.MaxPlayers + ")");
				Join(client, room, true);
				break;
			case "join":
				Leave(client);
				room = Find(client.Version, (string)message["room"]);
				if (room == null)
					Fail(client, "join", GameDoesNotExist, "Game does not exist");
				else if (room.Full)
					Fail(client, "join", GameFull, "Game full");
				else
					Join(client, room, false);
				break;
			case "random":
				Leave(client);
				// Rooms here have no open or closed flag, so a random join looks only at the
				// version, the visibility and free places; Photon's random join also skips rooms
				// that are closed.
				room = rooms.FirstOrDefault(r => r.Version == client.Version && r.Visible && !r.Full);
				if (room == null)
					Fail(client, "random", NoRandomMatchFound, "No match found");
				else
					Join(client, room, false);
				break;
			case "leave":
				Leave(client);
				Send(client, new JsonObject { ["ev"] = "left" });
				break;
			case "inst":
				if (room == null)
					break;
				message.Remove("op");
				message["ev"] = "inst";
				message["id"] = message["views"][0].DeepClone();
				room.Instantiated.Add(message);
				SendToOthers(client, message);
				break;
			case "destroy":
				if (room == null)
					break;
				room.Instantiated.RemoveAll(i => (int)i["id"] == (int)message["id"]);
				SendToOthers(client, new JsonObject { ["ev"] = "destroy", ["id"] = (int)message["id"] });
				break;
			case "rpc":
				if (room == null)
					break;
				var rpc = new JsonObject { ["ev"] = "rpc", ["view"] = (int)message["view"], ["method"] = (string)message["method"], ["args"] = message["args"].DeepClone() };
				if ((string)message["to"] == "master")
					Send(room.Players.FirstOrDefault(p => p.Actor == room.Master && p != client), rpc);
				else
					SendToOthers(client, rpc);
				break;
		}
	}

	Room Find(string version, string name)
	{
		return rooms.FirstOrDefault(r => r.Version == version && r.Name == name);
	}

	void Fail(Client client, string op, int code, string text)
	{
		Log("client " + client.Number + " failed to " + op + ": " + text);
		Send(client, new JsonObject { ["ev"] = "failed", ["op"] = op, ["code"] = code, ["msg"] = text });
	}

	// The first in a room is its master. The newcomer gets the room, then the kept instantiations.
	void Join(Client client, Room room, bool created)
	{
		client.Room = room;
		client.Actor = room.NextActor++;
		if (room.Players.Count == 0)
			room.Master = client.Actor;
		room.Players.Add(client);
		Log("client " + client.Number + " joined room '" + room.Name + "' as actor " + client.Actor + (room.Master == client.Actor ? " (master)" : ""));
		Send(client, new JsonObject
		{
			["ev"] = "joined", ["room"] = room.Name, ["max"] = room.MaxPlayers, ["actor"] = client.Actor, ["master"] = room.Master,
			["players"] = new JsonArray(room.Players.Select(p => (JsonNode)p.Actor).ToArray()), ["created"] = created
		});
		foreach (JsonObject instantiation in room.Instantiated)
			Send(client, instantiation);
		SendToOthers(client, new JsonObject { ["ev"] = "enter", ["actor"] = client.Actor });
	}

	// The leaver's instantiations go; if it was the master, the lowest actor left is.
	void Leave(Client client)
	{
		Room room = client.Room;
		if (room == null)
			return;
		room.Players.Remove(client);
		client.Room = null;
		room.Instantiated.RemoveAll(i => (int)i["id"] / 1000 == client.Actor);
		Log("client " + client.Number + " left room '" + room.Name + "'");
		if (room.Players.Count == 0)
		{
			rooms.Remove(room);
			Log("room '" + room.Name + "' closed");
			return;
		}
		if (room.Master == client.Actor)
		{
			room.Master = room.Players.Min(p => p.Actor);
			Log("actor " + room.Master + " is now master of room '" + room.Name + "'");
		}
		SendToOthers(client, new JsonObject { ["ev"] = "leave", ["actor"] = client.Actor, ["master"] = room.Master }, room);
	}

	void SendToOthers(Client client, JsonObject message, Room room = null)
	{
		foreach (Client other in (room ?? client.Room).Players.Where(p => p != client))
			Send(other, message);
	}

	static void Send(Client client, JsonObject message)
	{
		if (client?.Writer == null)
			return;
		try
		{
			client.Writer.WriteLine(message.ToJsonString());
		}
		catch (Exception)
		{
			// Its own thread sees the connection end and lets it leave.
		}
	}
}
