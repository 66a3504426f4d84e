/*
 * Checks the game's data against what its code reads. Every gentleman's animator must hold each
 * clip that a duel plays, and every gentleman must have a portrait. The tables must point only at
 * rows that exist, with each owned predicate being a PREDICATE and each gentleman having a
 * comeback of each strength. A gentleman added at run time comes after the built-in ones, is left
 * out of the built-in lookups, and is gone after Reset.
 */
using System.Collections.Generic;
using Google2u;
using Xunit;

public class GameDataTests : GameTest
{
	[Fact]
	public void EveryGentlemanGetsAnAnimatorWithTheClipsTheCodeAsksFor()
	{
		Start("menu");
		// The animators are loaded first so that the clip cache, read below by each row's
		// spritesheet, is filled.
		OSAnimationManager.Instance.LoadAllAnimators();
		foreach (GentelmenListRow row in GentelmenList.Instance.Rows)
		{
			Dictionary<string, OSAnimationClip> clips = OSAnimationManager.Instance.GetCachedClips()[row._Spritesheet];
			foreach (string clip in new[] { "idle", "think", "select", "tea", "talklow", "talkmedium", "talkcritical", "wintalk", "loosetalk",
				"winidle", "looseidle", "nearlooseidle", "hitlow", "hitmedium", "hitcritical", "comebackobjectweak", "comebackobjectmediocre", "comebackobjectstrong" })
			{
				// The message names the gentleman and the clip, so a failure shows which pair has
				// no frames.
				Assert.True(clips[clip].HasFrames(), row._Name + " " + clip);
			}
			Assert.NotNull(OSAnimationManager.Instance.GetPortrait(row));
		}
	}

	[Fact]
	public void TablesHoldWhatTheDuelAndTheCampaignNeed()
	{
		// GetRow gives null for an unknown name; the owner check below relies on this to catch a
		// scene whose owner has no row.
		Assert.Null(SceneList.Instance.GetRow("Atlantis"));
		Assert.Null(AtomsList.Instance.GetRow("NO_SUCH_ATOM"));
		Assert.NotEmpty(AtomsList.Instance.GetRow("FLUNKED_OUT_OF_COMMUNITY_COLLEGE")._TextPlural);
		foreach (SceneListRow scene in SceneList.Instance.Rows)
		{
			Assert.NotNull(GentelmenList.Instance.GetRow(scene._OwnerGentelmanID));
		}
		foreach (AtomsListRow atom in AtomsList.Instance.Rows)
		{
			// An empty ID means the atom owns no predicate; any other ID must name a row of type
			// PREDICATE.
			if (atom._OwnedPredicateID.Length > 0)
			{
				Assert.Equal("PREDICATE", AtomsList.Instance.GetRow(atom._OwnedPredicateID)._Type);
			}
		}
		foreach (string gentelmanId in GentelmenList.Instance.rowNames)
		{
			foreach (string strength in new[] { "WEAK_COMEBACK", "MEDIOCRE_COMEBACK", "STRONG_COMEBACK" })
			{
				// For each gentleman, each of the three strength tags must be on some COMEBACK
				// atom restricted to him.
				Assert.Contains(AtomsList.Instance.Rows, atom => atom._Type == "COMEBACK" && atom._GentlemanRestricted == gentelmanId && atom._Tags.Contains(strength));
			}
		}
	}

	[Fact]
	public void ModGentlemenFollowTheBuiltInOnesAndLeaveOnReset()
	{
		Start("menu");
		string id = "Potter_0123456789abcdef";
		var row = new GentelmenListRow(id, "Potter Junior", "potter_fluffy_gun2k_sprite", "0", "0", "potter", "potter", "0", "0", "True", "", "", "", "A son.", "FALSE", "FALSE", "0", "-1");
		GentelmenListManager.AddGentelman(id, row);

		string[] names = GentelmenListManager.GetGentelmanNames();
		// The added ID comes last, after every built-in name.
		Assert.Equal(id, names[names.Length - 1]);
		Assert.Same(row, GentelmenListManager.GetGentelmanDesc(id));
		// With the second argument true, the lookup does not find the added gentleman, although
		// the plain lookup above does.
		Assert.Null(GentelmenListManager.GetGentelmanDesc(id, true));
		Assert.Equal(id, GentelmenListManager.GetGentelmanIDByGentelmenListRow(row));
		Assert.False(GentelmenListManager.IsBuiltInGentelman(id));
		Assert.False(GentelmenListManager.IsGentelmanAvailableInGame(id));
		// With either flag set, the list has one entry fewer than the names, which leaves out only
		// the added gentleman.
		Assert.Equal(names.Length - 1, GentelmenListManager.GetGentelmanList(true, false).Count);
		Assert.Equal(names.Length - 1, GentelmenListManager.GetGentelmanList(false, true).Count);

		// Reset drops the added gentleman; the GameTest constructor calls it as well, so each test
		// starts with the built-in rows only.
		GentelmenListManager.Reset();
		Assert.Null(GentelmenListManager.GetGentelmanDesc(id));
	}
}
