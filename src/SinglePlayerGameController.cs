/*
 * Runs a match between a local human and an AI-controlled player, adding AI timing and
 * single-player turn rules on top of the base controller. Seats are indexed 0 and 1: AIPlayerIndex
 * marks the AI seat, and (AIPlayerIndex + 1) % 2 is the human seat. At game start, at each round
 * and at each turn that does not end the round, the controller begins the turn in AtomManager and
 * refreshes the UI. The cloud is made clickable only for the human, and when the AI is to move a
 * countdown is armed that Update runs down before AIController chooses. Hand, comeback and cloud
 * handlers stop the timer and submit an atom through OnAtomChoosing, then either play the fail
 * sequence, which OnFailFinished resolves, or end the turn. On finish, progress and achievements
 * are recorded for a player-0 win, and OnCloseScene picks the next scene by single-player game
 * type.
 */
using UnityEngine;

using System.Collections.Generic;

public class SinglePlayerGameController : GameBaseController
{
	public static SinglePlayerGameController SPGCInstance;
	/// <summary>
	/// Seconds of unpaused time the AI waits before choosing; since the test is strictly greater,
	/// the choice comes on the first frame after more than 2 seconds have built up.
	/// </summary>
	private static float AIChoiceTimeThreshold = 2f;

	/// <summary>
	/// Time built up since the current AI countdown was armed; only meaningful while
	/// WaitingForAIChoice is true.
	/// </summary>
	private float AIChoiceTime;

	private bool WaitingForAIChoice = false;

	/// <summary>
	/// Only 0 or 1 make sense, because the other seat is found with % 2; with the default 1 the
	/// human plays seat 0, the seat OnGameFinished treats as the player's win.
	/// </summary>
	public int AIPlayerIndex = 1;

	void Awake()
	{
		SPGCInstance = this;
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		print("SinglePlayerGameController");
		Timer.Instance.gameObject.SetActive(false);
		SceneState = State.HIDE_SPLASH;
		CameraController.SetFadeInProgress(0f, true);
		Input.simulateMouseWithTouches = true;
		ClearAtomButtons();
		CameraController.GameController = this;
		CameraController.FadeIn();
		// The AI drives the player in its seat; the human seat is marked local and the AI seat
		// remote.
		AIController.Instance.Gentelman = Players[AIPlayerIndex];
		Players[(AIPlayerIndex + 1) % 2].SetLocal(true);
		Players[AIPlayerIndex].SetLocal(false);
	}

	public override void OnGameBegin()
	{
		print("OnGameBegin");

		base.OnGameBegin();

		AtomManager.Instance.OnGameBegin();
		AtomManager.Instance.OnRoundBegin();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

		SceneController.Instance.StartIndicators(CurrentPlayerIndex);

		RefreshAtomButtons();
		RefreshCloudAndHandsToMatchSentences();
		RefreshPlayerComebacks();

		// The first flag marks the round's opener; the second is true for the seat the AI does not
		// control.
		Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, AIPlayerIndex != 0);
		Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, AIPlayerIndex != 1);

		SetPersonFirstToSpeak(ThisRoundPlayerIndex);

		Timer.Instance.gameObject.SetActive(true);
		Timer.Instance.TimerStart();
		// The cloud is clickable only when the round opener is the human.
		Cloud.Instance.SetInteractable(ThisRoundPlayerIndex != AIPlayerIndex);

		// A fresh AI strategy is picked at each game start and again in every NextRound.
		AIController.Instance.SetRandomStrategy();

		// When the AI moves first it does not choose at once; it arms the delayed countdown that
		// Update consumes.
		if (CurrentPlayerIndex == AIPlayerIndex)
			InvokeAIChoice();
	}

	public override void NextRound()
	{
		base.NextRound();

		AIController.Instance.SetRandomStrategy();

		// The opening seat alternates each round, 0 to 1 to 0, and the round's first turn goes to
		// it.
		ThisRoundPlayerIndex = ((ThisRoundPlayerIndex + 1) % 2);
		SetCurrentPlayerIndex(ThisRoundPlayerIndex);

		// The old round is closed before the new one begins; buttons and comebacks are refreshed
		// before the first turn of the round starts.
		AtomManager.Instance.OnRoundEnd();
		AtomManager.Instance.OnRoundBegin();
		RefreshAtomButtons();
		RefreshPlayerComebacks();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

		SceneController.Instance.StartIndicators(CurrentPlayerIndex);

		RefreshCloudAndHandsToMatchSentences();
		Players[0].OnRound(0 == ThisRoundPlayerIndex, AIPlayerIndex != 0);
		Players[1].OnRound(1 == ThisRoundPlayerIndex, AIPlayerIndex != 1);

		Cloud.Instance.SetInteractable(CurrentPlayerIndex != AIPlayerIndex);

		if (CurrentPlayerIndex == AIPlayerIndex)
			InvokeAIChoice();
	}

	private void InvokeAIChoice()
	{
		// Resetting the elapsed time means each arming restarts the full delay, even if a
		// countdown was already running.
		WaitingForAIChoice = true;
		AIChoiceTime = 0f;
	}

	void Update()
	{
		base.Update();

		// Returning while paused stops the countdown, so the AI delay counts only unpaused time.
		if (Paused)
			return;

		if (WaitingForAIChoice)
		{
			AIChoiceTime += Time.deltaTime;
			if (AIChoiceTime > AIChoiceTimeThreshold)
			{
				// The flag is cleared before the choice runs, so if that choice leads to a new
				// turn that re-arms the countdown, the new arming is kept.
				WaitingForAIChoice = false;
				AIChoice();
			}
		}
	}
	
	/// <summary>
	/// Returns false when no round is in progress or the choice fails; FORCED_PASS still counts as
	/// success. A missing atom is logged but still passed to AtomManager.
	/// </summary>
	public override bool OnHandButton(int index)
	{
		if (SceneState != State.ROUND)
			return false;

		base.OnHandButton(index);

		Timer.Instance.TimerStop();

		UnityEngine.UI.Button button = Players[CurrentPlayerIndex].Hand[index];
		Atom atom = button.GetComponent<AtomHolder>().Atom;

		if (atom)
		{
			if (GameSettings.Instance.ShowAtomsLogs)
				Debug.Log("OnHandButton: " + atom.ID);
		} else
		{
			Debug.LogError("OnHandButton: No Atom!");
		}

		AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex);
		if (GameSettings.Instance.ShowAtomsLogs)
			print(result);

		// A forced pass is reported to the player but is not a failure, so the turn still ends
		// below.
		if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
			Players[CurrentPlayerIndex].OnForcedPassed();

		// On failure the turn is not ended here; PlayFail runs and OnFailFinished later ends the
		// turn or the game.
		if (result == AtomManager.AtomChoiceResult.FAIL)
		{
			PlayFail(button.gameObject);
		} else
		{
			AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
		}

		return result != AtomManager.AtomChoiceResult.FAIL;
	}
	
	/// <summary>
	/// Returns the comeback atom that was played, or null if no round is in progress, no atom was
	/// found or the choice failed. An atom passed in by the caller is used instead of looking one
	/// up by strength.
	/// </summary>
	public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		if (SceneState != State.ROUND)
			return null;

		base.OnComebackButton(StrengthType);

		Timer.Instance.TimerStop();

		if (comebackAtom == null)
		{
			comebackAtom = AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType);
		}

		if (comebackAtom)
		{
			AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(comebackAtom, CurrentPlayerIndex);
			if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
				Players[CurrentPlayerIndex].OnForcedPassed();

			if (result == AtomManager.AtomChoiceResult.FAIL)
			{
				Debug.LogError("On Comeback choice fail! " + comebackAtom.Text);
				PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
			} else
			{
				AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
				return comebackAtom;
			}
		} else
		{
			Debug.LogError("No comebackAtom!");
			PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
		}

		return null;
	}

	/// <summary>
	/// The loser is the seat other than WinnerIndex. Campaign progress and achievements are handled
	/// only when seat 0, the human side by default, wins.
	/// </summary>
	public override void OnGameFinished()
	{
		base.OnGameFinished();
		SceneController.Instance.DisableIndicators();

		Timer.Instance.gameObject.SetActive(false);

		Players[WinnerIndex].OnWin();
		Players[(WinnerIndex + 1) % 2].OnLoose();

		AtomManager.Instance.OnRoundEnd();
		RefreshAtomButtons(false);


		GameState.Instance.CheckCanCollectNewReward(GameSettings.Instance.CurrentCampaignStageIndex, true);

		if (WinnerIndex == 0)
		{
			OnGameWon(GameSettings.Instance.GetGentelmanOneId(), GameSettings.Instance.GetGentelmanTwoId());

			if (AchieveThat.Get())
			{
				if (SuddenDeath)
				{
					AchieveThat.Get().Achievements.Unlock("THE_ROAST_MUST_GO_ON");
				} else if (Players[WinnerIndex].GetCurrentHP() >= GameSettings.Instance.GentelmenOneHP * 0.5f)
				{
					AchieveThat.Get().Achievements.Unlock("ITS_NOT_ABOUT_HOW_HARD_YOU_CAN_GET_ROASTED");
				}

				// The time achievement needs a total game time of 220 seconds or less.
				if (TotalInGameTime <= 220f)
					AchieveThat.Get().Achievements.Unlock("GONE_IN_220_SECONDS");
			}
		}

		PlayOutro();
	}

	/// <summary>
	/// Returns true only on the win that first marks the last campaign stage finished. That needs
	/// stage data for at least as many stages as the SingleMode table has rows, and a last stage
	/// with at least one finish condition that is not yet marked finished.
	/// </summary>
	public bool OnGameWon(string gentelmanId, string opponentId)
	{
		bool IsCampaignFinished = false;

		if (GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData.Count >= Google2u.SingleMode.Instance.Rows.Count)
		{
			if (GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData[GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData.Count-1].FinishedConditions.List.Count > 0)
			{
				if (!GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData[GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData.Count - 1].IsFinished)
				{
					//I finished tournament with this Avatar, unlock new avatar

					IsCampaignFinished = true;
					GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData[GameState.Instance.Data.Gentelmans[gentelmanId].CampaignStageData.Count - 1].IsFinished = true;
					GameSettings.Instance.IsShowingCreditsAfterLastUnlock = true;

					// The Contains guard stops duplicates, so the count passed to CheckUnlock
					// grows by one for each newly finished character.
					if (!GameState.Instance.Data.GentelmanFinished.Contains(gentelmanId))
					{
						GameState.Instance.Data.GentelmanFinished.Add(gentelmanId);
						GameState.Instance.CheckUnlock(GameState.Instance.Data.GentelmanFinished.List.Count);
					}

				}
			}
		}

		// Achievements are checked against the whole finished list on every win, not only the
		// character just finished; the state is then saved whatever the outcome.
		if (AchieveThat.Get())
		{
			if (GameState.Instance.Data.GentelmanFinished.Contains("Potter"))
				AchieveThat.Get().Achievements.Unlock("THE_SECRET_OF_MY_SUCCESS");
			if (GameState.Instance.Data.GentelmanFinished.Contains("Marilyn"))
				AchieveThat.Get().Achievements.Unlock("BETTER_NEVER_THAN_LATER");
			if (GameState.Instance.Data.GentelmanFinished.Contains("Wizard"))
				AchieveThat.Get().Achievements.Unlock("THE_FELLOWSHIP_OF_THE_LONG_FIRM_STAFF");
			if (GameState.Instance.Data.GentelmanFinished.Contains("Chop"))
				AchieveThat.Get().Achievements.Unlock("THE_HOUSE_OF_CROUCHING_DRAGONS");
			if (GameState.Instance.Data.GentelmanFinished.Contains("Wisecrack"))
				AchieveThat.Get().Achievements.Unlock("THE_AVENGER_OF_JUSTICE");
			if (GameState.Instance.Data.GentelmanFinished.Contains("Fork"))
				AchieveThat.Get().Achievements.Unlock("FACE_OFF");
		}

		GameState.Instance.Save();

		return IsCampaignFinished;
	}

	/// <summary>
	/// Unlike the hand handler, this returns straight after a failure and ends the turn only on
	/// success or a forced pass.
	/// </summary>
	public override bool OnCloudButton(int index)
	{
		if (SceneState != State.ROUND)
			return false;

		base.OnCloudButton(index);

		Timer.Instance.TimerStop();

		Atom atom = Cloud.Instance.CloudButtons[index].AtomHolder.Atom;
		AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, true, false);
		if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
			Players[CurrentPlayerIndex].OnForcedPassed();

		if (result == AtomManager.AtomChoiceResult.FAIL)
		{
			PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
			return false;
		}
		AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
		return true;
	}

	/// <summary>
	/// A pass is ignored outside a round or when it comes from a player whose turn it is not;
	/// otherwise the turn ends with the pass flag set.
	/// </summary>
	public override void OnPassed(int playerIndex)
	{
		if (SceneState != State.ROUND)
		{
			Debug.Log("Ignoring OnPassed event");
			return;
		}

		if (CurrentPlayerIndex != playerIndex)
		{
			Debug.Log("Ignoring OnPassed event");
			return;
		}

		base.OnPassed(playerIndex);

		Timer.Instance.TimerStop();

		AtomManager.Instance.OnTurnEnd(playerIndex, true);
	}

	/// <summary>
	/// If the round can finish, the end-of-round sequence plays instead of a new turn. A bonus turn
	/// skips ending the old turn and switching seats, so the same player moves again.
	/// </summary>
	public override void NextTurn(bool currentPlayerBonusTurn = false)
	{
		base.NextTurn(currentPlayerBonusTurn);

		if (CanFinishTurn())
		{
			PlayEndRound();
		} else
		{
			if (!currentPlayerBonusTurn)
			{
				Players[CurrentPlayerIndex].OnTurn(false);
				SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
			}

			// The second flag is true when the player now on turn is the human.
			Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex != AIPlayerIndex);

			AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
			RefreshCloudAndHandsToMatchSentences();

			Cloud.Instance.SetInteractable(CurrentPlayerIndex != AIPlayerIndex);
			Timer.Instance.TimerRestart();

			if (CurrentPlayerIndex == AIPlayerIndex)
				InvokeAIChoice();
		}
	}

	private void AIChoice()
	{
		AIController.Instance.MakeChoice();
	}

	/// <summary>
	/// Drinking tea deals the current player a new random hand, with 2 passed as the size argument,
	/// and redraws it.
	/// </summary>
	public override void OnTeaDrinking()
	{
		if (SceneState != State.ROUND)
		{
			Debug.Log("Ignoring OnTeaDrinking event");
			return;
		}

		base.OnTeaDrinking();
		AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
		Players[CurrentPlayerIndex].RefreshHand();
	}

	/// <summary>
	/// Restores the ROUND state after the fail animation. If the current player is dead the other
	/// seat wins; otherwise the failed turn ends and play moves on.
	/// </summary>
	public override void OnFailFinished()
	{
		SceneState = State.ROUND;
		SceneController.Instance.Fail.gameObject.SetActive(false);
		if (Players[CurrentPlayerIndex].IsDead())
		{
			WinnerIndex = (CurrentPlayerIndex + 1) % 2;
			OnGameFinished();
		} else
		{
			AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
			NextTurn();
		}
	}

	/// <summary>
	/// A story win goes to singlemodefinished. A story loss adds one to the replay count of the
	/// player's character and saves. It loads singlemodefinished when the game type is also
	/// SINGLEPLAYER, and the single-player lose screen otherwise. Instant games return to selection
	/// without the loading screen.
	/// </summary>
	protected override void OnCloseScene()
	{
		if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
		{
			SoundManager.Instance.StopSceneAmbience();
			GameSettings.Instance.StartWithFadeIn = true;

			if (WinnerIndex == 0)
			{
				GameSettings.Instance.LoadScene("singlemodefinished", true);
			} else
			{
				if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
				{
					string genId = GameSettings.Instance.GetGentelmanOneId();
					GameState.GameData.GentelmanData genData = GameState.Instance.GetData().GetOrGreateGentelman(genId);
					genData.TournamentReplaysCount++;
				}

				GameState.Instance.Save();

				if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
				{
					GameSettings.Instance.LoadScene("singlemodefinished", true);
				} else
				{
					GameSettings.Instance.WinLoseType = WinLoseController.WinLose.SINGLE_LOSE;
					GameSettings.Instance.LoadScene("winlose", true);
				}
			}
		} else if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
		{
			Debug.Log("OnCloseScene");
			SoundManager.Instance.StopSceneAmbience();
			LoadingScreen.Instance.ShowLoadingScreen = false;

			GameSettings.Instance.LoadScene("newselection", true);
		} else
		{
			base.OnCloseScene();
		}
	}
}
