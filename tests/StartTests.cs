/*
 * Checks the engine's bare run: the menu starts, waiting advances game time, and quit is recorded;
 * and the credits music plays, outlives a scene load and pauses once faded out.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void MenuStartsRunsFramesAndQuits()
	{
		Start("menu");
		Assert.StartsWith("== menu ==", Run("screen"));
		float before = Time.time;
		Run("wait 1");
		// One second of waiting must move Time.time by 1, compared to three decimal places.
		Assert.Equal(1f, Time.time - before, 3);
		Run("quit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void CreditsMusicComesFromItsPrefabFadesInAndOutlivesTheScene()
	{
		Start("menu");
		CreditsMusic music = CreditsMusic.Get();
		Run("wait 6");
		AudioSource source = music.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal(MusicController.MusicState.Playing, music.CurrentState);
		// The menu is loaded again, and the same music object must still be found afterwards.
		UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
		Run("wait 0.1");
		Assert.True(CreditsMusic.IsInstance());
		Assert.Same(music, CreditsMusic.Get());
		music.FadeOut();
		Run("wait 10");
		Assert.False(source.isPlaying);
		Assert.Equal(MusicController.MusicState.Paused, music.CurrentState);
	}
}
