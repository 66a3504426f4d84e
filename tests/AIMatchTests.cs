using System.Linq;
using UnityEngine;
using Xunit;

// The match against the computer's gentleman: a quick match from the menu, comebacks, the pause menu.
public class AIMatchTests : GameTest
{
	// The AI plays its own turns; the player plays his until one falls, and the quick match goes back to the selection.
	// He wins, quickly and with more than half of his health: two achievements, kept in the save.
	[Fact]
	public void QuickMatchFromTheMenuAgainstTheAIEndsBackInTheSelectionWithItsStatistics()
	{
		Start("menu");
		// Each wait lets the next scene load before its buttons are clicked.
		foreach (string step in new[] { "wait 1", "click QuickPlay", "wait 3", "click Select", "wait 3", "click Select", "wait 8" })
			Run(step);
		Assert.Equal("WestWorld", Application.loadedLevelName);

		bool aiSpoke = false;
		string outro = null;
		// The cap of 300 turns makes a stuck match fail the asserts instead of hanging the test.
		for (int turns = 0; Application.loadedLevelName == "WestWorld" && turns < 300; turns++)
		{
			// Only the player at index 0 is played; the AI's turns pass by waiting.
			if (GameBaseController.Instance.IsDuringRound() && GameBaseController.Instance.GetCurrentPlayerIndex() == 0)
				LocalMatchTests.PlayATurn();
			else
				Run("wait 1");
			string screen = Run("screen");
			// The AI's sentence shows only on some screens, so any sighting is kept.
			aiSpoke |= screen.Contains("text RightSentenceText: ");
			// The controller may be gone once the scene has left WestWorld, hence the check on
			// Instance.
			if (GameBaseController.Instance && GameBaseController.Instance.IsDuringOutro())
				outro = screen;
		}
		Assert.True(aiSpoke);
		Assert.Contains("HP: 0", outro);
		// Without this wait the outro has not yet moved on to the selection scene.
		Run("wait 2");
		Assert.Equal("newselection", Application.loadedLevelName);
		// The save is read again for each assert; only the final file matters.
		Assert.Contains("\"SingleFinishedDuelsCount\":1", SavedJson());
		Assert.Contains("\"InstantSingleStats\":{\"keys\":[\"WestWorld\"]", SavedJson());
		Assert.Contains("{\"ID\":\"ITS_NOT_ABOUT_HOW_HARD_YOU_CAN_GET_ROASTED\"", SavedJson());
		Assert.Contains("{\"ID\":\"GONE_IN_220_SECONDS\"", SavedJson());
		Run("quit");
	}

	// The Wizard's blows load Potter's bars; once one is full, Potter ends a clause with his comeback.
	[Fact]
	public void AComebackLoadedByTheOthersBlowsEndsTheSentenceAndTakesItsBar()
	{
		StartMatch(GameSettings.EGameType.SINGLEPLAYER, "Potter", "Wizard");
		PersonController potter = GameBaseController.Instance.Players[0];
		for (int turns = 0; potter.TotalComebacksUsed == 0 && !potter.IsDead() && turns < 300; turns++)
		{
			if (!GameBaseController.Instance.IsDuringRound() || GameBaseController.Instance.GetCurrentPlayerIndex() != 0)
			{
				Run("wait 1");
				continue;
			}
			var valid = AtomManager.Instance.GetValidNextAtomTypes(0);
			// Endings and connectors are left out so the clause keeps going and the Wizard keeps
			// hitting.
			AtomButton pick = Cloud.Instance.CloudButtons.Concat<AtomButton>(potter.Hand)
				.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable && !b.Used && !b.AtomHolder.Atom.IsEndingAtom() && !b.AtomHolder.Atom.IsConnector() && valid.Contains(b.AtomHolder.Atom.GetAtomType()));
			// The comeback button appears only once a bar is full.
			if (valid.Contains(Atom.AtomType.COMEBACK) && Run("screen").Contains("button LeftComebackButton"))
				Run("click LeftComebackButton");
			else
				Run("click " + (pick && !valid.Contains(Atom.AtomType.FINISHER) ? pick.name : "LeftPass"));
			Run("wait 2");
		}
		Assert.Equal(1, potter.TotalComebacksUsed);
		Assert.EndsWith(", said the old fool!", AtomManager.Instance.CurrentSentences[0].String);
		Assert.True(potter.MyComebackPanel.LoadBarDataList[0].Value < 1f);
	}

	// Escape pauses: the timer and the AI wait; Escape resumes. The pause button pauses too, and Quit, once confirmed,
	// leaves the match for the menu.
	[Fact]
	public void PauseStopsTheMatchResumeGoesOnAndQuitLeavesForTheMenu()
	{
		StartMatch(GameSettings.EGameType.SINGLEPLAYER, "Potter", "Wizard");
		Run("key Escape");
		string paused = Run("screen");
		Assert.Contains("button ResumeButton", paused);
		Assert.Contains("button QuitMatch", paused);
		Run("wait 5");
		Assert.Equal(paused, Run("screen"));

		Run("key Escape");
		Run("wait 3");
		string resumed = Run("screen");
		Assert.DoesNotContain("ResumeButton", resumed);
		Assert.NotEqual(paused, resumed);

		Run("click Pause");
		Run("click QuitMatch");
		Run("click QuitMatchYes");
		Run("wait 3");
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
