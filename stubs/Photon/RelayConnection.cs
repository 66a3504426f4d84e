// Stand-in for the Photon client library under PUN (the peer): one TCP connection to the relay, one JSON object a
// line each way. A thread of its own reads; what it reads waits in PhotonNetwork's queue for the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

internal sealed class RelayConnection
{
	readonly ConcurrentQueue<KeyValuePair<RelayConnection, JsonObject>> received;
	readonly TcpClient tcp = new TcpClient();
	StreamWriter writer;

	public RelayConnection(ConcurrentQueue<KeyValuePair<RelayConnection, JsonObject>> received)
	{
		this.received = received;
	}

	public void Open(string host, int port, JsonObject hello)
	{
		new Thread(() => Run(host, port, hello)) { IsBackground = true, Name = "Photon relay connection" }.Start();
	}

	void Run(string host, int port, JsonObject hello)
	{
		StreamReader reader;
		try
		{
			tcp.Connect(host, port);
			tcp.NoDelay = true;
			NetworkStream stream = tcp.GetStream();
			reader = new StreamReader(stream, new UTF8Encoding(false));
			lock (tcp)
				writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
			Send(hello);
		}
		catch (Exception)
		{
			Enqueue(new JsonObject { ["ev"] = "connectfailed" });
			return;
		}
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				Enqueue(JsonNode.Parse(line).AsObject());
		}
		catch (Exception)
		{
		}
		Enqueue(new JsonObject { ["ev"] = "closed" });
	}

	void Enqueue(JsonObject message)
	{
		received.Enqueue(new KeyValuePair<RelayConnection, JsonObject>(this, message));
	}

	public void Send(JsonObject message)
	{
		string line = message.ToJsonString();
		lock (tcp)
		{
			try
			{
				writer?.WriteLine(line);
			}
			catch (Exception)
			{
				// The reading thread sees the connection end and reports it.
			}
		}
	}

	public void Close()
	{
		lock (tcp)
			writer = null;
		tcp.Close();
	}
}
