/*
 * Drives the selection screen through the console: each test opens it with a kind of match set on
 * GameSettings, clicks through the wheel, and checks the lines of the screen, the chosen ids on
 * GameSettings and the loaded level. A scene that a choice would load is registered as empty
 * first, so the load shows up by its name.
 */
using System;
using UnityEngine;
using Xunit;

// The selection as the menu opens it: the gentlemen and the stage of each kind of match, locks, the info tabs and Back.
public class SelectionTests : GameTest
{
	// The menu sets the kind of match and loads the selection; the wheel has risen two seconds later.
	static void OpenSelection(GameSettings.EGameType type, GameSettings.ESinglePlayerGameType singlePlayerType = GameSettings.ESinglePlayerGameType.INSTANT)
	{
		Start("menu");
		GameSettings.Instance.GameType = type;
		GameSettings.Instance.SinglePlayerGameType = singlePlayerType;
		GameSettings.Instance.LoadScene("newselection");
		Run("wait 2");
	}

	// Clicks each in turn, waiting for the wheel to turn or, after Select and Back, to fall and rise; then the screen.
	static string[] Choose(params string[] clicks)
	{
		foreach (string click in clicks)
		{
			Run("click " + click);
			Run(click == "Select" || click == "Back" ? "wait 3" : "wait 1");
		}
		// The screen is split on Environment.NewLine, so each element is one line and
		// Assert.Contains on the array matches whole lines, not parts of them.
		return Run("screen").Split(Environment.NewLine);
	}

	[Fact]
	public void QuickMatchTakesAGentlemanThenAStageAndLoadsTheStage()
	{
		Engine.RegisterScene("Gym", () => { });
		OpenSelection(GameSettings.EGameType.SINGLEPLAYER);
		// One Next and Select take Marilyn; one more Next and Select then take the stage that
		// comes up, which the asserts show is Gym.
		Assert.Contains("text MainLabelText: Quick Play", Choose("Next"));
		Assert.Contains("text LeftPortraitName: Marilyn Morphineus", Choose("Select"));
		Choose("Next", "Select");
		Assert.Equal("Marilyn", GameSettings.Instance.GetGentelmanOneId());
		Assert.Equal("Gym", GameSettings.Instance.SceneId);
		Assert.Equal("Gym", Application.loadedLevelName);
	}

	[Fact]
	public void LocalMatchTakesTwoGentlemenThenAStage()
	{
		Engine.RegisterScene("Cemetery", () => { });
		OpenSelection(GameSettings.EGameType.LOCAL_MULTIPLAYER);
		// The left gentleman is Next then Select, Marilyn; the right is two Nexts then Select, The
		// Wizard; the stage wheel opens after that.
		string[] screen = Choose("Next", "Select", "Next", "Next", "Select");
		Assert.Contains("text LeftPortraitName: Marilyn Morphineus", screen);
		Assert.Contains("text RightPortraitName: The Wizard", screen);
		// Two Previous on the stage wheel reach Cemetery.
		Choose("Previous", "Previous", "Select");
		Assert.Equal("Marilyn", GameSettings.Instance.GetGentelmanOneId());
		Assert.Equal("Wizard", GameSettings.Instance.GetGentelmanTwoId());
		Assert.Equal("Cemetery", GameSettings.Instance.SceneId);
		Assert.Equal("Cemetery", Application.loadedLevelName);
	}

	[Fact]
	public void CampaignTakesTheGentlemanOnlyAndGoesToTheStageInfo()
	{
		Engine.RegisterScene("singlemodeinfo", () => { });
		OpenSelection(GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.STORY);
		Choose("Next", "Select");
		Assert.Equal("Marilyn", GameSettings.Instance.GetGentelmanOneId());
		Assert.Equal("singlemodeinfo", Application.loadedLevelName);
	}

	[Fact]
	public void LockedGentlemanAndLockedStageCannotBeChosen()
	{
		OpenSelection(GameSettings.EGameType.SINGLEPLAYER);
		// Previous from the wheel's start lands on a locked gentleman; the screen offers no
		// Select, and clicking it anyway leaves the choice unchanged.
		string[] screen = Choose("Previous");
		Assert.Contains("text LeftPortraitName: Locked", screen);
		Assert.DoesNotContain("button Select", screen);
		Choose("Select");
		Assert.NotEqual("Shopkeeper", GameSettings.Instance.GetGentelmanOneId());

		// Next leaves the locked gentleman and Select takes one; Previous on the stage wheel then
		// reaches a locked stage, which also offers no Select.
		Assert.DoesNotContain("button Select", Choose("Next", "Select", "Previous"));
		Choose("Select");
		Assert.NotEqual("Casino", GameSettings.Instance.SceneId);
		Assert.Equal("newselection", Application.loadedLevelName);
	}

	[Fact]
	public void InfoShowsTheBioThenTheProgress()
	{
		OpenSelection(GameSettings.EGameType.SINGLEPLAYER);
		// Potter's progress is changed in memory after the selection is open, and the Progress tab
		// shows it.
		GameState.GameData.GentelmanData potter = GameState.Instance.Data.GetOrGreateGentelman("Potter");
		potter.CampaignStageData.Add(new GameState.GameData.StageData { SceneID = "Asia" });
		potter.CampaignStageData[0].FinishedConditions.Add(2);
		// The info button is clicked by its full path in the scene, while the other buttons are
		// clicked by name alone.
		string[] screen = Choose("Canvas/SelectionWheeler/SelectionFrame/InfoButton");
		Assert.Contains("text VulnerabilitiesText: Sensitive about his age", screen);
		Assert.Contains("text AdditionalInfoText: A retired colonel who still polishes his fluffy gun every morning.", screen);
		screen = Choose("Progress");
		Assert.DoesNotContain("text VulnerabilitiesText: Sensitive about his age", screen);
		// Each figure follows its label inside size markup, so lines are matched by their start
		// and by the markup around the number.
		Assert.Contains(screen, line => line.StartsWith("text InfoColOneText: Parrots owned:") && line.Contains("<size=14>1</size>"));
		Assert.Contains(screen, line => line.StartsWith("text InfoColTwoText: Finished stages:") && line.Contains("<size=14>1</size>"));
		Assert.Contains(screen, line => line.StartsWith("text AdditionalInfoText: ") && line.Contains("Weak comebacks:"));
	}

	[Fact]
	public void BackAndEscapeReturnToTheMenu()
	{
		OpenSelection(GameSettings.EGameType.LOCAL_MULTIPLAYER);
		Choose("Back");
		Assert.Equal("menu", Application.loadedLevelName);

		// The selection is reopened from the menu so that Escape can be tried as the second way
		// back, with the same three-second wait that Back gets.
		GameSettings.Instance.LoadScene("newselection");
		Run("wait 2");
		Run("key Escape");
		Run("wait 3");
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
