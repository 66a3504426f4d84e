using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The local two-player match as two people play it from the menu, and the result scene's ways on.
public class LocalMatchTests : GameTest
{
	/// <summary>
	/// Console names of each side's buttons and texts start with Left for player 0 and Right for
	/// player 1.
	/// </summary>
	internal static string Side(int player)
	{
		return player == 0 ? "Left" : "Right";
	}

	// The player on turn clicks an atom of his cloud and hand that may come next, an ending first; with none, he passes.
	internal static void PlayATurn()
	{
		int player = GameBaseController.Instance.GetCurrentPlayerIndex();
		var valid = AtomManager.Instance.GetValidNextAtomTypes(player);
		// Only shown, clickable, unused buttons of a valid type are picked. Endings come first;
		// OrderBy keeps the original order among equals.
		AtomButton pick = Cloud.Instance.CloudButtons.Concat<AtomButton>(GameBaseController.Instance.Players[player].Hand)
			.Where(b => b.gameObject.activeInHierarchy && b.interactable && !b.Used && valid.Contains(b.AtomHolder.Atom.GetAtomType()))
			.OrderBy(b => b.AtomHolder.Atom.IsEndingAtom() ? 0 : 1).FirstOrDefault();
		// A Unity object converts to false when it is null, so with no pick the player passes.
		Run("click " + (pick ? pick.name : Side(player) + "Pass"));
		Run("wait 2");
	}

	[Fact]
	public void TwoPlayersDuelFromTheMenuUntilOneFallsAndTheDuelIsSaved()
	{
		Start("menu");
		// The first Select takes the first gentleman, Next and Select the second, and the last
		// Select the stage.
		foreach (string step in new[] { "wait 1", "click LocalMulti", "wait 3", "click Select", "wait 3", "click Next", "wait 1", "click Select", "wait 3", "click Select", "wait 4" })
			Run(step);
		Assert.Equal("WestWorld", Application.loadedLevelName);
		Run("wait 4");
		string first = Side(GameBaseController.Instance.GetCurrentPlayerIndex());
		Assert.Contains("text " + first + "Turn: YOUR TURN", Run("screen"));

		// A verbphrase can't begin a sentence: the fail costs its player three points of health.
		CloudButton verbphrase = Cloud.Instance.CloudButtons.First(b => b.AtomHolder.Atom.IsVerbphrase());
		Run("click " + verbphrase.name);
		Run("wait 4");
		// A full 15 less the three points of the fail.
		Assert.Contains("text " + first + "HP: 12", Run("screen"));

		// The other player drinks his tea: a new hand to pick from, and no more tea this round.
		int player = GameBaseController.Instance.GetCurrentPlayerIndex();
		string second = Side(player);
		Assert.NotEqual(first, second);
		// Tea is drunk on the other player's turn, after the first player's fail.
		Run("click " + second + "Tea");
		string tea = Run("screen");
		Assert.DoesNotContain("button " + second + "Tea", tea);
		Assert.Contains("button " + second + "Hand0", tea);

		// He picks one atom, from his new hand first; a second click in the same turn adds nothing. The first passes with
		// nothing said, so the second goes on alone.
		var valid = AtomManager.Instance.GetValidNextAtomTypes(player);
		AtomButton[] picks = GameBaseController.Instance.Players[player].Hand.Concat<AtomButton>(Cloud.Instance.CloudButtons)
			.Where(b => b.gameObject.activeInHierarchy && b.interactable && valid.Contains(b.AtomHolder.Atom.GetAtomType())).ToArray();
		Run("click " + picks[0].name);
		Run("click " + picks[1].name);
		Run("wait 2");
		Assert.True(picks[0].Used);
		Assert.False(picks[1].Used);
		Run("click " + first + "Pass");
		Run("wait 1");
		Assert.Contains("text " + second + "Turn: YOUR TURN", Run("screen"));

		// Capped at 300 turns; a match that never ends then fails at the result check.
		for (int turns = 0; Application.loadedLevelName == "WestWorld" && turns < 300; turns++)
		{
			if (GameBaseController.Instance.IsDuringRound())
				PlayATurn();
			else
				Run("wait 1");
		}
		Run("wait 2");
		// The result names Potter when FinalWinner is ME, and Marilyn otherwise.
		string winner = GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME ? "Potter Fluffy Gun" : "Marilyn Morphineus";
		Assert.Contains("text Result: " + winner + " wins!", Run("screen"));
		// The finished duel is counted in the save.
		Assert.Contains("\"LocalMultiFinishedDuelsCount\":1", SavedJson());
	}

	// Letting the timer run out fails too, and each fail in a row costs twice the one before: the third one fells him.
	[Fact]
	public void TimeoutsInARowCostMoreUntilThePlayerFalls()
	{
		StartMatch(GameSettings.EGameType.LOCAL_MULTIPLAYER, "Potter", "Marilyn");
		int slow = GameBaseController.Instance.GetCurrentPlayerIndex();
		// Health after each timeout: 15 - 3 = 12, 12 - 6 = 6, 6 - 12 = 0.
		foreach (string hp in new[] { "12", "6", "0" })
		{
			// The other player's turn comes between timeouts, so the slow player is on turn again.
			if (hp != "12")
				PlayATurn();
			// Long enough for the turn timer to run out.
			Run("wait 13");
			Assert.Contains("text " + Side(slow) + "HP: " + hp, Run("screen"));
		}
		// The other player, by index, wins.
		Assert.Equal((slow + 1) % 2, GameBaseController.Instance.GetWinnerIndex());
	}

	// A combo stays shown on one side while a later one fades: the faded one goes back to the side's notifiers.
	[Fact]
	public void ACombosNotifierFadedWhileAnotherIsHeldIsReadyAgain()
	{
		StartMatch(GameSettings.EGameType.LOCAL_MULTIPLAYER, "Potter", "Marilyn");
		SideNotifierUIController notes = GameBaseController.Instance.Players[0].SideNotifierUI;
		Atom atom = AtomManager.Instance.Atoms.Values.First();
		SideNotifierUI held = notes.NotifyCombo(atom, 2), faded = notes.NotifyCombo(atom, 3);
		faded.FadeOut();
		Run("wait 1");
		// Only the faded notifier goes back; the held one stays out of the list.
		Assert.Equal(new[] { faded }, notes.Notifiers);
	}

	// A notice that comes while the one before fades out keeps its own time on screen.
	[Fact]
	public void NoticeThatFollowsAnotherIsNotHiddenWithIt()
	{
		Start("menu");
		Notifier notifier = new GameObject("Notice", typeof(Text)).AddComponent<Notifier>();
		notifier.Notify("first");
		// The second notice comes 1.1 s after the first, and is checked 1.4 s later: 2.5 s after
		// the first one.
		Run("wait 1.1");
		notifier.Notify("second");
		Run("wait 1.4");
		Assert.True(notifier.gameObject.activeSelf);
	}

	[Fact]
	public void ResultOffersARematchOnTheSameStageOrTheMenu()
	{
		Start("menu");
		GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
		GameSettings.Instance.SetGentelmanOneId("Potter");
		GameSettings.Instance.SetGentelmanTwoId("Wizard");
		GameSettings.Instance.SceneId = "Gym";
		GameSettings.Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.OPPONENT;
		// OPPONENT is the second gentleman, set to Wizard above.
		GameSettings.Instance.LoadScene("winlose");
		Run("wait 1");
		Assert.Contains("text Result: The Wizard wins!", Run("screen"));
		Run("click Rematch");
		Run("wait 1");
		Assert.Equal("Gym", Application.loadedLevelName);

		// The result scene is loaded again to try Back.
		GameSettings.Instance.LoadScene("winlose");
		Run("wait 1");
		Run("click Back");
		Run("wait 1");
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
