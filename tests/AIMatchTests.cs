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
		foreach (string step in new[] { "wait 1", "click QuickPlay", "wait 3", "click Select", "wait 3", "click Select", "wait 8" })
			Run(step);
		Assert.Equal("WestWorld", Application.loadedLevelName);

		bool aiSpoke = false;
		string outro = null;
		for (int turns = 0; Application.loadedLevelName == "WestWorld" && turns < 300; turns++)
		{
			if (GameBaseController.Instance.IsDuringRound() && GameBaseController.Instance.GetCurrentPlayerIndex() == 0)
				LocalMatchTests.PlayATurn();
			else
				Run("wait 1");
			string screen = Run("screen");
			aiSpoke |= screen.Contains("text RightSentenceText: ");
			if (GameBaseController.Instance && GameBaseController.Instance.IsDuringOutro())
				outro = screen;
		}
		Assert.True(aiSpoke);
		Assert.Contains("HP: 0", outro);
		Run("wait 2");
		Assert.Equal("newselection", Application.loadedLevelName);
		Assert.Contains("\"SingleFinishedDuelsCount\":1", SavedJson());
		Assert.Contains("\"InstantSingleStats\":{\"keys\":[\"WestWorld\"]", SavedJson());
		Run("quit");
		Assert.Contains("{\"ID\":\"ITS_NOT_ABOUT_HOW_HARD_YOU_CAN_GET_ROASTED\"", SavedJson());
		Assert.Contains("{\"ID\":\"GONE_IN_220_SECONDS\"", SavedJson());
	}
}
