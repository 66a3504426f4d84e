using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The online match on the room's master client. It judges both players by SinglePlayerGameController's rules: its own
// player's moves from its buttons, the other's as his MultiSlaveGameController sends them (OnSlave*), and it tells that
// side each outcome (OnMaster*), so that both play out the same match. What both sides play out at their own pace (the
// intro, a fail, the speeches at the end of a round) goes on once the slave is ready too.
public class MultiMasterGameController : GameBaseController
{
	public int LocalPlayerIndex;

	private Action WhenBothReady;
	private bool SlaveReady;

	private int SlavePlayerIndex
	{
		get { return (LocalPlayerIndex + 1) % 2; }
	}

	private new void Awake()
	{
		base.Awake();
		WasConnected = true;
	}

	private void Start()
	{
		print("MultiMasterGameController");
		LocalPlayerIndex = GameSettings.Instance.NetGentelmanIndex;
		Timer.Instance.gameObject.SetActive(false);
		SceneState = State.HIDE_SPLASH;
		GameSettings.Instance.StartWithFadeIn = true;
		CameraController.SetFadeInProgress(0f, true);
		ClearAtomButtons();
		SceneController.Instance.DisableIndicators();
		CameraController.GameController = this;
		Players[LocalPlayerIndex].SetLocal(true);
		Players[SlavePlayerIndex].SetLocal(false);
	}

	// Both stages are set up: the intro.
	public override void OnSceneLoaded()
	{
		CameraController.FadeIn();
	}

	// The intro is over here: the slave learns his side, who begins and the health; the first round is dealt.
	public override void OnGameBegin()
	{
		base.OnGameBegin();
		AtomManager.Instance.OnGameBegin();
		AtomManager.Instance.OnRoundBegin();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		PlayerHP[0] = GameSettings.Instance.GentelmenOneHP;
		PlayerHP[1] = GameSettings.Instance.GentelmenTwoHP;
		NetSend("OnMasterSetBeginGameConfig", SlavePlayerIndex, CurrentPlayerIndex, PlayerHP);
		OnMasterReady(BeginGame);
	}

	private void BeginGame()
	{
		SendCloudAndHands();
		NetSend("OnMasterGameBegin");
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		RefreshAtomButtons();
		RefreshCloudAndHandsToMatchSentences();
		RefreshPlayerComebacks();
		Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, LocalPlayerIndex == 0);
		Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, LocalPlayerIndex == 1);
		SetPersonFirstToSpeak(ThisRoundPlayerIndex);
		Timer.Instance.gameObject.SetActive(true);
		Timer.Instance.TimerStart();
		Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
	}

	// STEPS THAT BOTH SIDES PLAY OUT

	private void OnMasterReady(Action goOn)
	{
		WhenBothReady = goOn;
		TryGoOn();
	}

	public void OnSlaveReady()
	{
		SlaveReady = true;
		TryGoOn();
	}

	private void TryGoOn()
	{
		if (WhenBothReady == null || !SlaveReady)
		{
			return;
		}
		Action goOn = WhenBothReady;
		WhenBothReady = null;
		SlaveReady = false;
		goOn();
	}

	// A move counts from the player on turn during a round, while no step waits for the slave.
	private bool CanMove(int playerIndex)
	{
		if (SceneState != State.ROUND || WhenBothReady != null || CurrentPlayerIndex != playerIndex)
		{
			Debug.Log("Ignoring the move of player " + playerIndex + ", state: " + SceneState);
			return false;
		}
		return true;
	}

	// MOVES

	public override bool OnHandButton(int index)
	{
		return CanMove(LocalPlayerIndex) && Pick(index, Players[LocalPlayerIndex].Hand[index], "OnMasterHandFailed", "OnMasterHandAtomChosen");
	}

	public void OnSlaveHandButton(int index)
	{
		if (CanMove(SlavePlayerIndex))
		{
			HandButton button = Players[SlavePlayerIndex].Hand[index];
			button.OnUsed(Pick(index, button, "OnMasterHandFailed", "OnMasterHandAtomChosen"));
		}
	}

	public override bool OnCloudButton(int index)
	{
		return CanMove(LocalPlayerIndex) && Pick(index, Cloud.Instance.CloudButtons[index], "OnMasterCloudFailed", "OnMasterCloudAtomChosen");
	}

	public void OnSlaveCloudButton(int index)
	{
		if (CanMove(SlavePlayerIndex))
		{
			CloudButton button = Cloud.Instance.CloudButtons[index];
			button.OnUsed(Pick(index, button, "OnMasterCloudFailed", "OnMasterCloudAtomChosen"));
		}
	}

	// An atom of the cloud or of the hand, judged by the grammar: a wrong one fails; a right one ends the turn.
	private bool Pick(int index, AtomButton button, string failed, string chosen)
	{
		base.OnHandButton(index);
		TryStopTimer();
		AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(button.AtomHolder.Atom, CurrentPlayerIndex);
		if (result == AtomManager.AtomChoiceResult.FAIL)
		{
			NetSend(failed, CurrentPlayerIndex, index);
			PlayFail(button.gameObject);
			return false;
		}
		NetSend(chosen, CurrentPlayerIndex, index);
		OnChosen(result);
		return true;
	}

	private void OnChosen(AtomManager.AtomChoiceResult result)
	{
		if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
		{
			Players[CurrentPlayerIndex].OnForcedPassed();
			NetSend("OnMasterForcedPassed", CurrentPlayerIndex);
		}
		NetSend("OnMasterTurnEnd", CurrentPlayerIndex, false);
		AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
	}

	public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		return CanMove(LocalPlayerIndex) ? Comeback(StrengthType, comebackAtom ?? AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType)) : null;
	}

	public void OnSlaveComebackButton(Atom.ComebackStrengthType strengthType, string atomID)
	{
		if (CanMove(SlavePlayerIndex) && Comeback(strengthType, AtomManager.Instance.Comebacks.Values.SelectMany(list => list.List).FirstOrDefault(atom => atom.ID == atomID)))
		{
			Players[SlavePlayerIndex].MyComebackPanel.Use();
			Players[SlavePlayerIndex].JustComebackUsed(strengthType, atomID);
		}
	}

	// A comeback ends the sentence; one that does not fit fails, and the slave, who has no such fail, sees a timeout.
	private Atom Comeback(Atom.ComebackStrengthType strengthType, Atom comebackAtom)
	{
		base.OnComebackButton(strengthType);
		TryStopTimer();
		AtomManager.AtomChoiceResult result = comebackAtom ? AtomManager.Instance.OnAtomChoosing(comebackAtom, CurrentPlayerIndex) : AtomManager.AtomChoiceResult.FAIL;
		if (result == AtomManager.AtomChoiceResult.FAIL)
		{
			NetSend("OnMasterTimerFailed", CurrentPlayerIndex);
			PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
			return null;
		}
		NetSend("OnMasterComebackUsed", CurrentPlayerIndex, comebackAtom.ID);
		OnChosen(result);
		return comebackAtom;
	}

	public override void OnPassed(int playerIndex)
	{
		if (playerIndex == LocalPlayerIndex && CanMove(playerIndex))
		{
			Pass();
		}
	}

	public void OnSlavePassed()
	{
		if (CanMove(SlavePlayerIndex))
		{
			Pass();
		}
	}

	private void Pass()
	{
		base.OnPassed(CurrentPlayerIndex);
		TryStopTimer();
		NetSend("OnMasterPassed", CurrentPlayerIndex);
		NetSend("OnMasterTurnEnd", CurrentPlayerIndex, true);
		AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, true);
	}

	public override void OnTeaDrinking()
	{
		if (CanMove(LocalPlayerIndex))
		{
			NetSend("OnMasterJustDrinkTea", LocalPlayerIndex);
			DrinkTea();
		}
	}

	public void OnSlaveTea()
	{
		if (CanMove(SlavePlayerIndex))
		{
			DrinkTea();
		}
	}

	private void DrinkTea()
	{
		base.OnTeaDrinking();
		AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
		Players[CurrentPlayerIndex].RefreshHand();
		NetSend("OnMasterSetHand", CurrentPlayerIndex, Ids(AtomManager.Instance.CurrentPlayerHands[CurrentPlayerIndex]));
	}

	// Each side's timer tells of its own player's time running out.
	public override void OnTimerDone()
	{
		if (CanMove(LocalPlayerIndex))
		{
			TimeOut();
		}
	}

	public void OnSlaveTimerDone()
	{
		if (CanMove(SlavePlayerIndex))
		{
			TimeOut();
		}
	}

	private void TimeOut()
	{
		NetSend("OnMasterTimerFailed", CurrentPlayerIndex);
		base.OnTimerDone();
	}

	// TURNS AND ROUNDS

	// The fail has hurt here; the turn goes on once the slave has seen it too.
	public override void OnFailFinished()
	{
		SceneController.Instance.Fail.gameObject.SetActive(false);
		if (Players[CurrentPlayerIndex].IsDead())
		{
			WinnerIndex = (CurrentPlayerIndex + 1) % 2;
			OnGameFinished();
		}
		else
		{
			OnMasterReady(() =>
			{
				SceneState = State.ROUND;
				NetSend("OnMasterTurnEnd", CurrentPlayerIndex, false);
				AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
				NextTurn();
			});
		}
	}

	public override void NextTurn(bool currentPlayerBonusTurn = false)
	{
		base.NextTurn(currentPlayerBonusTurn);
		if (CanFinishTurn())
		{
			NetSend("OnMasterRoundEnd");
			PlayEndRound();
			return;
		}
		int previousPlayerIndex = CurrentPlayerIndex;
		if (!currentPlayerBonusTurn)
		{
			Players[CurrentPlayerIndex].OnTurn(false, CurrentPlayerIndex == LocalPlayerIndex);
			SwitchCurrentPlayerIndexIfNecessary(false);
		}
		NetSend("OnMasterNextTurn", CurrentPlayerIndex);
		if (CurrentPlayerIndex != previousPlayerIndex)
		{
			SceneController.Instance.SwitchIndicators();
		}
		Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex == LocalPlayerIndex);
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
		Timer.Instance.TimerRestart();
	}

	// Both have spoken here: the next round is dealt once the slave has heard the speeches too.
	public override void NextRound()
	{
		OnMasterReady(BeginNextRound);
	}

	private void BeginNextRound()
	{
		base.NextRound();
		ThisRoundPlayerIndex = (ThisRoundPlayerIndex + 1) % 2;
		SetCurrentPlayerIndex(ThisRoundPlayerIndex);
		AtomManager.Instance.OnRoundEnd();
		AtomManager.Instance.OnRoundBegin();
		SendCloudAndHands();
		NetSend("OnMasterNextRound", ThisRoundPlayerIndex);
		RefreshAtomButtons();
		RefreshPlayerComebacks();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Players[0].OnRound(ThisRoundPlayerIndex == 0, LocalPlayerIndex == 0);
		Players[1].OnRound(ThisRoundPlayerIndex == 1, LocalPlayerIndex == 1);
		Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
		Timer.Instance.TimerRestart();
	}

	// The duel counts as on the slave; the wins and losses are kept as the scene closes (GameSettings.UpdateMultiplayerWinLoseType).
	public override void OnGameFinished()
	{
		base.OnGameFinished();
		PlayGameEnd();
	}

	// The player leaves the match: the slave hears of it.
	public override void OnAbandoned(bool inGame = false)
	{
		if (!Abandoned)
		{
			NetSend("OnAbandoned", inGame);
			base.OnAbandoned(inGame);
		}
	}

	// NET

	private void SendCloudAndHands()
	{
		NetSend("OnMasterSetCloud", new object[] { Ids(AtomManager.Instance.CurrentCloud) });
		for (int i = 0; i < Players.Length; i++)
		{
			NetSend("OnMasterSetHand", i, Ids(AtomManager.Instance.CurrentPlayerHands[i]));
		}
	}

	private static string[] Ids(List<Atom> atoms)
	{
		return atoms.Select(atom => atom.ID).ToArray();
	}

	private void NetSend(string methodName, params object[] parameters)
	{
		SceneController.Instance.NetControllerPhotonView.RPC(methodName, PhotonTargets.Others, parameters);
	}
}
