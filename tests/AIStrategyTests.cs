using System.Collections.Generic;
using System.Linq;
using Xunit;

// The AI's strategies, for the right player, on a cloud and a hand set for the round.
public class AIStrategyTests : GameTest
{
	// A local match on the gym (no AI plays in it), its round dealt as given.
	static void Deal(string[] cloud, string[] rightHand)
	{
		StartMatch(GameSettings.EGameType.LOCAL_MULTIPLAYER, "Potter", "Wizard");
		// The left hand is fixed; only the right player's cloud and hand matter here.
		AtomManager.Instance.OnRoundBegin(cloud.ToList(), new List<string> { "A_GOAT", "A_HAMSTER" }, rightHand.ToList());
		GameBaseController.Instance.RefreshAtomButtons();
	}

	static AtomButton Button(string id)
	{
		// First throws if the atom was not dealt, which catches a mistyped id in a test.
		return Cloud.Instance.CloudButtons.Concat<AtomButton>(GameBaseController.Instance.Players[1].Hand).First(b => b.AtomHolder.Atom.ID == id);
	}

	// The right player's sentence goes on with these atoms; their buttons are used.
	static void Say(params string[] ids)
	{
		foreach (string id in ids)
		{
			// Index 1 is the right player.
			AtomManager.Instance.OnAtomChosen(AtomManager.Instance.Atoms[id], 1);
			// A used button is one a strategy may not pick again.
			Button(id).Used = true;
		}
	}

	// The atom that the strategy picks, or the kind of its other choice.
	static string Choice(AIStrategy strategy)
	{
		AIController.AIChoice choice = strategy.MakeChoice(1);
		if (choice.MyChoice == AIController.AIChoice.Choice.CLOUD)
			return AtomManager.Instance.CurrentCloud[choice.Index].ID;
		if (choice.MyChoice == AIController.AIChoice.Choice.HAND)
			return "hand " + AtomManager.Instance.CurrentPlayerHands[1][choice.Index].ID;
		return choice.MyChoice.ToString();
	}

	[Fact]
	public void InAClauseTheCloudComesBeforeTheHandAndPredicateTakesAThatVerbphrase()
	{
		Deal(new[] { "YOUR_WIG", "SMELLS_LIKE", "THINKS_THAT", "IS_PRETTIER_THAN_YOU", "GOOD_DAY_SIR" }, new[] { "OLD_CHEESE", "BUT" });
		Assert.Equal("YOUR_WIG", Choice(new FastAIStrategy("fast", true, false)));
		Say("YOUR_WIG");
		Assert.Equal("THINKS_THAT", Choice(new PredicateAIStrategy("predicate", false)));
		Say("SMELLS_LIKE");
		Assert.Equal("hand OLD_CHEESE", Choice(new FastAIStrategy("fast", true, false)));
	}

	[Fact]
	public void AtTheEndOfAClauseEachStrategyEndsGoesOnOrPassesAsItsNameSays()
	{
		Deal(new[] { "YOUR_WIG", "SMELLS_LIKE", "OLD_CHEESE", "GOOD_DAY_SIR", "AND" }, new[] { "A_POTATO", "BUT" });
		Say("YOUR_WIG", "SMELLS_LIKE", "OLD_CHEESE");
		Assert.Equal("GOOD_DAY_SIR", Choice(new FastAIStrategy("fast", true, false)));
		Assert.Equal("PASS", Choice(new FastAIStrategy("fast_no_finisher", false, false)));
		Assert.Equal("AND", Choice(new LongAIStrategy("long", false)));

		// A full bar: his comeback before a finisher.
		GameBaseController.Instance.Players[1].MyComebackPanel.LoadComeback(1f);
		Assert.Equal("COMEBACK", Choice(new PredicateAIStrategy("predicate", false)));

		// No ending left: a pass, or a continuing strategy's tea.
		GameBaseController.Instance.Players[1].MyComebackPanel.SetTotalComebackLoad(0f);
		// With its only ending used, the clause has no ending left.
		Button("GOOD_DAY_SIR").Used = true;
		Assert.Equal("PASS", Choice(new FastAIStrategy("fast", true, false)));
		Assert.Equal("TEA", Choice(new FastAIStrategy("fast_cont", true, true)));
	}
}
