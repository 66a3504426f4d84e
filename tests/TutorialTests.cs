using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	// The menu's tutorial opens the gym with its two gentlemen; its two pages follow the intro, a click each, then the
	// match begins, and the tutorial is saved as seen.
	[Fact]
	public void TheTutorialFromTheMenuShowsItsPagesThenTheMatchGoesOn()
	{
		Start("menu");
		foreach (string step in new[] { "wait 1", "click Tutorial", "wait 8" })
			Run(step);
		Assert.Equal("Gym", Application.loadedLevelName);
		string first = Run("screen");
		Assert.Contains("text Tutorial1: ", first);
		Assert.Contains("text LeftName: Potter Fluffy Gun", first);
		Assert.Contains("text RightName: Marilyn Morphineus", first);
		// While a tutorial page is up, the round has not begun; only the click on the last page
		// starts it.
		Assert.False(GameBaseController.Instance.IsDuringRound());

		Run("click Tutorial1");
		Assert.Contains("text Tutorial2: ", Run("screen"));
		Run("click Tutorial2");
		Assert.DoesNotContain("Tutorial", Run("screen"));
		Assert.True(GameBaseController.Instance.IsDuringRound());
		Run("quit");
		// Checked only after quitting, so the seen flag must reach the save by then.
		Assert.Contains("\"TutorialPrompted\":true", SavedJson());
	}
}
