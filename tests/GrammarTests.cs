/*
 * Drives AtomManager on the TestGrammar scene. Say feeds player 0's atoms through OnAtomChoosing,
 * and Next reads back the types allowed next, so each step of a sentence is checked against what
 * the grammar then accepts. Where a test needs a second sentence, PrepareGame starts it afresh on
 * the same manager. The deal test makes the Cloud that the scene lacks; the scoring test sets the
 * first gentleman so that vulnerabilities and own-atom multipliers apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The test-grammar scene as a developer uses it, then the grammar engine's rules: the next valid atoms along a
// sentence, the agreement of number, a "that" verbphrase's clause, the deal of a round, comebacks and the scoring.
public class GrammarTests : GameTest
{
	/// <summary>
	/// Runs the clicks in order, then splits the screen dump into lines, so the assertions match
	/// whole lines.
	/// </summary>
	static string[] Click(params string[] names)
	{
		foreach (string name in names)
			Run("click " + name);
		return Run("screen").Split(Environment.NewLine);
	}

	// Player 0 of the test-grammar scene chooses the atoms in turn; the results.
	static AtomManager.AtomChoiceResult[] Say(params string[] ids)
	{
		// ToArray makes every choice at once; without it the lazy Select would choose nothing
		// until read. Every atom is tried even after one fails, and the results keep their order.
		return ids.Select(id => AtomManager.Instance.OnAtomChoosing(AtomManager.Instance.Atoms[id], 0, false, true)).ToArray();
	}

	static string Next()
	{
		// The types come joined, each followed by a space, or as "" when nothing may follow.
		return AtomManager.Instance.GetNextAtomValidAsString(0);
	}

	[Fact]
	public void TestGrammarBuildsASentenceRefusesAWrongAtomAndShowsThePoints()
	{
		Start("TestGrammar");
		string[] screen = Click("YOUR_WIG", "SMELLS_LIKE");
		Assert.Contains("text SentenceText: Your wig smells like", screen);
		Assert.Contains("text MessagesText: Atom SMELLS_LIKE chosen, next valid atom types: OBJECT  | next plural: False", screen);
		// AND can't follow a verbphrase, and the message names the type that was refused.
		Assert.Contains("text MessagesText: Atom AND type AND_CONNECTOR is not valid", Click("AND"));

		// Points gives the total: 6 for the clause plus 3 for the ending.
		screen = Click("OLD_CHEESE", "GOOD_DAY_SIR", "Points");
		Assert.Contains("text SentenceText: Your wig smells like old cheese, good day, sir!", screen);
		Assert.Contains("text PointsText: 9", screen);
		Assert.Contains("text Log: your wig smells like old cheese: 6 / good day, sir!: 3", screen);
		Assert.Contains("text SentenceText: Build a sentence", Click("Reset"));
	}

	[Fact]
	public void ValidNextTypesFollowTheClausesOfASentence()
	{
		Start("TestGrammar");
		// A sentence may open with an object or with "because".
		Assert.Equal("OBJECT BECAUSE_CONNECTOR ", Next());
		// Each atom and the types allowed after it. After BECAUSE's first clause, a second clause
		// follows with no connector; only after that second clause do connectors, endings and
		// comebacks become valid.
		var steps = new[]
		{
			("BECAUSE", "OBJECT "),
			("YOUR_MOTHER", "VERBPHRASE "),
			("IS_MARRIED_TO", "OBJECT "),
			("A_GOAT", "OBJECT "),
			("YOUR_FATHER", "VERBPHRASE "),
			("DANCES_LIKE", "OBJECT "),
			("A_PENSIONER", "AND_CONNECTOR BUT_CONNECTOR BECAUSE_CONNECTOR FINISHER COMEBACK "),
			("BUT", "OBJECT "),
		};
		foreach (var (id, next) in steps)
		{
			Assert.Equal(AtomManager.AtomChoiceResult.SUCCESS, Say(id)[0]);
			Assert.Equal(next, Next());
		}
		// An ending is refused in the middle of the clause that BUT opened.
		Assert.Equal(AtomManager.AtomChoiceResult.FAIL, Say("CHEERIO")[0]);
		Say("A_HAMSTER", "WAS_BEATEN_BY", "A_POTATO");
		// Once that clause is complete, the same ending is taken as a forced pass, and nothing is
		// allowed after it.
		Assert.Equal(AtomManager.AtomChoiceResult.FORCED_PASS, Say("CHEERIO")[0]);
		Assert.Equal("", Next());
		Assert.Equal("Because your mother is married to a goat, your father dances like a pensioner but a hamster was beaten by a potato, cheerio!",
			AtomManager.Instance.CurrentSentences[0].String);

		AtomManager.Instance.PrepareGame();
		Say("YOUR_MOTHER");
		// Ending the turn with true leaves nothing valid, even when the sentence stops after its
		// subject.
		AtomManager.Instance.OnTurnEnd(0, true);
		Assert.Equal("", Next());
	}

	[Fact]
	public void VerbphrasesPredicatesAndEndingsAgreeWithTheSubject()
	{
		Start("TestGrammar");
		Say("YOUR_TEETH");
		// A plural subject asks for a plural ending before its clause is complete; the verb and
		// the ending below take plural forms.
		Assert.True(AtomManager.Instance.ShouldNextEnderBePlural(0));
		Say("LOOKS_LIKE", "A_GOAT", "AND_THATS_A_FACT");
		Assert.Equal("Your teeth look like a goat, and those are facts!", AtomManager.Instance.CurrentSentences[0].String);

		AtomManager.Instance.PrepareGame();
		// THINKS_THAT opens an inner clause that needs an object, then a predicate.
		Say("YOUR_MOTHER", "THINKS_THAT");
		Assert.Equal("OBJECT ", Next());
		Say("PIGEONS");
		Assert.Equal("PREDICATE ", Next());
		Assert.True(AtomManager.Instance.ShouldNextEnderBePlural(0));
		// With the extra argument the answer here is singular, as "your mother" is, while the
		// default follows the plural "pigeons".
		Assert.False(AtomManager.Instance.ShouldNextEnderBePlural(0, 1));
		Say("IS_PRETTIER_THAN_YOU");
		Assert.Equal("Your mother thinks that pigeons are prettier than you", AtomManager.Instance.CurrentSentences[0].String);
		Assert.Equal("AND_CONNECTOR BUT_CONNECTOR BECAUSE_CONNECTOR FINISHER COMEBACK ", Next());
	}

	[Fact]
	public void ARoundDealsAFullCloudAndTwoAtomsAHandFromTheStage()
	{
		Start("TestGrammar");
		// The scene has no Cloud, so one with ten button slots is made; each deal below fills ten
		// atoms.
		new GameObject("Cloud", typeof(RectTransform)).AddComponent<Cloud>().CloudButtons = new CloudButton[10];
		AtomManager manager = AtomManager.Instance;
		manager.LoadScene("Gym");
		// Random is seeded in GameTest, so these twenty deals draw the same atoms on every run.
		for (int round = 0; round < 20; round++)
		{
			manager.OnRoundBegin();
			List<Atom> cloud = manager.CurrentCloud;
			Assert.Equal(10, cloud.Count);
			Assert.All(manager.CurrentPlayerHands, hand => Assert.Equal(2, hand.Count));
			Assert.Contains(cloud, a => a.IsBECAUSEConnector());
			Assert.Contains(cloud, a => a.IsFinisher());
			Assert.True(cloud.Count(a => a.IsVerbphrase()) >= 2 && cloud.Count(a => a.IsObject()) >= 3);
			Assert.All(cloud.Where(a => a.HasPredicate()), a => Assert.Contains(manager.Atoms[a.OwnedPredicateID], cloud));
			// Every dealt atom is unrestricted, or is restricted to the Gym stage or to Potter.
			Assert.All(cloud.Concat(manager.CurrentPlayerHands.SelectMany(h => h)), a =>
				Assert.True(a.SceneRestricted is "" or "Gym" && a.GentelmanRestricted is "" or "Potter", a.ID));
		}

		// A fixed deal replaces the random one; player 1's hand is PIGEONS.
		manager.OnRoundBegin(new List<string> { "YOUR_MOTHER", "SMELLS_LIKE", "OLD_CHEESE", "CHEERIO" }, new List<string> { "AND", "A_GOAT" }, new List<string> { "PIGEONS" }, true);
		Assert.Equal(new[] { "YOUR_MOTHER", "SMELLS_LIKE", "OLD_CHEESE", "CHEERIO" }, manager.CurrentCloud.Select(a => a.ID));
		Assert.Equal(new[] { "AND", "A_GOAT" }, manager.CurrentPlayerHands[0].Select(a => a.ID));
		Say("YOUR_MOTHER", "SMELLS_LIKE", "OLD_CHEESE");
		// Unlike the complete clause in the test above, this deal leaves only an ending or a
		// comeback.
		Assert.Equal("FINISHER COMEBACK ", Next());
	}

	[Fact]
	public void AGentlemanHasTheComebacksHisSaveUnlocked()
	{
		Start("TestGrammar");
		AtomManager manager = AtomManager.Instance;
		// Before any unlock, the gentleman holds a single comeback, and none of strength STRONG.
		Assert.Equal(new[] { 1, 0, 0 }, manager.CurrentPlayerComebacks[0].Values.Select(list => list.List.Count));
		Assert.Null(manager.GetComeback(0, Atom.ComebackStrengthType.STRONG));

		GameState.Instance.Data.GetOrGreateGentelman("Potter").UnlockedComebackStrength = 2;
		// Comebacks are dealt when the scene starts, so the unlock only shows after they are
		// reset.
		manager.ResetPlayerComebacks(0);
		Assert.Equal("POTTER_STRONG_COMEBACK", manager.GetComeback(0, Atom.ComebackStrengthType.STRONG).ID);
	}

	// Marilyn (player 0) against Potter, vulnerable about his age:
	// "your wig smells like old cheese": 2 x depth 1 + 1 (three RUDE) = 3, x 2 for the wig's AGE = 6;
	// "your father was raised by a goat": 2 x depth 2 + 2 (two FAMILY) + 1 (two POSH) = 7; "good day, sir!": 3.
	// Potter (player 1): "my fluffy gun looks like a tumbleweed": 2 + 1 (two RUDE) = 3, x 1.5 his own atom
	// x 1.5 the stage's atom = 6.75, rounded up to 7.
	[Fact]
	public void ASentenceScoresItsClausesGroupsMultipliersAndEnding()
	{
		Start("TestGrammar");
		// This makes player 0 Marilyn, whose opponent's vulnerability the scoring uses.
		GameSettings.Instance.SetGentelmanOneId("Marilyn");
		AtomManager manager = AtomManager.Instance;
		// An empty sentence scores zero.
		Assert.Equal(0f, manager.ComputeCurrentRoundScoreForPlayer(0));

		Say("YOUR_WIG", "SMELLS_LIKE", "OLD_CHEESE", "AND", "YOUR_FATHER", "WAS_RAISED_BY", "A_GOAT", "GOOD_DAY_SIR");
		var combos = new Dictionary<string, int>();
		// 6 + 0 + 7 + 3 = 16, with AND a phrase of its own that scores nothing; the dictionary
		// passed in collects the combos.
		Assert.Equal(16f, manager.ComputeCurrentRoundScoreForPlayer(0, combos));
		Assert.Equal(new[] { 6f, 0f, 7f, 3f }, manager.CurrentSentences[0].PhraseScorings.Select(p => p.PhraseScore));
		Assert.Equal("vulnerability AGE", manager.CurrentSentences[0].PhraseScorings[0].PhraseMulList.Single().source);
		Assert.Equal(new Dictionary<string, int> { { "YOUR_FATHER", 2 } }, combos);

		// Say speaks only for player 0, so player 1's atoms are chosen here.
		foreach (string id in new[] { "MY_FLUFFY_GUN", "LOOKS_LIKE", "A_TUMBLEWEED" })
			manager.OnAtomChoosing(manager.Atoms[id], 1, false, true);
		Assert.Equal(7f, manager.ComputeCurrentRoundScoreForPlayer(1));
	}
}
