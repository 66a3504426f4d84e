/*
 * Runs a hot-seat match in which the same machine drives both Players. OnGameBegin opens the game,
 * round and first turn in AtomManager and then starts the timer. Every hand, cloud or comeback
 * pick goes through Choose. A wrong pick plays a fail, and OnFailFinished then ends the game or
 * closes the turn and calls NextTurn. NextTurn ends the round once CanFinishTurn allows, and
 * NextRound then hands the opening to the other player. Input is ignored unless SceneState is
 * ROUND.
 */
using UnityEngine;

// Two players at one machine: SinglePlayerGameController's rules, both gentlemen played by people.
public class LocalMultiplayerGameController : GameBaseController
{
	void Start()
	{
		// Kept hidden until OnGameBegin activates and starts the timer.
		Timer.Instance.gameObject.SetActive(false);
		SceneState = State.HIDE_SPLASH;
		CameraController.SetFadeInProgress(0f, true);
		ClearAtomButtons();
		// The controller is assigned before FadeIn starts.
		CameraController.GameController = this;
		CameraController.FadeIn();
		// Both players take their input locally.
		Players[0].SetLocal(true);
		Players[1].SetLocal(true);
	}

	public override void OnGameBegin()
	{
		base.OnGameBegin();
		AtomManager.Instance.OnGameBegin();
		AtomManager.Instance.OnRoundBegin();
		// The turn is opened in AtomManager before the buttons, cloud, hands and comebacks are
		// refreshed from its state.
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		RefreshAtomButtons();
		RefreshCloudAndHandsToMatchSentences();
		RefreshPlayerComebacks();
		Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, true);
		Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, true);
		SetPersonFirstToSpeak(ThisRoundPlayerIndex);
		Timer.Instance.gameObject.SetActive(true);
		Timer.Instance.TimerStart();
		Cloud.Instance.SetInteractable(true);
	}

	// The other player begins the next round.
	public override void NextRound()
	{
		base.NextRound();
		// Alternates the opener: index 0 becomes 1, and 1 becomes 0.
		ThisRoundPlayerIndex = (ThisRoundPlayerIndex + 1) % 2;
		SetCurrentPlayerIndex(ThisRoundPlayerIndex);
		// The old round is closed before the new deal begins.
		AtomManager.Instance.OnRoundEnd();
		AtomManager.Instance.OnRoundBegin();
		RefreshAtomButtons();
		RefreshPlayerComebacks();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Players[0].OnRound(ThisRoundPlayerIndex == 0, true);
		Players[1].OnRound(ThisRoundPlayerIndex == 1, true);
		Cloud.Instance.SetInteractable(true);
		Timer.Instance.TimerRestart();
	}

	// A pick is judged by the grammar: a wrong one fails, an ending one ends the player's sentence.
	private bool Choose(Atom atom, GameObject origin)
	{
		Timer.Instance.TimerStop();
		AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex);
		// A forced pass is not FAIL, so after the player's OnForcedPassed it still reaches
		// OnTurnEnd below and returns true.
		if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
		{
			Players[CurrentPlayerIndex].OnForcedPassed();
		}
		if (result == AtomManager.AtomChoiceResult.FAIL)
		{
			PlayFail(origin);
			return false;
		}
		AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
		return true;
	}

	public override bool OnHandButton(int index)
	{
		// Outside a round the press is ignored, and the base handler is not called.
		if (SceneState != State.ROUND)
			return false;

		base.OnHandButton(index);
		HandButton button = Players[CurrentPlayerIndex].Hand[index];
		return Choose(button.AtomHolder.Atom, button.gameObject);
	}

	public override bool OnCloudButton(int index)
	{
		if (SceneState != State.ROUND)
			return false;

		base.OnCloudButton(index);
		return Choose(Cloud.Instance.CloudButtons[index].AtomHolder.Atom, Cloud.Instance.CloudButtons[index].gameObject);
	}

	public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		if (SceneState != State.ROUND)
			return null;

		base.OnComebackButton(StrengthType);
		// With no atom given, one is drawn for the current player and strength.
		if (comebackAtom == null)
		{
			comebackAtom = AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType);
		}
		GameObject origin = Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject;
		// With no comeback to play, the timer is stopped here, because Choose is never reached.
		if (!comebackAtom)
		{
			Timer.Instance.TimerStop();
			PlayFail(origin);
			return null;
		}
		return Choose(comebackAtom, origin) ? comebackAtom : null;
	}

	public override void OnPassed(int playerIndex)
	{
		// A pass from the player who is not on turn is ignored.
		if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
			return;

		base.OnPassed(playerIndex);
		Timer.Instance.TimerStop();
		AtomManager.Instance.OnTurnEnd(playerIndex, true);
	}

	public override void NextTurn(bool currentPlayerBonusTurn = false)
	{
		base.NextTurn(currentPlayerBonusTurn);
		if (CanFinishTurn())
		{
			PlayEndRound();
			return;
		}
		// A bonus turn keeps the same player. Otherwise the current player's turn is closed before
		// the index may switch.
		if (!currentPlayerBonusTurn)
		{
			Players[CurrentPlayerIndex].OnTurn(false);
			SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
		}
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		Players[CurrentPlayerIndex].OnTurn(true);
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Cloud.Instance.SetInteractable(true);
		Timer.Instance.TimerRestart();
	}

	// Tea: a new hand of two.
	public override void OnTeaDrinking()
	{
		if (SceneState != State.ROUND)
			return;

		base.OnTeaDrinking();
		AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
		Players[CurrentPlayerIndex].RefreshHand();
	}

	public override void OnFailFinished()
	{
		base.OnFailFinished();
		if (Players[CurrentPlayerIndex].IsDead())
		{
			// The other side wins. If player 1 is dead, (1 + 1) % 2 makes player 0 the winner.
			WinnerIndex = (CurrentPlayerIndex + 1) % 2;
			OnGameFinished();
		}
		else
		{
			AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
			NextTurn();
		}
	}

	public override void OnGameFinished()
	{
		base.OnGameFinished();
		PlayGameEnd();
	}
}
