// Stand-in for the AchieveThat plug-in (platform achievements): no platform, no server, no network. The achievement
// states are kept in the game's save data (the list GameState saves as GameData.Achievements), and the fake server
// knows the achievements the game names.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using AchieveThatInternal;

public class AchieveThat : MonoBehaviour
{
	static AchieveThat instance;

	public ATAchievements Achievements = new ATAchievements();
	public GameObject FakeSarverPrefab;

	// The AchieveThat of the scene; null when there is none.
	public static AchieveThat Get()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		if (!FakeSarverPrefab)
		{
			FakeSarverPrefab = new GameObject("FakeSarver", typeof(ATFakeSarver));
			FakeSarverPrefab.SetActive(false);
			FakeSarverPrefab.transform.SetParent(transform, false);
		}
	}
}

namespace AchieveThatInternal
{
	public class ATAchievements
	{
		[Serializable]
		public class Achievement
		{
			// In order of progress.
			public enum STATE
			{
				LOCKED,
				REVEALED,
				UNLOCKED
			}

			public enum TYPE
			{
				STANDARD,
				INCREMENTAL
			}

			public string ID = "";
			public string Name = "";
			public string Description = "";
			public int XpValue;
			public TYPE Type;
			public int TotalSteps;
			public int CurrentSteps;
			public STATE State;

			// Takes the further progress of another copy of the same achievement; false if it is another achievement.
			public bool Merge(Achievement other)
			{
				if (other == null || other.ID != ID)
					return false;
				if (other.State > State)
					State = other.State;
				CurrentSteps = Math.Max(CurrentSteps, other.CurrentSteps);
				return true;
			}
		}

		readonly List<Achievement> unsaved = new List<Achievement>();

		// The saved state of the achievement; null if it has none yet.
		public Achievement GetAchievementSavedState(string id)
		{
			return States().Find(a => a != null && a.ID == id);
		}

		public void Unlock(string id)
		{
			Achievement achievement = SavedState(id);
			if (achievement == null || achievement.State == Achievement.STATE.UNLOCKED)
				return;
			achievement.CurrentSteps = Math.Max(achievement.CurrentSteps, achievement.TotalSteps);
			achievement.State = Achievement.STATE.UNLOCKED;
			Debug.Log("Achievement unlocked: " + id);
			NotifySaveState();
		}

		// Steps only go up; reaching the total unlocks.
		public void SetSteps(string id, int steps)
		{
			Achievement achievement = SavedState(id);
			if (achievement == null || achievement.State == Achievement.STATE.UNLOCKED)
				return;
			achievement.CurrentSteps = Mathf.Clamp(steps, achievement.CurrentSteps, Math.Max(achievement.TotalSteps, achievement.CurrentSteps));
			NotifySaveState();
			if (achievement.TotalSteps > 0 && achievement.CurrentSteps >= achievement.TotalSteps)
				Unlock(id);
		}

		Achievement SavedState(string id)
		{
			Achievement achievement = GetAchievementSavedState(id);
			if (achievement != null)
				return achievement;
			achievement = ATFakeSarver.Find(id);
			if (achievement == null)
			{
				Debug.LogWarning("Unknown achievement: " + id);
				return null;
			}
			States().Add(achievement);
			return achievement;
		}

		// The states live in the game's save data, GameState.Instance.Data.Achievements (GameState saves, merges and fixes
		// that list). This stand-in is built apart from the game, so it reaches that list by name; with no game state it
		// keeps them here.
		List<Achievement> States()
		{
			object state = GameState();
			object data = state == null ? null : state.GetType().GetField("Data").GetValue(state);
			if (data == null)
				return unsaved;
			FieldInfo field = data.GetType().GetField("Achievements");
			var list = (List<Achievement>)field.GetValue(data);
			if (list == null)
				field.SetValue(data, list = new List<Achievement>());
			return list;
		}

		// The game saves the states with its other progress: a change asks it to save, as the game does.
		static void NotifySaveState()
		{
			object state = GameState();
			if (state != null)
				state.GetType().GetMethod("NotifySaveState").Invoke(state, new object[] { 1f });
		}

		// GameState.Instance; null with no game.
		static object GameState()
		{
			Type gameState = Type.GetType("GameState, Assembly-CSharp");
			return gameState == null ? null : gameState.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
		}
	}

	// The fake achievements server: it knows the achievements the game names.
	public class ATFakeSarver : MonoBehaviour
	{
		static readonly ATAchievements.Achievement[] known =
		{
			Define("THE_ROAST_MUST_GO_ON", "The Roast Must Go On", "Win a duel in sudden death.", 20, 1),
			Define("ITS_NOT_ABOUT_HOW_HARD_YOU_CAN_GET_ROASTED", "It's Not About How Hard You Can Get Roasted", "Win a duel with at least half of your health left.", 20, 1),
			Define("GONE_IN_220_SECONDS", "Gone in 220 Seconds", "Win a duel in 220 seconds or less.", 20, 1),
			Define("THE_SECRET_OF_MY_SUCCESS", "The Secret of My Success", "Finish the campaign as Potter.", 30, 1),
			Define("BETTER_NEVER_THAN_LATER", "Better Never Than Later", "Finish the campaign as Marilyn.", 30, 1),
			Define("THE_FELLOWSHIP_OF_THE_LONG_FIRM_STAFF", "The Fellowship of the Long Firm Staff", "Finish the campaign as the Wizard.", 30, 1),
			Define("THE_HOUSE_OF_CROUCHING_DRAGONS", "The House of Crouching Dragons", "Finish the campaign as Chop.", 30, 1),
			Define("THE_AVENGER_OF_JUSTICE", "The Avenger of Justice", "Finish the campaign as Wisecrack.", 30, 1),
			Define("FACE_OFF", "Face Off", "Finish the campaign as Fork.", 30, 1),
			Define("THE_COLLECTOR", "The Collector", "Collect all 15 parrots with one gentleman.", 50, 15),
			Define("THE_CAST_OF_PARROTS", "The Cast of Parrots", "Collect all the parrots with three gentlemen.", 50, 3),
			Define("A_PARROT_STUDDED_GALA", "A Parrot-Studded Gala", "Collect all the parrots with six gentlemen.", 100, 6),
			Define("THE_MAGIC_NUMBER", "The Magic Number", "Collect 69 parrots in all.", 69, 69)
		};

		static ATAchievements.Achievement Define(string id, string name, string description, int xpValue, int totalSteps)
		{
			return new ATAchievements.Achievement
			{
				ID = id,
				Name = name,
				Description = description,
				XpValue = xpValue,
				TotalSteps = totalSteps,
				Type = totalSteps > 1 ? ATAchievements.Achievement.TYPE.INCREMENTAL : ATAchievements.Achievement.TYPE.STANDARD
			};
		}

		// A new copy of the achievement as the server describes it; null for an unknown id.
		internal static ATAchievements.Achievement Find(string id)
		{
			ATAchievements.Achievement found = Array.Find(known, a => a.ID == id);
			return found == null ? null : Define(found.ID, found.Name, found.Description, found.XpValue, found.TotalSteps);
		}

		public ATAchievements.Achievement GetAchievement(string id)
		{
			return Find(id);
		}
	}
}
