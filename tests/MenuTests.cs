/*
 * Runs the menu scene through console commands: the splash and the entries it hides, options that
 * survive an engine reset, the credits, the quit question, the idle trailer and gamepad input. Two
 * tests build a component on objects made by hand, music and a horizontal panel, to check it apart
 * from the menu. The theory clicks each play entry and checks the settings it leaves and the scene
 * it loads.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// The buttons that the menu shows once the splash is over.
	/// </summary>
	static readonly string[] Entries = { "Campaign", "QuickPlay", "Tutorial", "LocalMulti", "OnlineMulti", "Twitch", "Workshop", "Options", "Credits", "Quit" };

	[Fact]
	public void SplashEndsThenTheMenuShowsItsEntriesAndShowsThemAgainOnReturn()
	{
		// The flag is static, so it is cleared to make the splash play; once the splash has run it
		// is set, and a return to the menu skips it.
		NewStartController.WasSplashScreen = false;
		Start("menu");
		// While the splash plays, the entries are not on screen.
		Assert.DoesNotContain("button QuickPlay", Run("screen"));
		Run("wait 1");
		string screen = Run("screen");
		foreach (string entry in Entries)
			Assert.Contains("button " + entry, screen);

		GameSettings.Instance.LoadScene("menu");
		Run("wait 1");
		Assert.True(NewStartController.WasSplashScreen);
		Assert.Contains("button QuickPlay", Run("screen"));
	}

	// Music whose source plays below full volume fades its pitch in with it, up to the normal pitch.
	[Fact]
	public void MusicBelowFullVolumeFadesInToTheNormalPitch()
	{
		Start("menu");
		var music = new GameObject("Music", typeof(AudioSource));
		// Half volume, below full, so the pitch fades in with it; after ten seconds it is within
		// two decimals of 1.
		music.GetComponent<AudioSource>().volume = 0.5f;
		music.AddComponent<MusicController>().FadingPitch = true;
		Run("wait 10");
		Assert.Equal(1f, music.GetComponent<AudioSource>().pitch, 2);
	}

	[Fact]
	public void OptionsChangeVolumesAndNameAndTheSaveKeepsThem()
	{
		Start("menu");
		Run("wait 1");
		Run("click Options");
		Run("type PlayerName Sir Reginald");
		Run("type MusicVolume 0.3");
		// Turning sound off sets its volume to 0, as read back after the reset.
		Run("click SoundOnOff");
		Run("wait 1");
		Assert.Contains("text SoundOnOffLabel: OFF", Run("screen"));
		Run("click OptionsBack");
		Assert.Contains("text PlayerDescText: Sir Reginald", Run("screen"));
		// Quitting writes the save. Home is kept across Engine.Reset, since only Dispose deletes
		// it, so the next start reads the same save.
		Run("quit");

		Engine.Reset();
		Start("menu");
		Run("wait 1");
		Run("click Options");
		string screen = Run("screen");
		Assert.Contains("slider MusicVolume: 0.3", screen);
		Assert.Contains("slider SoundVolume: 0", screen);
		Assert.Contains("text SoundOnOffLabel: OFF", screen);
		Assert.Contains("input PlayerName: \"Sir Reginald\"", screen);
	}

	[Fact]
	public void CreditsScrollToTheEndOrAreLeftWithEscapeThenTheMenuReturns()
	{
		Start("menu");
		Run("wait 1");
		Run("click Credits");
		Assert.Contains("Thank you for playing!", Run("screen"));
		// Five seconds in, the credits are still on screen; by fifteen they have ended, and the
		// menu is back in its started state.
		Run("wait 5");
		Assert.Contains("Thank you for playing!", Run("screen"));
		Run("wait 10");
		Assert.DoesNotContain("Thank you for playing!", Run("screen"));
		Assert.Contains("button Credits", Run("screen"));
		Assert.Equal(MainMenuButtonPanel.MenuState.MENUSTARTED, MainMenuButtonPanel.Get().State);

		Run("click Credits");
		// Escape leaves the credits before they end.
		Run("key Escape");
		Run("wait 2");
		Assert.DoesNotContain("Thank you for playing!", Run("screen"));
		Assert.Contains("button Credits", Run("screen"));
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndQuittingSaves()
	{
		Start("menu");
		Run("wait 1");
		Run("key Escape");
		Assert.Contains("text QuitQuestion: Quit the game?", Run("screen"));
		// A second Escape closes the question without asking to quit.
		Run("key Escape");
		Assert.DoesNotContain("QuitQuestion", Run("screen"));
		Assert.False(Engine.QuitRequested);

		// A name set through GameState is written to the save as MultiNickName when the game
		// quits.
		GameState.Instance.SetPlayerName("Lord Quitter");
		Run("click Quit");
		Run("click QuitYes");
		Assert.True(Engine.QuitRequested);
		Assert.Contains("\"MultiNickName\":\"Lord Quitter\"", SavedJson());
	}

	// After the idle time the trailer starts; with no movie to play it stops at once and the menu music returns.
	[Fact]
	public void TrailerStartedByIdlingStopsAndTheMenuMusicReturns()
	{
		Start("menu");
		Run("wait 1");
		// The idle time is set after the menu has loaded; the wait of 2.5 runs past it.
		GameSettings.Instance.TimeOfInactiveToStartTrailer = 2;
		Run("wait 2.5");
		Assert.False(TrailerMovie.Instance.gameObject.activeSelf);
		// The menu music must not be left fading out.
		Assert.NotEqual(MusicController.MusicState.FadeOut, MainMenuMusic.Get().CurrentState);
	}

	[Fact]
	public void AGamepadButtonTurnsOnTheGamepadNavigation()
	{
		Start("menu");
		Run("wait 1");
		Run("key JoystickButton2");
		Assert.True(OSInputController.Instance.GamePadsEnabled);
	}

	// A panel of two entries, set below the screen, rises back to the height that it was set at.
	[Fact]
	public void HorizontalPanelRisesBackToItsHeight()
	{
		Start("menu");
		Run("wait 1");
		GameObject panel = new GameObject("Panel", typeof(RectTransform));
		panel.transform.SetParent(new GameObject("Parent", typeof(RectTransform)).transform, false);
		RectTransform rect = (RectTransform)panel.transform;
		// Anchored at the top centre and 30 below it, the height that the rise must return to.
		rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 1f);
		rect.anchoredPosition = new Vector2(0f, -30f);
		MainMenuHorizontalButtonPanel horizontal = panel.AddComponent<MainMenuHorizontalButtonPanel>();
		horizontal.Left = horizontal.Right = panel.AddComponent<MainMenuButton>();
		// A linear curve from 0 to 1 finishes the rise within the one-unit wait below.
		VerticalButtonPanel.Instance.ButtonsGetUpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		horizontal.SetupUnderCamera();
		horizontal.GetUp(0);
		Run("wait 1");
		Assert.Equal(-30f, rect.anchoredPosition.y, 3);
	}

	[Theory]
	[InlineData("QuickPlay", "newselection", GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.INSTANT)]
	[InlineData("Campaign", "newselection", GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.STORY)]
	[InlineData("Tutorial", "Gym", GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC)]
	[InlineData("Workshop", "workshop_main_menu", GameSettings.EGameType.WORKSHOP, null)]
	[InlineData("LocalMulti", "newselection", GameSettings.EGameType.LOCAL_MULTIPLAYER, null)]
	public void PlayEntriesSetTheGameAndFadeIntoTheSceneThatPlaysIt(string entry, string scene, GameSettings.EGameType gameType, GameSettings.ESinglePlayerGameType? singlePlayerGameType)
	{
		// An empty scene is registered under the target name, so the load succeeds and the loaded
		// level's name shows that the fade reached it.
		Engine.RegisterScene(scene, () => { });
		Start("menu");
		Run("wait 1");
		Run("click " + entry);
		Run("wait 1");
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(gameType, GameSettings.Instance.GameType);
		// Only single-player entries set a single-player type, so the rows that pass null skip
		// this check.
		if (singlePlayerGameType.HasValue)
			Assert.Equal(singlePlayerGameType.Value, GameSettings.Instance.SinglePlayerGameType);
	}
}
