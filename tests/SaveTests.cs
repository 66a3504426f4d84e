/*
 * Checks that progress survives a restart and that an unreadable save is set aside. The first test
 * changes the data in memory, quits, resets the engine and starts again, then reads everything
 * back; the second plants a bad file before the start. The save file is read as Base64 over JSON
 * text.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	string SaveDir
	{
		get { return Path.Combine(Home, ".local", "share", "OhSirTheHollywoodRoast"); }
	}

	[Fact]
	public void ProgressChangedInOneRunIsReadBackByTheNext()
	{
		Start("menu");
		GameState.GameData data = GameState.Instance.Data;
		GameState.Instance.SetPlayerName("Sir Reginald");
		data.ScenesUnlocked.Add("Gladiators");
		data.AudioSettings["MusicVolume"] = 0.25f;
		var potter = new GameState.GameData.GentelmanData();
		potter.CampaignStageData.Add(new GameState.GameData.StageData { SceneID = "Asia" });
		potter.CampaignStageData[0].FinishedConditions.Add(2);
		data.Gentelmans["Potter"] = potter;
		// The quit comes before the reset so that the changes reach the file that the next start
		// reads.
		Run("quit");

		// Reset followed by Start gives a new run, so the asserts below see only what was loaded
		// from the file, not the objects changed above.
		Engine.Reset();
		Start("menu");
		data = GameState.Instance.Data;
		Assert.Equal("Sir Reginald", data.MultiNickName);
		Assert.Equal(0.25f, data.AudioSettings["MusicVolume"]);
		Assert.Equal("Asia", data.Gentelmans["Potter"].CampaignStageData[0].SceneID);
		Assert.True(data.Gentelmans["Potter"].CampaignStageData[0].FinishedConditions.Contains(2));
		Assert.Contains("Gladiators", GameState.Instance.AvailableScenes.List);
		Assert.Contains("Gladiators", GameState.Instance.VisibleScenes);
		// The name is also looked for in the raw file, so the check covers what was written to
		// disk and not only what the new run holds.
		string json = Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(Path.Combine(SaveDir, "progress.oss"))));
		Assert.Contains("\"MultiNickName\":\"Sir Reginald\"", json);
	}

	[Fact]
	public void CorruptSaveIsKeptAsBackupAndAFreshSaveStarts()
	{
		Directory.CreateDirectory(SaveDir);
		File.WriteAllText(Path.Combine(SaveDir, "progress.oss"), "not a save");
		Start("menu");
		Assert.Equal(string.Empty, GameState.Instance.Data.MultiNickName);
		string[] backups = Directory.GetFiles(SaveDir, "progress_*.bak");
		Assert.Single(backups);
		Assert.Equal("not a save", File.ReadAllText(backups[0]));

		// Two seconds of game time give the fresh save time to replace the bad file before that
		// file is decoded.
		Run("wait 2");
		string json = Encoding.Default.GetString(Convert.FromBase64String(File.ReadAllText(Path.Combine(SaveDir, "progress.oss"))));
		Assert.Contains("\"Gentelmans\":", json);
	}
}
