using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The workshop: character mods made in its editor, read from their files in the state that the files give them, and
// chosen for a match.
public class WorkshopTests : GameTest
{
	string CustomContent
	{
		// Each mod lives here in a subfolder named after its id.
		get { return Path.Combine(Home, ".local", "share", "OhSirTheHollywoodRoast", "CustomContent"); }
	}

	// Clicks each in turn, with time for the fades and the hits; then the screen.
	static string Choose(params string[] clicks)
	{
		foreach (string click in clicks)
		{
			Run("click " + click);
			Run("wait 2");
		}
		return Run("screen");
	}

	// A character mod's file in its folder of the custom content, its secret key "key".
	void WriteMod(string nameId, string baseId, string skin, string voice, string version = "0.01")
	{
		Directory.CreateDirectory(Path.Combine(CustomContent, nameId));
		// Values are concatenated unescaped, so the arguments must hold no quotes or backslashes.
		// The game's id for the mod is the name id and the key, so "Plain" becomes "Plain_key".
		File.WriteAllText(Path.Combine(CustomContent, nameId, nameId + ".osm"), "{\"_Type\":1,\"_NameID\":\"" + nameId + "\",\"_SecretKey\":\"key\",\"_WorkshopVer\":\""
			+ version + "\",\"_CharacterData\":{\"_ModedCharacterNameID\":\"" + baseId + "\",\"_Name\":\"" + nameId + "\",\"_Spritesheet\":\"" + skin + "\",\"_VO_ID\":\"" + voice + "\"}}");
	}

	// The workshop's selection turned to the mod shown so.
	static void SelectMod(string shown)
	{
		// At most ten clicks; if the mod never shows, it returns quietly and the caller's
		// assertion fails.
		for (int i = 0; i < 10 && !Run("screen").Contains("text Mod: " + shown); i++)
			Run("click Next");
	}

	static WorkshopController.EModState State(string nameId)
	{
		// Single throws unless exactly one owned mod has this id.
		return WorkshopController.Instance.GetOwnedMods().Single(mod => mod._NameID == nameId)._InternalData.State;
	}

	[Fact]
	public void ModMadeInTheEditorIsChosenForAQuickMatchAfterARestart()
	{
		Start("menu");
		Run("wait 1");
		Choose("Workshop", "CreateOrEdit", "Edit");
		Run("type Name Bob the Builder");
		Run("click NextBase");
		// The id is the name without spaces plus 16 lowercase letters or digits: "Bob the Builder"
		// gives "BobtheBuilder_…".
		Assert.Matches("text State: BobtheBuilder_[a-z0-9]{16}: ACTIVE", Choose("Save"));
		Run("quit");

		// After the reset, the mod can only come back by being read from the file saved above.
		Engine.Reset();
		Start("menu");
		Run("wait 1");
		Assert.Contains("text LeftPortraitName: Bob the Builder", Choose("QuickPlay", "Mods"));
		Choose("Select", "Select");
		Assert.Contains("text LeftName: Bob the Builder", Choose());
		Assert.Equal("Marilyn", GameSettings.Instance.GetGentelmanOneId(true));
		Assert.Equal(Application.loadedLevelName, Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName);
	}

	// Only a mod whose file reads, of this workshop's version, made from a built-in gentleman, with a skin and a voice that
	// are built-in or in its folder, is active; one whose folder lacks them is incomplete; the workshop lists every one in its state.
	[Fact]
	public void EachModIsReadInTheStateThatItsFilesGiveIt()
	{
		WriteMod("Plain", "Potter", "wizard2k_sprite", "chop");
		WriteMod("Own", "Marilyn", "face", "Own_key");
		// A mod's own skin and voice are looked for under a second folder of its name, here
		// Own/Own.
		Directory.CreateDirectory(Path.Combine(CustomContent, "Own", "Own", "voice_over"));
		Directory.CreateDirectory(Path.Combine(CustomContent, "Own", "Own", "character_skin"));
		// A 4×4 image, so a width of 4 shows the skin was loaded from this file.
		File.WriteAllBytes(Path.Combine(CustomContent, "Own", "Own", "character_skin", "face.png"), new Texture2D(4, 4).EncodeToPNG());
		// With no skin folder at all a mod is corrupted; with the folder but not the file it is
		// incomplete.
		WriteMod("NoSkinFile", "Potter", "face", "chop");
		WriteMod("SkinNotInFolder", "Potter", "face", "chop");
		Directory.CreateDirectory(Path.Combine(CustomContent, "SkinNotInFolder", "SkinNotInFolder", "character_skin"));
		WriteMod("NoVoice", "Potter", "wizard2k_sprite", "");
		WriteMod("NoBase", "Nobody", "wizard2k_sprite", "chop");
		WriteMod("Future", "Potter", "wizard2k_sprite", "chop", "0.02");
		Directory.CreateDirectory(Path.Combine(CustomContent, "Broken"));
		// Truncated JSON: its id can't be read, so it goes by its file name "Broken.osm".
		File.WriteAllText(Path.Combine(CustomContent, "Broken", "Broken.osm"), "{\"_NameID\": \"Broken\"");

		Start("menu");
		Assert.Equal(WorkshopController.EModState.ACTIVE, State("Plain"));
		Assert.Equal(WorkshopController.EModState.ACTIVE, State("Own"));
		Assert.Equal("Own_key", GentelmenListManager.GetGentelmanDesc("Own_key")._Spritesheet);
		Assert.Equal(4, GentelmenListManager.LoadGentelmanTexture("Own_key", false, true).width);
		Assert.Equal(WorkshopController.EModState.CORRUPTED, State("NoSkinFile"));
		Assert.Equal(WorkshopController.EModState.INCOMPLETE, State("SkinNotInFolder"));
		Assert.Equal(WorkshopController.EModState.CORRUPTED, State("NoVoice"));
		Assert.Equal(WorkshopController.EModState.CORRUPTED, State("NoBase"));
		Assert.Equal(WorkshopController.EModState.UNSUPPORTED, State("Future"));
		Assert.Equal(WorkshopController.EModState.CORRUPTED, State("Broken.osm"));

		Run("wait 1");
		Choose("Workshop", "CreateOrEdit");
		// Eight clicks, one per mod written; Single throws if a screen lacks its Mod line or shows
		// it twice.
		string[] listed = Enumerable.Range(0, 8).Select(i => Choose("Next").Split('\n').Single(line => line.StartsWith("text Mod: "))).ToArray();
		Assert.Contains("text Mod: Broken.osm (CORRUPTED)", listed);
		Assert.Contains("text Mod: Future (UNSUPPORTED)", listed);
		Assert.Contains("text Mod: Own (ACTIVE)", listed);
	}

	// The selection's mods tab shows active mods that are not hidden; a mod made from a gentleman still locked is shown
	// but can't be played.
	[Fact]
	public void OnlyActiveModsAreShownAndThoseOfLockedGentlemenAreNotPlayable()
	{
		WriteMod("Plain", "Potter", "wizard2k_sprite", "chop");
		WriteMod("Locked", "Fork", "fork2k_sprite", "fork");
		WriteMod("Future", "Potter", "wizard2k_sprite", "chop", "0.02");
		Start("menu");
		WorkshopController workshop = WorkshopController.Instance;
		// Future, Locked, Plain
		WorkshopController.WorkshopMod[] mods = workshop.GetOwnedMods().OrderBy(mod => mod._NameID).ToArray();
		// The unsupported mod is hidden; the one made from Fork is shown but, with Fork locked,
		// not playable.
		Assert.Equal(new[] { false, true, true }, mods.Select(workshop.CanShowGentelmanModInGameWheeler));
		Assert.Equal(new[] { false, false, true }, mods.Select(workshop.IsGentelmanModPlayable));

		// Hiding goes by the mod's key id, not by its name.
		GameState.Instance.Data.HiddenMods.List.Add("Plain_key");
		Assert.False(workshop.CanShowGentelmanModInGameWheeler(mods[2]));
	}

	// Back with changes unsaved asks first: Stay, or Escape, keeps the editor; Leave returns to the workshop and writes nothing.
	[Fact]
	public void LeavingTheEditorWithChangesUnsavedAsksFirst()
	{
		Start("menu");
		Run("wait 1");
		Choose("Workshop", "CreateOrEdit", "Edit");
		Run("type Name Bob");
		Assert.Contains("text ExitQuestion: Leave without saving?", Choose("Back"));
		// Escape answers the question and keeps the editor; Back then asks again, and Stay closes
		// it.
		Run("key Escape");
		Assert.DoesNotContain("ExitQuestion", Choose("Back", "Stay"));
		Choose("Back", "Leave");
		Assert.Equal("workshop_main_menu", Application.loadedLevelName);
		Assert.Empty(Directory.GetFiles(CustomContent, "*.osm", SearchOption.AllDirectories));
	}

	// The workshop opens a mod in the editor unless it is corrupted or of a newer workshop; saved again, a mod keeps its
	// file and id, and shows the state that its new file gives it.
	[Fact]
	public void EditedModKeepsItsFileAndABrokenOneIsNotOpened()
	{
		WriteMod("Plain", "Potter", "wizard2k_sprite", "chop");
		WriteMod("Future", "Potter", "wizard2k_sprite", "chop", "0.02");
		Start("menu");
		Run("wait 1");
		Choose("Workshop", "CreateOrEdit");
		SelectMod("Future (UNSUPPORTED)");
		// Edit on an unsupported mod leaves the workshop showing the same mod.
		Assert.Contains("text Mod: Future (UNSUPPORTED)", Choose("Edit"));

		SelectMod("Plain (ACTIVE)");
		Choose("Edit");
		Run("type Name Plain Jane");
		// A skin that doesn't exist makes the saved mod corrupted, but it is still written.
		Run("type Skin nothing");
		Assert.Contains("text State: Plain_key: CORRUPTED", Choose("Save"));
		// Single: the edit rewrote the one file instead of adding another.
		Assert.Contains("\"_Name\": \"Plain Jane\"", File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(CustomContent, "Plain"), "*.osm"))));
	}
}
