using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the player afresh on a scene of the host's, with the built-in gentlemen only, with a seeded Random and HOME in a temporary folder that has a user's data folder.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A fresh folder for each test, so no save carries over.
	/// </summary>
	protected readonly string Home = Path.Combine(Path.GetTempPath(), "ohsir-test-" + Guid.NewGuid().ToString("N"));
	readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

	protected GameTest()
	{
		Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
		Environment.SetEnvironmentVariable("HOME", Home);
		// Without this, the save could go under XDG_DATA_HOME instead of the HOME path that
		// SavedJson reads.
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
		Debug.unityLogger.logEnabled = false;
		// The engine and the managers are static, which is why the tests run one at a time.
		Engine.Reset();
		GentelmenListManager.Reset();
		// Seed 1 makes deals and AI choices repeat from run to run.
		UnityEngine.Random.InitState(1);
		Scenes.Register();
	}

	protected static void Start(string scene)
	{
		Engine.Start(scene);
		// One frame lets the scene's objects start.
		Engine.Frame();
	}

	// A match of the kind on the gym, opened from the menu, run up to its first turn.
	protected static void StartMatch(GameSettings.EGameType type, string gentelmanOne, string gentelmanTwo)
	{
		Start("menu");
		GameSettings.Instance.GameType = type;
		GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
		GameSettings.Instance.SetGentelmanOneId(gentelmanOne);
		GameSettings.Instance.SetGentelmanTwoId(gentelmanTwo);
		GameSettings.Instance.LoadScene("Gym");
		Run("wait 8");
	}

	// An address on this machine where nothing listens yet, for a server that the test starts.
	protected static string FreeAddress()
	{
		// Port 0 makes the system pick a free port.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string address = free.LocalEndpoint.ToString();
		free.Stop();
		return address;
	}

	protected static string Run(string command)
	{
		return EngineConsole.Execute(command);
	}

	protected string SavedJson()
	{
		string save = Path.Combine(Home, ".local", "share", "OhSirTheHollywoodRoast", "progress.oss");
		// The save is Base64 over the JSON text.
		return System.Text.Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(save)));
	}

	public void Dispose()
	{
		// Any exception the engine caught during the test fails it.
		Assert.Empty(Engine.Exceptions);
		Engine.Reset();
		Environment.SetEnvironmentVariable("HOME", oldHome);
		Directory.Delete(Home, true);
	}
}
