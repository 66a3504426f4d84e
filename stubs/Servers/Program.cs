// Stand-in for the Photon cloud and the Twitch chat servers: one console program that runs, on this
// machine, the relay that PhotonNetwork connects to (OHSIR_RELAY, default 127.0.0.1:5055) and the IRC chat
// server that TwitchChatClient connects to (OHSIR_CHAT, default 127.0.0.1:6667).
using System;
using System.Net;
using System.Threading;

static class Program
{
	static void Main(string[] args)
	{
		new PhotonRelay(Endpoint("OHSIR_RELAY", 5055)).Start();
		new ChatServer(Endpoint("OHSIR_CHAT", 6667)).Start();
		Thread.Sleep(Timeout.Infinite);
	}

	static IPEndPoint Endpoint(string setting, int port)
	{
		string value = Environment.GetEnvironmentVariable(setting);
		return IPEndPoint.Parse(string.IsNullOrEmpty(value) ? "127.0.0.1:" + port : value);
	}
}
