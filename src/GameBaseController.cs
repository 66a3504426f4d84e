using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameBaseController : GameController
{
	private const string Duel = "owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match";

	public enum State { HIDE_SPLASH, INTRO, TUTORIAL, ROUND, FAIL, END_ROUND, OUTRO, FINISHED }

	public static GameBaseController Instance;

	public PersonController[] Players;
	public int[] RoleIndexToPlayerIndex;
	public TestGrammarAtomsContainer _TestGrammarAtomsContainer;
	public bool Paused;
	public bool AbandonedWasIncrement;
	public int RoundsCount;

	protected State SceneState;
	protected int CurrentPlayerIndex;
	protected int ThisRoundPlayerIndex;
	protected int WinnerIndex = -1;
	protected bool SuddenDeath;
	protected float TotalInGameTime;
	protected float[] PlayerHP = new float[2];
	protected bool WasUpdateMultiplayerWinLoseType;

	protected new void Awake()
	{
		base.Awake();
		Instance = this;
	}

	public void UpdateGameBaseInstance()
	{
		Instance = this;
		GCInstance = this;
	}

	public MultiSlaveGameController AsSlave()
	{
		return this as MultiSlaveGameController;
	}

	public MultiMasterGameController AsMaster()
	{
		return this as MultiMasterGameController;
	}

	public int GetWinnerIndex()
	{
		return WinnerIndex;
	}

	public int GetCurrentPlayerIndex()
	{
		return CurrentPlayerIndex;
	}

	public void SetCurrentPlayerIndex(int playerIndex)
	{
		CurrentPlayerIndex = playerIndex;
	}

	public bool IsDuringIntro() { return SceneState == State.INTRO; }
	public bool IsDuringOutro() { return SceneState == State.OUTRO; }
	public bool IsDuringRound() { return SceneState == State.ROUND; }
	public bool IsDuringEndRound() { return SceneState == State.END_ROUND; }
	public bool IsDuringFail() { return SceneState == State.FAIL; }
	public bool IsDuringGame() { return SceneState != State.HIDE_SPLASH && SceneState != State.FINISHED; }
	public bool IsGameFinished() { return SceneState == State.OUTRO || SceneState == State.FINISHED; }

	public bool IsAbandoned() { return Abandoned; }
	public bool IsAbandonedInGame() { return Abandoned && AbandonedInGame; }
	public bool IsOpponentAbandoned() { return OpponentAbandoned; }
	public bool IsOpponentAbandonedInGame() { return OpponentAbandoned && OpponentAbandonedInGame; }
	public bool IsDisconnected() { return Disconnected; }

	public void NullFocus()
	{
		EventSystem.current.SetSelectedGameObject(null);
	}

	public void TryStopTimer()
	{
		if (Timer.Instance.IsEnabled())
		{
			Timer.Instance.TimerStop();
		}
	}

	public void UpdateTestGrammarAtomsContainer()
	{
		if (_TestGrammarAtomsContainer && _TestGrammarAtomsContainer.gameObject.activeSelf)
		{
			_TestGrammarAtomsContainer.UpdateButtons();
		}
	}

	public bool CanStartGame() { throw new NotImplementedException(Duel); }
	public bool CanExpandOnHover(int playerIndex) { throw new NotImplementedException(Duel); }
	public bool CanHideOnHover(int playerIndex) { throw new NotImplementedException(Duel); }
	public bool CanFinishTurn() { throw new NotImplementedException(Duel); }
	public void ClearAtomButtons() { throw new NotImplementedException(Duel); }
	public void RefreshAtomButtons(bool visible = true) { throw new NotImplementedException(Duel); }
	public void RefreshCloudAndHandsToMatchSentences() { throw new NotImplementedException(Duel); }
	public void RefreshPlayerComebacks() { throw new NotImplementedException(Duel); }
	public void SetPersonFirstToSpeak(int playerIndex) { throw new NotImplementedException(Duel); }
	public void SwitchCurrentPlayerIndexIfNecessary(bool bonusTurn) { throw new NotImplementedException(Duel); }
	public void PlayFail(GameObject origin) { throw new NotImplementedException(Duel); }
	public void PlayEndRound() { throw new NotImplementedException(Duel); }
	public void PlayOutro() { throw new NotImplementedException(Duel); }

	public void OnIntroFinished() { throw new NotImplementedException(Duel); }
	public void OnOutroFinished() { throw new NotImplementedException(Duel); }
	public void OnTutorialFinished() { throw new NotImplementedException(Duel); }
	public void OnMiddleNotificationFinished() { throw new NotImplementedException(Duel); }
	public void OnTwitchVotingFinished(int scoreOne, int scoreTwo) { throw new NotImplementedException(Duel); }

	public virtual void OnSceneLoaded() { throw new NotImplementedException(Duel); }
	public virtual void OnGameBegin() { throw new NotImplementedException(Duel); }
	public virtual void NextRound() { throw new NotImplementedException(Duel); }
	public virtual void NextTurn(bool currentPlayerBonusTurn = false) { throw new NotImplementedException(Duel); }
	public virtual bool OnHandButton(int index) { throw new NotImplementedException(Duel); }
	public virtual bool OnCloudButton(int index) { throw new NotImplementedException(Duel); }
	public virtual Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null) { throw new NotImplementedException(Duel); }
	public virtual void OnPassed(int playerIndex) { throw new NotImplementedException(Duel); }
	public virtual void OnTeaDrinking() { throw new NotImplementedException(Duel); }
	public virtual void OnTimerDone() { throw new NotImplementedException(Duel); }
	public virtual void OnFailFinished() { throw new NotImplementedException(Duel); }
	public virtual void OnGameFinished() { throw new NotImplementedException(Duel); }
	public virtual void OnGameSentenceFinished(int playerIndex) { throw new NotImplementedException(Duel); }
	public virtual void OnGameSentencePointsInflicted(int playerIndex) { throw new NotImplementedException(Duel); }
	public virtual void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener) { throw new NotImplementedException(Duel); }
	protected virtual void OnCloseScene() { throw new NotImplementedException(Duel); }
}
