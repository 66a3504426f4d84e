using System;
using Google2u;
using UnityEngine;
using Xunit;

// The campaign from the menu: a stage's screen, its duel and its result; the conditions of the stages, the unlocks and
// the credits at the campaign's end.
public class CampaignTests : GameTest
{
	// From the menu, the campaign's first screen: the stage that the first gentleman has reached.
	static string OpenCampaign()
	{
		foreach (string step in new[] { "wait 1", "click Campaign", "wait 3", "click Select", "wait 3" })
			Run(step);
		return Run("screen");
	}

	// The stage's duel up to its outro: the player passes each turn, or plays it, against an opponent who may be left with
	// one point of health.
	static void PlayTheDuel(bool pass, bool weakOpponent = false)
	{
		Run("click Continue");
		Run("wait 8");
		if (weakOpponent)
			GameBaseController.Instance.Players[1].SetHP(1f, false, false);
		// The cap of 300 turns keeps a stuck duel from hanging the test.
		for (int turns = 0; !GameBaseController.Instance.IsDuringOutro() && turns < 300; turns++)
		{
			if (!GameBaseController.Instance.IsDuringRound() || GameBaseController.Instance.GetCurrentPlayerIndex() != 0)
				Run("wait 1");
			else if (pass)
				Run("click LeftPass");
			else
				LocalMatchTests.PlayATurn();
		}
	}

	static string Result()
	{
		// This wait lets the outro give way to the result scene.
		Run("wait 6");
		Assert.Equal("singlemodefinished", Application.loadedLevelName);
		return Run("screen");
	}

	[Fact]
	public void AStageLostCountsAReplayAndAStageWonRecordsItsConditionsAndMovesOn()
	{
		Start("menu");
		string info = OpenCampaign();
		Assert.Contains("text Stage: Stage 1 of 5", info);
		Assert.Contains("text Condition0: [ ] Win the duel", info);
		Assert.Contains("text Condition2: [ ] Use at least one comeback", info);
		string opponent = GentelmenListManager.GetGentelmanDesc(GameSettings.Instance.GetGentelmanTwoId())._Name;
		Assert.Contains("text Opponent: " + opponent, info);

		PlayTheDuel(true);
		string lost = Result();
		Assert.Contains("text Result: You lose! Parrots collected: 0", lost);
		Assert.Contains("text ContinueLabel: Replay", lost);
		// A lost stage adds a replay and records no condition.
		Assert.Contains("\"TournamentReplaysCount\":1", SavedJson());
		Assert.Contains("\"FinishedConditions\":{\"List\":[]}", SavedJson());

		Run("click Continue");
		Run("wait 3");
		Assert.Contains("text Opponent: " + opponent, Run("screen"));
		PlayTheDuel(false);
		string won = Result();
		Assert.Contains("text Result: You win!", won);
		Assert.Contains("text Condition0: NEW Win the duel", won);
		Assert.Contains("text ContinueLabel: Next stage", won);
		Assert.Contains("\"FinishedConditions\":{\"List\":[0", SavedJson());

		Run("click Continue");
		Run("wait 3");
		Assert.Contains("text Stage: Stage 2 of 5", Run("screen"));
	}

	// The last stage is set on the Money: with the Money already taken by an earlier stage, another scene is drawn for it.
	[Fact]
	public void AStageWhoseSceneIsTakenDrawsAnother()
	{
		Start("menu");
		OpenCampaign();
		// The last stage is index 4. Its scene is set to one already taken, so SetupScene has to
		// draw another, and it must be a real row.
		GameSettings.Instance.CurrentCampaignStage.SceneID = "Money";
		GameState.Instance.SetupScene(4);
		Assert.Contains(GameSettings.Instance.SceneId, SceneList.Instance.rowNames);
	}

	// The duel's own values decide the conditions of its stage; the rest are set about each bound and checked again.
	[Fact]
	public void EachConditionHoldsWithinItsBoundsOnAWonDuel()
	{
		Start("menu");
		OpenCampaign();
		PersonController player = null;
		Func<int, bool> meets = condition =>
		{
			// The conditions are cleared and checked again, so each call reflects only the values
			// set just before it.
			GameSettings.Instance.CurrentCampaignStage.FinishedConditions.Clear();
			GameState.Instance.CheckCanCollectNewReward(GameSettings.Instance.CurrentCampaignStageIndex, true);
			return GameSettings.Instance.CurrentCampaignStage.FinishedConditions.Contains(condition);
		};

		// GameWin | BestInsultScore(Min:15) | TotalComebacksUsed(Min:1)
		PlayTheDuel(false, true);
		player = GameBaseController.Instance.Players[0];
		Assert.True(meets(0));
		Assert.Equal(player.GetTopPointsToInflict() >= 15, meets(1));
		// Setting 0 and then 1 lands on either side of the minimum of 1.
		player.TotalComebacksUsed = 0;
		Assert.False(meets(2));
		player.TotalComebacksUsed = 1;
		Assert.True(meets(2));
		Result();
		Run("click Continue");
		Run("wait 3");

		// GameWin | HPDiffernce(Min:15) | ComboLength(Min:2)
		PlayTheDuel(false, true);
		player = GameBaseController.Instance.Players[0];
		// Health of 15 against 1 is a difference of 14, one short of the minimum. Against 0 it is
		// exactly 15.
		player.SetHP(15f, false, false);
		GameBaseController.Instance.Players[1].SetHP(1f, false, false);
		Assert.False(meets(1));
		GameBaseController.Instance.Players[1].SetHP(0f, false, false);
		Assert.True(meets(1));
		Assert.Equal(player.GetTopCombosCount() >= 2, meets(2));
		Result();
		Run("click Continue");
		Run("wait 3");

		// GameWin | Rounds2Win(Max:8) | BestInsultScore(Min:25)
		Assert.Contains("text Condition1: [ ] Win the duel within 8 rounds", Run("screen"));
		PlayTheDuel(false, true);
		// Nine rounds is one over the maximum of 8; eight is on the bound.
		GameBaseController.Instance.RoundsCount = 9;
		Assert.False(meets(1));
		GameBaseController.Instance.RoundsCount = 8;
		Assert.True(meets(1));
		Assert.Equal(GameBaseController.Instance.Players[0].GetTopPointsToInflict() >= 25, meets(2));
	}

	// Two gentlemen have finished the campaign; the third's last stage unlocks all that three finished campaigns open, the
	// last gentleman among them, and the credits follow.
	[Fact]
	public void TheLastStageFinishesTheCampaignUnlocksAndShowsTheCredits()
	{
		Start("menu");
		GameState.GameData data = GameState.Instance.Data;
		data.GentelmanFinished.Add("Marilyn");
		data.GentelmanFinished.Add("Wizard");
		// Four stages, each with condition 0 won, so the campaign opens on stage 5.
		for (int stage = 0; stage < 4; stage++)
		{
			var won = new GameState.GameData.StageData();
			won.FinishedConditions.Add(0);
			data.GetOrGreateGentelman("Potter").CampaignStageData.Add(won);
		}
		string info = OpenCampaign();
		Assert.Contains("text Stage: Stage 5 of 5", info);
		Assert.Contains("text Opponent: God", info);
		Assert.Contains("text Scene: The Vault", info);

		PlayTheDuel(false, true);
		string result = Result();
		foreach (string unlocked in new[] { "The Shopkeeper", "God", "Sir Fork", "The Vault", "Casino" })
			Assert.Contains("Unlocked: " + unlocked, result);
		// The Arena is not among the unlocks of three finished campaigns.
		Assert.DoesNotContain("The Arena", result);
		Assert.Contains("\"GentelmanFinished\":{\"List\":[\"Marilyn\",\"Wizard\",\"Potter\"]}", SavedJson());

		Run("click Continue");
		Run("wait 3");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Contains("text CreditsText", Run("screen"));
	}
}
