using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

// The online match through the relay of stubs/Servers: this player makes a private room, so he is its master; the other
// player is the game's host in a process of its own that joins the room, both driven through their consoles.
public class OnlineMatchTests : GameTest, IDisposable
{
	// The other player: his own home and console; "?" prints the console's help, which marks the end of an answer.
	sealed class OtherPlayer : IDisposable
	{
		/// <summary>
		/// A home of its own for each run, so the two processes never share a save.
		/// </summary>
		public readonly string Home = Path.Combine(Path.GetTempPath(), "ohsir-other-" + Guid.NewGuid().ToString("N"));
		readonly Process process;

		public OtherPlayer(string relay)
		{
			Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "OhSir.dll"))
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			// With HOME set and XDG_DATA_HOME removed, the save goes under HOME/.local/share, the
			// path SavedJson reads.
			start.Environment["HOME"] = Home;
			start.Environment["OHSIR_RELAY"] = relay;
			start.Environment.Remove("XDG_DATA_HOME");
			process = Process.Start(start);
			// Standard error is read and dropped, so a full error pipe cannot block the process.
			process.ErrorDataReceived += (sender, line) => { };
			process.BeginErrorReadLine();
		}

		public string Run(string command)
		{
			process.StandardInput.WriteLine(command);
			// The help printed for "?" ends the answer; a process that exits ends it too, since
			// ReadLine then returns null.
			process.StandardInput.WriteLine("?");
			string answer = "", line;
			while ((line = process.StandardOutput.ReadLine()) != null && line != EngineConsole.Help)
				answer += line + "\n";
			return answer;
		}

		public string SavedJson()
		{
			string save = Path.Combine(Home, ".local", "share", "OhSirTheHollywoodRoast", "progress.oss");
			// The save is Base64 of the text in the default encoding.
			return System.Text.Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(save)));
		}

		public void Dispose()
		{
			process.StandardInput.WriteLine("quit");
			// Killed if it hasn't quit within ten seconds, so its home can be deleted.
			if (!process.WaitForExit(10000))
				process.Kill();
			Directory.Delete(Home, true);
		}
	}

	readonly OtherPlayer other;

	public OnlineMatchTests()
	{
		string relay = FreeAddress();
		new PhotonRelay(IPEndPoint.Parse(relay)).Start();
		// Set here too, so this process connects to the same relay.
		Environment.SetEnvironmentVariable("OHSIR_RELAY", relay);
		other = new OtherPlayer(relay);
	}

	/// <summary>
	/// IDisposable is listed again on this class, so an IDisposable call lands here even though
	/// this only hides the base Dispose.
	/// </summary>
	public new void Dispose()
	{
		PhotonNetwork.Disconnect();
		other.Dispose();
		base.Dispose();
	}

	void Both(string command)
	{
		Run(command);
		other.Run(command);
		Thread.Sleep(5);
	}

	void WaitFor(Func<bool> condition)
	{
		// 1000 steps of 0.2 s are 200 s of game time; on failure both screens are shown.
		for (int steps = 0; !condition(); steps++)
		{
			if (steps == 1000)
				Assert.Fail("timed out at\n" + Run("screen") + "\nand\n" + other.Run("screen"));
			// Both games move on together, so neither side's clock falls behind.
			Both("wait 0.2");
		}
	}

	// Both choose the first gentleman and stage online; this player (with his Twitch channel joined, or not) makes the room
	// "duel", the other joins it; they meet and the stage loads on both, up to the first turn.
	void Meet(bool streamer = false)
	{
		Start("menu");
		GameSettings.Instance.TwitchEnabled = streamer;
		foreach (string step in new[] { "wait 1", "click OnlineMulti", "wait 3", "click Select", "wait 3", "click Select", "wait 3" })
			Both(step);
		// The other process has reached the room screen.
		Assert.Contains("button PublicRoom", other.Run("screen"));
		Run("type RoomName duel");
		Run("click CreatePrivateRoom");
		// The room must exist before the other joins it.
		WaitFor(() => Run("screen").Contains("text Info: Waiting for an opponent in room duel"));
		other.Run("type RoomName duel");
		other.Run("click JoinPrivateRoom");
		WaitFor(() => Run("screen").Contains("Turn: YOUR TURN") && other.Run("screen").Contains("Turn: YOUR TURN"));
		// This player made the room, so his controller is the master's.
		Assert.IsType<MultiMasterGameController>(GameBaseController.Instance);
	}

	// A click of the other player, once his screen offers that button.
	void OtherClicks(string button)
	{
		// Split on '\n', the separator other.Run joins lines with, so only a whole button line
		// matches.
		WaitFor(() => other.Run("screen").Split('\n').Contains("button " + button));
		other.Run("click " + button);
	}

	// This player makes his sentences, the other passes at once: the other falls.
	[Fact]
	public void TwoPlayersMeetInARoomAndPlayTheDuelToAWinnerWhoseResultBothSave()
	{
		Meet();
		while (Application.loadedLevelName != "winlose")
		{
			GameBaseController game = GameBaseController.Instance;
			if (game.IsDuringRound() && game.GetCurrentPlayerIndex() == 0)
				LocalMatchTests.PlayATurn();
			else if (game.IsDuringRound() && !game.Players[1].HasPassed())
			{
				OtherClicks("RightPass");
				// This side must see the pass first, or the next loop would click it again.
				WaitFor(() => game.Players[1].HasPassed());
			}
			else
				Both("wait 0.5");
		}
		WaitFor(() => other.Run("screen").Contains("== winlose =="));
		Both("wait 1");
		Assert.Contains("text Result: You win!", Run("screen"));
		Assert.Contains("text Result: You lose!", other.Run("screen"));
		// Each save records the duel from its own side.
		Assert.Contains("\"OnlineMultiFinishedDuelsCount\":1,\"MultiWinsCount\":1,\"MultiLosesCount\":0,\"MultiAbandonedCount\":0", SavedJson());
		Assert.Contains("\"OnlineMultiFinishedDuelsCount\":1,\"MultiWinsCount\":0,\"MultiLosesCount\":1,\"MultiAbandonedCount\":0", other.SavedJson());
		Assert.Contains("\"OnlineMultiStats\":{\"keys\":[\"WestWorld\"],\"values\":[{\"TotalPlays\":1,\"TotalWins\":1,\"TotalLost\":0", SavedJson());
		Assert.Contains("\"OnlineMultiStats\":{\"keys\":[\"WestWorld\"],\"values\":[{\"TotalPlays\":1,\"TotalWins\":0,\"TotalLost\":1", other.SavedJson());
	}

	[Fact]
	public void PlayerWhoLeavesMidMatchGivesTheOtherTheAbandonedResult()
	{
		Meet();
		foreach (string step in new[] { "key Escape", "click QuitMatch", "click QuitMatchYes" })
			other.Run(step);
		WaitFor(() => Application.loadedLevelName == "winlose");
		Run("wait 1");
		Assert.Contains("text Result: Your opponent has fled the stage!", Run("screen"));
		// The one who stays counts a win, and the leaver an abandoned duel.
		Assert.Contains("\"MultiWinsCount\":1,\"MultiLosesCount\":0,\"MultiAbandonedCount\":0", SavedJson());
		Assert.Contains("\"MultiWinsCount\":0,\"MultiLosesCount\":0,\"MultiAbandonedCount\":1", other.SavedJson());
	}

	// The master judges the other's moves, and both screens show the same: his timeout and his wrong pick fail (three
	// points each: a pick starts the count of fails in a row afresh on both sides), and his pass ends the round.
	[Fact]
	public void MasterJudgesTheOthersTimeoutWrongPickAndPass()
	{
		Meet();
		GameBaseController game = GameBaseController.Instance;
		// If this player is on turn he passes, so the other's turn comes and times out: 15 - 3 =
		// 12.
		if (game.GetCurrentPlayerIndex() == 0)
			Run("click LeftPass");
		WaitFor(() => Run("screen").Contains("text RightHP: 12") && other.Run("screen").Contains("text RightHP: 12"));
		if (!game.Players[0].HasPassed())
		{
			WaitFor(() => game.IsDuringRound() && game.GetCurrentPlayerIndex() == 0);
			Run("click LeftPass");
		}

		CloudButton verbphrase = Cloud.Instance.CloudButtons.First(b => b.AtomHolder.Atom.IsVerbphrase());
		OtherClicks(verbphrase.name);
		// 12 - 3 = 9, not 12 - 6 as a second fail in a row would cost.
		WaitFor(() => Run("screen").Contains("text RightHP: 9") && other.Run("screen").Contains("text RightHP: 9"));

		WaitFor(() => game.IsDuringRound());
		OtherClicks("RightPass");
		WaitFor(() => game.RoundsCount == 2 && game.IsDuringRound());
		// This player lost nothing during round one.
		Assert.Contains("text LeftHP: 15", Run("screen"));
	}

	// This player streams, the other doesn't: this side counts the chat's votes and works out the scores; the other sees
	// the voting and the votes, and both screens apply the same scores.
	[Fact]
	public void StreamersChatVotesShowAndHurtOnBothSides()
	{
		Meet(true);
		GameState.Instance.Data.TwitchDelay = 2;
		GameBaseController game = GameBaseController.Instance;
		if (game.GetCurrentPlayerIndex() == 0)
			Run("click LeftPass");
		OtherClicks("RightPass");
		if (!game.Players[0].HasPassed())
		{
			WaitFor(() => game.IsDuringRound() && game.GetCurrentPlayerIndex() == 0);
			Run("click LeftPass");
		}
		WaitFor(() => other.Run("screen").Contains("text VotesTitle"));
		// A chat message is fed straight into the controller, as if it came from the chat.
		var vote = new TwitchChatter.TwitchChatMessage { userName = "fan", chatMessagePlainText = "#2" };
		TwitchController.Instance.OnChatMessage(ref vote);
		WaitFor(() => other.Run("screen").Contains("text RightVotes: fan"));
		// Both sides must show the same health, though only this side works out the score.
		WaitFor(() => Run("screen").Contains("text LeftHP: 5") && other.Run("screen").Contains("text LeftHP: 5"));
		WaitFor(() => game.RoundsCount == 2 && game.IsDuringRound());
		Assert.Contains("text RightHP: 15", other.Run("screen"));
	}
}
