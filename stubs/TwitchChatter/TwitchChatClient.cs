// Stand-in for the Twitch Chatter plug-in: TwitchChatClient, the component that joins Twitch chat channels over IRC.
// The chat server's address is the setting OHSIR_CHAT (host:port, default 127.0.0.1:6667), where the chat server of
// stubs/Servers listens. The connection runs on a background thread; the listeners are called from Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TwitchChatter;
using UnityEngine;

/// <summary>
/// Joins chat channels over a plain IRC connection to a TCP server, run by a nested Connection on a
/// background thread of its own. Lines to send wait in its outbox under a lock, starting with PASS
/// and NICK. The server's lines are parsed into events in an inbox: chat messages from others,
/// server messages, or the names of channels this nick joined. Update takes the inbox once a frame
/// on the main thread and calls the matching listeners, stopping once the connection is closing.
/// When the thread has ended, the connection is dropped, so the next JoinChannel opens a new one. A
/// failed connection that was not closed on purpose is reported as a ConnectionError server
/// message.
/// </summary>
public class TwitchChatClient : MonoBehaviour
{
	public delegate void ChatListener(ref TwitchChatMessage message);
	public delegate void ServerListener(ref TwitchServerMessage message);
	public delegate void ChannelJoinedListener(string channelName);

	public static TwitchChatClient singleton;

	public string userName = "";
	public string oAuthPassword = "";

	readonly List<ChatListener> chatListeners = new List<ChatListener>();
	readonly List<ServerListener> serverListeners = new List<ServerListener>();
	readonly List<ChannelJoinedListener> channelJoinedListeners = new List<ChannelJoinedListener>();
	[NonSerialized] Connection connection;

	void Awake()
	{
		singleton = this;
	}

	void Update()
	{
		if (connection == null)
			return;
		Connection current = connection;
		bool ended;
		List<object> events = current.TakeEvents(out ended);
		if (ended)
			connection = null;
		foreach (object e in events)
		{
			if (current.Closing)
				break;
			Dispatch(e);
		}
	}

	void OnDestroy()
	{
		Disconnect();
	}

	// Connects first if there is no connection; the channel-joined listeners hear when the server has let us in.
	public void JoinChannel(string channel)
	{
		if (connection == null || connection.Ended)
			connection = new Connection(userName, oAuthPassword);
		connection.Send("JOIN " + ChannelName(channel));
	}

	public void LeaveChannel(string channel)
	{
		if (connection != null)
			connection.Send("PART " + ChannelName(channel));
	}

	public void SendMessage(string channel, string text)
	{
		if (connection != null)
			connection.Send("PRIVMSG " + ChannelName(channel) + " :" + OneLine(text));
	}

	// Closes the connection once the lines sent so far are out; nothing more is heard from it.
	public void Disconnect()
	{
		if (connection != null)
			connection.Close();
		connection = null;
	}

	public void AddChatListener(ChatListener listener)
	{
		if (!chatListeners.Contains(listener))
			chatListeners.Add(listener);
	}

	public void RemoveChatListener(ChatListener listener)
	{
		chatListeners.Remove(listener);
	}

	public void AddServerListener(ServerListener listener)
	{
		if (!serverListeners.Contains(listener))
			serverListeners.Add(listener);
	}

	public void RemoveServerListener(ServerListener listener)
	{
		serverListeners.Remove(listener);
	}

	public void AddChannelJoinedListener(ChannelJoinedListener listener)
	{
		if (!channelJoinedListeners.Contains(listener))
			channelJoinedListeners.Add(listener);
	}

	public void RemoveChannelJoinedListener(ChannelJoinedListener listener)
	{
		channelJoinedListeners.Remove(listener);
	}

	void Dispatch(object e)
	{
		if (e is TwitchChatMessage chat)
		{
			foreach (ChatListener listener in chatListeners.ToArray())
				listener(ref chat);
		}
		else if (e is TwitchServerMessage server)
		{
			foreach (ServerListener listener in serverListeners.ToArray())
				listener(ref server);
		}
		else
		{
			foreach (ChannelJoinedListener listener in channelJoinedListeners.ToArray())
				listener((string)e);
		}
	}

	static string ChannelName(string channel)
	{
		return "#" + OneLine(channel).Trim().TrimStart('#').ToLowerInvariant();
	}

	static string OneLine(string text)
	{
		return (text ?? "").Replace('\r', ' ').Replace('\n', ' ');
	}

	// One connection to the chat server: lines to send go into the outbox, what the server says comes back as
	// events (TwitchChatMessage, TwitchServerMessage, or the name of a joined channel) for Update to hand out.
	class Connection
	{
		readonly object gate = new object();
		readonly List<string> outbox = new List<string>();
		readonly List<object> inbox = new List<object>();
		readonly string nick;
		bool closing;
		bool ended;

		public Connection(string userName, string password)
		{
			nick = OneLine(userName).Trim().ToLowerInvariant();
			outbox.Add("PASS " + OneLine(password).Trim());
			outbox.Add("NICK " + nick);
			new Thread(Run) { IsBackground = true, Name = "TwitchChatClient" }.Start();
		}

		public bool Closing
		{
			get { lock (gate) return closing; }
		}

		public bool Ended
		{
			get { lock (gate) return ended; }
		}

		public void Send(string line)
		{
			lock (gate)
				outbox.Add(line);
		}

		public void Close()
		{
			lock (gate)
				closing = true;
		}

		public List<object> TakeEvents(out bool hasEnded)
		{
			lock (gate)
			{
				var events = new List<object>(inbox);
				inbox.Clear();
				hasEnded = ended;
				return events;
			}
		}

		void Post(object e)
		{
			lock (gate)
				inbox.Add(e);
		}

		void Run()
		{
			string error = null;
			var client = new TcpClient();
			try
			{
				string setting = Environment.GetEnvironmentVariable("OHSIR_CHAT");
				string address = string.IsNullOrEmpty(setting) ? "127.0.0.1:6667" : setting;
				int colon = address.LastIndexOf(':');
				client.Connect(address.Substring(0, Math.Max(colon, 0)).Trim('[', ']'), int.Parse(address.Substring(colon + 1)));
				Talk(client.Client);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				client.Close();
			}
			lock (gate)
			{
				if (error != null && !closing)
					inbox.Add(new TwitchServerMessage { type = TwitchServerMessage.TwitchServerMessageType.ConnectionError, rawText = error });
				ended = true;
			}
		}

		// Sends the outbox and reads the server's lines until closed, refused, or dropped (an exception).
		void Talk(Socket socket)
		{
			Decoder decoder = Encoding.UTF8.GetDecoder();
			var bytes = new byte[4096];
			var chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];
			string received = "";
			while (true)
			{
				List<string> lines;
				bool close;
				lock (gate)
				{
					lines = new List<string>(outbox);
					outbox.Clear();
					close = closing;
				}
				foreach (string line in lines)
					socket.Send(Encoding.UTF8.GetBytes(line + "\r\n"));
				if (close)
				{
					socket.Shutdown(SocketShutdown.Send);
					socket.ReceiveTimeout = 1000;
					while (socket.Receive(bytes) > 0)
					{
					}
					return;
				}
				if (!socket.Poll(20000, SelectMode.SelectRead))
					continue;
				int count = socket.Receive(bytes);
				if (count == 0)
					throw new IOException("The chat server closed the connection.");
				received += new string(chars, 0, decoder.GetChars(bytes, 0, count, chars, 0));
				string[] parts = received.Split('\n');
				received = parts[parts.Length - 1];
				for (int i = 0; i < parts.Length - 1; i++)
					if (!Handle(socket, parts[i].TrimEnd('\r')))
						return;
			}
		}

		// One line from the server; false when the server refused the credentials (it closes the connection then).
		bool Handle(Socket socket, string line)
		{
			string sender;
			string command;
			List<string> args;
			Parse(line, out sender, out command, out args);
			string last = args.Count > 0 ? args[args.Count - 1] : "";
			switch (command)
			{
				case "PING":
					socket.Send(Encoding.UTF8.GetBytes("PONG :" + last + "\r\n"));
					break;
				case "JOIN":
					if (args.Count > 0 && string.Equals(sender, nick, StringComparison.OrdinalIgnoreCase))
						Post(args[0].TrimStart('#'));
					break;
				case "PRIVMSG":
					if (args.Count == 2 && args[0].StartsWith("#") && !string.Equals(sender, nick, StringComparison.OrdinalIgnoreCase))
						Post(new TwitchChatMessage { userName = sender, chatMessagePlainText = last });
					break;
				case "NOTICE":
					if (last.StartsWith("Login authentication failed", StringComparison.Ordinal))
					{
						Post(new TwitchServerMessage { type = TwitchServerMessage.TwitchServerMessageType.InvalidOAuthTokenError, rawText = line });
						return false;
					}
					if (last.StartsWith("Improperly formatted auth", StringComparison.Ordinal))
					{
						Post(new TwitchServerMessage { type = TwitchServerMessage.TwitchServerMessageType.ImproperlyFormattedCredentialsError, rawText = line });
						return false;
					}
					break;
			}
			return true;
		}

		// An IRC line: [@tags] [:nick!user@host] COMMAND arg... [:trailing arg]
		static void Parse(string line, out string sender, out string command, out List<string> args)
		{
			sender = "";
			if (line.StartsWith("@"))
				line = line.IndexOf(' ') < 0 ? "" : line.Substring(line.IndexOf(' ') + 1);
			if (line.StartsWith(":"))
			{
				int space = line.IndexOf(' ');
				sender = (space < 0 ? line.Substring(1) : line.Substring(1, space - 1)).Split('!')[0];
				line = space < 0 ? "" : line.Substring(space + 1);
			}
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
	}
}
