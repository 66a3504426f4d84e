using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static readonly string[] Entries = { "Campaign", "QuickPlay", "Tutorial", "LocalMulti", "OnlineMulti", "Twitch", "Workshop", "Options", "Credits", "Quit" };

	[Fact]
	public void SplashEndsThenTheMenuShowsItsEntriesAndShowsThemAgainOnReturn()
	{
		NewStartController.WasSplashScreen = false;
		Start("menu");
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
		Run("click SoundOnOff");
		Run("wait 1");
		Assert.Contains("text SoundOnOffLabel: OFF", Run("screen"));
		Run("click OptionsBack");
		Assert.Contains("text PlayerDescText: Sir Reginald", Run("screen"));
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
		Run("wait 5");
		Assert.Contains("Thank you for playing!", Run("screen"));
		Run("wait 10");
		Assert.DoesNotContain("Thank you for playing!", Run("screen"));
		Assert.Contains("button Credits", Run("screen"));
		Assert.Equal(MainMenuButtonPanel.MenuState.MENUSTARTED, MainMenuButtonPanel.Get().State);

		Run("click Credits");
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
		Run("key Escape");
		Assert.DoesNotContain("QuitQuestion", Run("screen"));
		Assert.False(Engine.QuitRequested);

		GameState.Instance.SetPlayerName("Lord Quitter");
		Run("click Quit");
		Run("click QuitYes");
		Assert.True(Engine.QuitRequested);
		Assert.Contains("\"MultiNickName\":\"Lord Quitter\"", SavedJson());
	}

	[Theory]
	[InlineData("QuickPlay", "newselection", GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.INSTANT)]
	[InlineData("Campaign", "newselection", GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.STORY)]
	[InlineData("Tutorial", "Gym", GameSettings.EGameType.SINGLEPLAYER, GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC)]
	[InlineData("Workshop", "workshop_main_menu", GameSettings.EGameType.WORKSHOP, null)]
	[InlineData("LocalMulti", "newselection", GameSettings.EGameType.LOCAL_MULTIPLAYER, null)]
	public void PlayEntriesSetTheGameAndFadeIntoTheSceneThatPlaysIt(string entry, string scene, GameSettings.EGameType gameType, GameSettings.ESinglePlayerGameType? singlePlayerGameType)
	{
		Engine.RegisterScene(scene, () => { });
		Start("menu");
		Run("wait 1");
		Run("click " + entry);
		Run("wait 1");
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(gameType, GameSettings.Instance.GameType);
		if (singlePlayerGameType.HasValue)
			Assert.Equal(singlePlayerGameType.Value, GameSettings.Instance.SinglePlayerGameType);
	}
}
