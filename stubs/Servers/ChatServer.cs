// Stand-in for Twitch's chat server: a small IRC server for the game's TwitchChatClient and for
// viewers who connect with a plain terminal (nc): registration, JOIN, PART, channel PRIVMSG relayed to the other
// members, PING, QUIT; CAP is ignored. A client that sends PASS must send "oauth:" and a token, as Twitch wants;
// a client that sends no PASS is let in as a viewer. Logs one line per connection, join and part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ChatServer
{
	const string Host = "tmi.twitch.tv";

	readonly TcpListener listener;
	readonly object gate = new object();
	readonly Dictionary<string, List<Session>> channels = new Dictionary<string, List<Session>>();

	public ChatServer(IPEndPoint endPoint)
	{
		listener = new TcpListener(endPoint);
	}

	// Listens and returns; each connection is served on its own thread.
	public void Start()
	{
		listener.Start();
		Log("listening on " + listener.LocalEndpoint);
		new Thread(Accept) { IsBackground = true, Name = "ChatServer" }.Start();
	}

	void Accept()
	{
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true, Name = "ChatServer client" }.Start();
		}
	}

	void Serve(TcpClient client)
	{
		var session = new Session(client);
		try
		{
			var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
			bool open = true;
			while (open)
			{
				string line = reader.ReadLine();
				if (line == null)
					break;
				lock (gate)
					open = Handle(session, line);
			}
		}
		catch (IOException)
		{
		}
		lock (gate)
		{
			foreach (string channel in session.Channels.ToArray())
				Part(session, channel);
		}
		if (session.Nick != null)
			Log(session.Nick + " disconnected");
		// A graceful close: the client reads everything that was sent before it sees the end.
		try
		{
			client.Client.Shutdown(SocketShutdown.Send);
			client.Client.ReceiveTimeout = 1000;
			var rest = new byte[1024];
			while (client.Client.Receive(rest) > 0)
			{
			}
		}
		catch (SocketException)
		{
		}
		client.Close();
	}

	// One line from a client; false when the connection is to end.
	bool Handle(Session session, string line)
	{
		string command;
		List<string> args;
		Parse(line, out command, out args);
		string first = args.Count > 0 ? args[0] : "";
		string last = args.Count > 0 ? args[args.Count - 1] : "";
		switch (command)
		{
			case "":
			// Twitch answers a CAP REQ with an ACK and then adds tags to its lines. Here no answer
			// comes and no line carries tags.
			case "CAP":
			case "USER":
				return true;
			case "PASS":
				if (session.Nick == null)
					session.Pass = first;
				return true;
			case "NICK":
				return Register(session, first);
			case "PING":
				session.Write(":" + Host + " PONG " + Host + " :" + (last == "" ? Host : last));
				return true;
			case "QUIT":
				return false;
		}
		if (session.Nick == null)
		{
			session.Write(":" + Host + " 451 * :You have not registered");
			return true;
		}
		switch (command)
		{
			case "JOIN":
				foreach (string channel in first.ToLowerInvariant().Split(',', StringSplitOptions.RemoveEmptyEntries))
					Join(session, channel);
				break;
			case "PART":
				foreach (string channel in first.ToLowerInvariant().Split(',', StringSplitOptions.RemoveEmptyEntries))
					Part(session, channel);
				break;
			case "PRIVMSG":
				Relay(session, first.ToLowerInvariant(), args.Count > 1 ? last : "");
				break;
			default:
				session.Write(":" + Host + " 421 " + session.Nick + " " + command + " :Unknown command");
				break;
		}
		return true;
	}

	bool Register(Session session, string nick)
	{
		if (session.Nick != null)
			return true;
		if (nick == "")
		{
			session.Write(":" + Host + " 431 * :No nickname given");
			return true;
		}
		if (session.Pass != null)
		{
			string refusal = null;
			// Any text after "oauth:" counts as a token here. Twitch checks the token and refuses
			// a wrong one with "Login authentication failed".
			if (!session.Pass.StartsWith("oauth:", StringComparison.Ordinal))
				refusal = "Improperly formatted auth";
			else if (session.Pass.Length == "oauth:".Length)
				refusal = "Login authentication failed";
			if (refusal != null)
			{
				session.Write(":" + Host + " NOTICE * :" + refusal);
				Log(session.Address + " refused: " + refusal);
				return false;
			}
		}
		session.Nick = nick.ToLowerInvariant();
		// Only 001 is sent. Twitch follows it with 002 to 004 and a message of the day ending in
		// 376.
		session.Write(":" + Host + " 001 " + session.Nick + " :Welcome, GLHF!");
		Log(session.Nick + " connected from " + session.Address + (session.Pass == null ? " (viewer)" : " (with a token)"));
		return true;
	}

	void Join(Session session, string channel)
	{
		if (channel.Length < 2 || channel[0] != '#')
		{
			session.Write(":" + Host + " 403 " + session.Nick + " " + channel + " :No such channel");
			return;
		}
		if (session.Channels.Contains(channel))
			return;
		List<Session> members;
		if (!channels.TryGetValue(channel, out members))
			channels[channel] = members = new List<Session>();
		members.Add(session);
		session.Channels.Add(channel);
		// Only JOIN lines go out. Twitch also sends the joining client the 353 and 366 names
		// replies.
		foreach (Session member in members)
			member.Write(session.Prefix + " JOIN " + channel);
		Log(session.Nick + " joined " + channel);
	}

	void Part(Session session, string channel)
	{
		if (!session.Channels.Remove(channel))
			return;
		List<Session> members = channels[channel];
		foreach (Session member in members)
			member.Write(session.Prefix + " PART " + channel);
		members.Remove(session);
		if (members.Count == 0)
			channels.Remove(channel);
		Log(session.Nick + " left " + channel);
	}

	void Relay(Session session, string target, string text)
	{
		if (text == "")
		{
			session.Write(":" + Host + " 412 " + session.Nick + " :No text to send");
			return;
		}
		if (!session.Channels.Contains(target))
		{
			session.Write(":" + Host + " 404 " + session.Nick + " " + target + " :Cannot send to channel");
			return;
		}
		foreach (Session member in channels[target])
			if (member != session)
				member.Write(session.Prefix + " PRIVMSG " + target + " :" + text);
	}

	// An IRC line from a client: [@tags] [:prefix] COMMAND arg... [:trailing arg]; tags and prefix are not used.
	static void Parse(string line, out string command, out List<string> args)
	{
		while (line.StartsWith("@") || line.StartsWith(":"))
			line = line.IndexOf(' ') < 0 ? "" : line.Substring(line.IndexOf(' ') + 1);
		string trailing = null;
		int colon = line.IndexOf(" :");
		if (colon >= 0)
		{
			trailing = line.Substring(colon + 2);
			line = line.Substring(0, colon);
		}
		args = new List<string>(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		command = args.Count > 0 ? args[0].ToUpperInvariant() : "";
		if (args.Count > 0)
			args.RemoveAt(0);
		if (trailing != null)
			args.Add(trailing);
	}

	static void Log(string text)
	{
		Console.WriteLine("chat: " + text);
	}

	class Session
	{
		public readonly string Address;
		public readonly List<string> Channels = new List<string>();
		public string Nick;
		public string Pass;
		readonly StreamWriter writer;

		public Session(TcpClient client)
		{
			Address = client.Client.RemoteEndPoint.ToString();
			writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
		}

		public string Prefix
		{
			get { return ":" + Nick + "!" + Nick + "@" + Nick + "." + Host; }
		}

		public void Write(string line)
		{
			try
			{
				writer.WriteLine(line);
			}
			catch (IOException)
			{
			}
		}
	}
}
