using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TwitchChatter;
using Xunit;

// Twitch mode: the streamer joins his channel from the menu, and at the end of each round his chat votes for the better
// insult; the gentlemen share the chat's score (TwitchBaseScore, 10) by their votes, and each one's share hurts the other.
public class TwitchTests : GameTest
{
	// A viewer in a plain terminal: he joins the channel of the chat server and writes in it.
	static StreamWriter Viewer(string chat, string nick)
	{
		var client = new TcpClient();
		client.Connect(IPEndPoint.Parse(chat));
		// IRC lines end in CRLF, and AutoFlush sends each line at once without closing the stream.
		var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
		writer.WriteLine("NICK " + nick);
		writer.WriteLine("JOIN #roast");
		return writer;
	}

	// Game time runs while the chat's lines come in.
	static void WaitFor(string shown)
	{
		for (int steps = 0; !Run("screen").Contains(shown); steps++)
		{
			// 500 steps of 0.1 s give up after fifty seconds of game time and print the screen
			// they stopped at.
			Assert.True(steps < 500, "timed out at\n" + Run("screen"));
			Run("wait 0.1");
			// Real time passes too, since the lines arrive over a socket and not in game time.
			Thread.Sleep(10);
		}
	}

	[Fact]
	public void StreamerJoinsHisChannelFromTheMenuAndHisViewersVotesHurtInAQuickMatch()
	{
		string chat = FreeAddress();
		new ChatServer(IPEndPoint.Parse(chat)).Start();
		// Set before Start, so the game can pick up the local server's address as it starts.
		Environment.SetEnvironmentVariable("OHSIR_CHAT", chat);
		Start("menu");
		foreach (string step in new[] { "wait 1", "click Twitch", "type Channel roast", "type Login sirreg", "type OAuth oauth:secret", "type Slider 0.1", "click JoinChannel" })
			Run(step);
		WaitFor("text Message: Channel joined.");
		Assert.Contains("text TwitchIcon: Twitch", Run("screen"));
		StreamWriter fan = Viewer(chat, "fan"), critic = Viewer(chat, "critic");

		// The player passes at once; once the computer has finished too, both speak, and the chat votes for six seconds.
		foreach (string step in new[] { "wait 1", "click TwitchBack", "click QuickPlay", "wait 3", "click Select", "wait 3", "click Select", "wait 8", "click LeftPass" })
			Run(step);
		WaitFor("text VotesTitle");
		float leftHP = GameBaseController.Instance.Players[0].GetCurrentHP();
		// Both passed, so the right still has its 15; the votes alone take it to 5 (15 - 10).
		Assert.Equal(15f, GameBaseController.Instance.Players[1].GetCurrentHP());
		fan.WriteLine("PRIVMSG #roast :#1 of course");
		critic.WriteLine("PRIVMSG #roast :#1");
		critic.WriteLine("PRIVMSG #roast :#2 no wait");
		WaitFor("text LeftVotes: ");
		// WaitFor returns once the first vote shows; this lets the critic's later lines reach the
		// game before voting closes.
		Thread.Sleep(200);
		Run("wait 9");

		// Both votes went to the left, the critic's second one counting for nothing: the right takes all ten points.
		Assert.Equal(2, GameBaseController.Instance.RoundsCount);
		// No vote went to the right, so its share, and the left's loss, is zero.
		Assert.Equal(leftHP, GameBaseController.Instance.Players[0].GetCurrentHP());
		Assert.Contains("text RightHP: 5", Run("screen"));
	}

	// Both pass at once, so neither sentence hurts; the chat writes while the voting lasts its two seconds.
	static void VotedRound(params string[] chat)
	{
		for (int i = 0; i < 2; i++)
		{
			Run("click " + LocalMatchTests.Side(GameBaseController.Instance.GetCurrentPlayerIndex()) + "Pass");
			Run("wait 0.5");
		}
		Assert.Contains("text VotesTitle", Run("screen"));
		foreach (string line in chat)
		{
			// The name is whatever comes before the first ": ", the message whatever comes between
			// it and the next one.
			var message = new TwitchChatMessage { userName = line.Split(": ")[0], chatMessagePlainText = line.Split(": ")[1] };
			TwitchController.Instance.OnChatMessage(ref message);
		}
		Run("wait 5");
	}

	[Fact]
	public void ChatScoreIsHalvedWithoutVotesOrATieAndGoesToTheOnlyChoice()
	{
		StartMatch(GameSettings.EGameType.LOCAL_MULTIPLAYER, "Potter", "Marilyn");
		GameSettings.Instance.TwitchEnabled = true;
		GameState.Instance.Data.TwitchDelay = 2;

		// No votes: each side takes half of 10, so both go from 15 to 10.
		VotedRound();
		Assert.Contains("text LeftHP: 10", Run("screen"));
		Assert.Contains("text RightHP: 10", Run("screen"));

		// A viewer counts once, for the first #1 or #2 that he writes.
		VotedRound("fan: #1", "critic: I say #2 #1");
		// One vote each is a tie, halved again: 10 to 5 on both sides.
		Assert.Contains("text LeftHP: 5", Run("screen"));
		Assert.Contains("text RightHP: 5", Run("screen"));

		VotedRound("fan: #1", "critic: #3", "troll: #12");
		Assert.Contains("text LeftHP: 5", Run("screen"));
		// "#3" and "#12" are no choice, so the fan's "#1" takes all 10; the right, at 5, shows 0
		// and the left wins.
		Assert.Contains("text RightHP: 0", Run("screen"));
		Assert.Equal(0, GameBaseController.Instance.GetWinnerIndex());
	}
}
