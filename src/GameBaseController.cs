using UnityEngine;
using UnityEngine.EventSystems;

// The match: the scene's states from the fade-in through the intro, the rounds, fails and the end of each round to the outro,
// with what every kind of match shares. SinglePlayerGameController, MultiSlaveGameController and the local match add their rules.
public class GameBaseController : GameController
{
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

	protected new void Update()
	{
		base.Update();
		if (!Paused && IsDuringGame())
		{
			TotalInGameTime += Time.deltaTime;
		}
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

	// Online, the match starts once both players' stages are set up.
	public bool CanStartGame()
	{
		return SceneController.Instance.SceneLoaded && SceneController.Instance.AreTwoPlayersInGame();
	}

	// A bubble opens or closes under the pointer only while both sentences rest during a round.
	public bool CanExpandOnHover(int playerIndex)
	{
		return IsDuringRound() && !Players[0].SentenceUI.Hitting && !Players[1].SentenceUI.Hitting && !Players[playerIndex].SentenceUI.IsExpanding();
	}

	public bool CanHideOnHover(int playerIndex)
	{
		return CanExpandOnHover((playerIndex + 1) % 2);
	}

	// The round ends when both have finished their sentences or passed.
	public bool CanFinishTurn()
	{
		return Players[0].HasPassed() && Players[1].HasPassed();
	}

	public void SwitchCurrentPlayerIndexIfNecessary(bool bonusTurn)
	{
		if (!bonusTurn && !Players[(CurrentPlayerIndex + 1) % 2].HasPassed())
		{
			CurrentPlayerIndex = (CurrentPlayerIndex + 1) % 2;
		}
	}

	public void SetPersonFirstToSpeak(int playerIndex)
	{
		Players[playerIndex].SentenceUI.transform.SetAsLastSibling();
	}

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

	// ATOM BUTTONS

	public void ClearAtomButtons()
	{
		foreach (CloudButton button in Cloud.Instance.CloudButtons)
		{
			button.ClearText();
		}
		foreach (PersonController person in Players)
		{
			foreach (HandButton button in person.Hand)
			{
				button.ClearText();
			}
		}
	}

	// The cloud's and both hands' buttons show this round's atoms, or fade out.
	public void RefreshAtomButtons(bool visible = true)
	{
		CloudButton[] buttons = Cloud.Instance.CloudButtons;
		for (int i = 0; i < buttons.Length; i++)
		{
			if (visible && i < AtomManager.Instance.CurrentCloud.Count)
			{
				buttons[i].gameObject.SetActive(true);
				buttons[i].SetAtom(AtomManager.Instance.CurrentCloud[i]);
			}
			else
			{
				buttons[i].OnHide();
			}
		}
		foreach (PersonController person in Players)
		{
			if (visible)
			{
				person.RefreshHand();
			}
			else
			{
				foreach (HandButton button in person.Hand)
				{
					button.OnHide();
				}
			}
		}
	}

	// Verbphrases, predicates and finishers read as the current player's sentence needs them.
	public void RefreshCloudAndHandsToMatchSentences()
	{
		bool plural = AtomManager.Instance.ShouldNextEnderBePlural(CurrentPlayerIndex);
		Cloud.Instance.RefreshCloudToMatch(plural, plural);
		Players[CurrentPlayerIndex].RefreshHandLabels(plural);
	}

	public void RefreshPlayerComebacks()
	{
		for (int i = 0; i < Players.Length; i++)
		{
			AtomManager.Instance.ResetPlayerComebacks(i);
			Players[i].MyComebackPanel.SetPlayerIndex(i);
		}
	}

	// SCENE FLOW

	// Faded in: the gentlemen introduce themselves.
	public override void OnFadedIn()
	{
		base.OnFadedIn();
		if (SceneState == State.HIDE_SPLASH)
		{
			SceneState = State.INTRO;
			SceneController.Instance.Intro.Play();
		}
	}

	// Faded out after the outro: the scene closes.
	public override void OnFadedOut()
	{
		base.OnFadedOut();
		if (IsGameFinished())
		{
			SceneState = State.FINISHED;
			OnCloseScene();
		}
	}

	public void OnIntroFinished()
	{
		if (GameSettings.Instance.IsTutorial())
		{
			SceneState = State.TUTORIAL;
			SceneController.Instance.Tutorial.gameObject.SetActive(true);
			SceneController.Instance.Tutorial.Play();
			return;
		}
		SceneState = State.ROUND;
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			GameState.Instance.GetData().MultiAbandonedCount++;
			AbandonedWasIncrement = true;
		}
		if (GameSettings.Instance.IsTwitch())
		{
			TwitchController.Instance.OnPrepareGame();
		}
		OnGameBegin();
	}

	public void OnTutorialFinished()
	{
		GameState.Instance.GetData().TutorialPrompted = true;
		SceneState = State.ROUND;
		OnGameBegin();
	}

	public void OnOutroFinished()
	{
		CameraController.FadeOut();
	}

	// The scene has set itself up; only a match that waits for it (the online slave) acts on it.
	public virtual void OnSceneLoaded()
	{
	}

	// The first round: both gentlemen at full health, one of them begins.
	public virtual void OnGameBegin()
	{
		TotalInGameTime = 0f;
		RoundsCount = 1;
		HintsController.Instance.Hide();
		Players[0].SetHP(GameSettings.Instance.GentelmenOneHP, false, false);
		Players[1].SetHP(GameSettings.Instance.GentelmenTwoHP, false, false);
		ThisRoundPlayerIndex = UnityEngine.Random.Range(0, 2);
		CurrentPlayerIndex = ThisRoundPlayerIndex;
		SoundManager.Instance.PlayRoundBegin();
	}

	public virtual void NextRound()
	{
		RoundsCount++;
		SceneState = State.ROUND;
		SentenceUIController.Instance.ClearSentences();
		SoundManager.Instance.PlayRoundBegin();
	}

	public virtual void NextTurn(bool currentPlayerBonusTurn = false)
	{
		NullFocus();
	}

	// The player's picks and buttons: what every match does before its own rules judge them. A pick starts the count of
	// fails in a row afresh, as AtomManager.OnAtomChoosing does where the rules are judged.
	public virtual bool OnHandButton(int index)
	{
		OnPick();
		return true;
	}

	public virtual bool OnCloudButton(int index)
	{
		OnPick();
		return true;
	}

	public virtual Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		OnPick();
		return comebackAtom;
	}

	// One atom a turn: once he has picked, the picker's buttons wait for his next turn.
	private void OnPick()
	{
		Players[CurrentPlayerIndex].SideNotifierUI.CurrentFailsCount = 0;
		SoundManager.Instance.PlayAtomChoosing();
		ShutPicks();
	}

	// The current player's cloud, hand, Pass and Tea take no clicks until NextTurn opens them, as MultiSlaveGameController.OnTimerDone shuts them.
	private void ShutPicks()
	{
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
	}

	public virtual void OnPassed(int playerIndex)
	{
		SoundManager.Instance.PlayButtonFinish();
		Players[playerIndex].OnPassed(false);
	}

	public virtual void OnTeaDrinking()
	{
		Players[CurrentPlayerIndex].JustDrinkTea();
	}

	// Time is up: the current player fails.
	public virtual void OnTimerDone()
	{
		SoundManager.Instance.PlayTimerTimeout();
		PlayFail(null);
	}

	// A wrong pick (from its button) or a timeout (no origin) costs the current player the fail points.
	public void PlayFail(GameObject origin)
	{
		SceneState = State.FAIL;
		TryStopTimer();
		ShutPicks();
		SoundManager.Instance.PlayAtomFail();
		Fail fail = SceneController.Instance.Fail;
		fail.gameObject.SetActive(true);
		if (origin)
		{
			fail.Setup(origin, CurrentPlayerIndex);
		}
		else
		{
			fail.SetupFromTimer(CurrentPlayerIndex);
		}
		Players[CurrentPlayerIndex].SideNotifierUI.CurrentFailsCount++;
		Players[CurrentPlayerIndex].SideNotifierUI.NotifyFail(AtomManager.Instance.GetFailedAtom().Text, fail);
	}

	public virtual void OnFailFinished()
	{
		SceneState = State.ROUND;
		SceneController.Instance.Fail.gameObject.SetActive(false);
	}

	// Both sentences are said, the one who began first; each hurts the other.
	public void PlayEndRound()
	{
		SceneState = State.END_ROUND;
		TryStopTimer();
		SceneController.Instance.DisableIndicators();
		Cloud.Instance.OnSpeak();
		foreach (PersonController person in Players)
		{
			person.CardsUI.OnSpeak(true);
		}
		Speak(ThisRoundPlayerIndex);
	}

	private void Speak(int playerIndex)
	{
		PersonController.CurrentGameSentenceSpeakPlayerIndex = playerIndex;
		Players[playerIndex].SpeakGameSentence();
	}

	// The speaker's points have reached the other: he may have fallen.
	public virtual void OnGameSentencePointsInflicted(int playerIndex)
	{
		if (IsDuringEndRound() && Players[(playerIndex + 1) % 2].IsDead())
		{
			WinnerIndex = playerIndex;
			OnGameFinished();
		}
	}

	// The speaker is done: the other speaks, or the next round begins (with Twitch, once the chat has voted).
	public virtual void OnGameSentenceFinished(int playerIndex)
	{
		if (!IsDuringEndRound())
		{
			return;
		}
		if (playerIndex == ThisRoundPlayerIndex)
		{
			Speak((playerIndex + 1) % 2);
		}
		else if (GameSettings.Instance.IsTwitch())
		{
			TwitchController.Instance.StartVoting();
		}
		else
		{
			NextRound();
		}
	}

	public void OnMiddleNotificationFinished()
	{
		Players[CurrentPlayerIndex].SentenceUI.Expand();
	}

	// The chat has voted: each gentleman's score hurts the other as his sentence does, then the next round begins unless
	// one has fallen.
	public void OnTwitchVotingFinished(int scoreOne, int scoreTwo)
	{
		if (!IsDuringEndRound())
		{
			return;
		}
		Players[0].OnInflicting(scoreOne);
		Players[1].OnInflicting(scoreTwo);
		LeanTween.delayedCall(gameObject, 0.5f, () =>
		{
			if (IsDuringEndRound())
			{
				NextRound();
			}
		});
	}

	public virtual void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener)
	{
		if (toAdd.Length > 0)
		{
			Players[playerIndex].SentenceUI.AddText(toAdd, typingListener);
		}
		else
		{
			typingListener.OnTypingFinished();
		}
	}

	// The match is won: its statistics go into the save.
	public virtual void OnGameFinished()
	{
		SceneState = State.FINISHED;
		GameState.GameData data = GameState.Instance.GetData();
		string sceneId = GameSettings.Instance.SceneId;
		GameState.GameData.GentelmanData gentelman = data.GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId());
		GameState.GameData.GameStatsData stats = null;
		// Online, the local player may be the right one, and his wins and losses are counted as the scene closes (GameSettings.UpdateMultiplayerWinLoseType).
		bool online = GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER;
		int me = AsMaster() ? AsMaster().LocalPlayerIndex : AsSlave() ? AsSlave().LocalPlayerIndex : 0;
		GameSettings.Instance.FinalWinner = WinnerIndex == me ? WinLoseController.WinLoseFinalWinner.ME : WinLoseController.WinLoseFinalWinner.OPPONENT;
		if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER || online)
		{
			data.LocalMultiFinishedDuelsCount += online ? 0 : 1;
			data.OnlineMultiFinishedDuelsCount += online ? 1 : 0;
			stats = online ? data.GetOrGreateGentelman(GameSettings.Instance.GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(sceneId) : gentelman.GetOrCreateLocalMultiStats(sceneId);
			GameState.Instance.CheckMultiGenetlmanToUnlock();
			GameState.Instance.CheckMultiScenesToUnlock();
		}
		else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
		{
			data.SingleFinishedDuelsCount++;
			if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
			{
				stats = gentelman.GetOrCreateInstantSingleStats(sceneId);
			}
			else if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
			{
				stats = GameSettings.Instance.CurrentCampaignStage.StageStats;
			}
		}
		GameState.GameData.GameStatsData last = GameState.Instance.LastGameStats;
		last.Clear();
		foreach (GameState.GameData.GameStatsData game in new[] { stats, last })
		{
			if (game == null)
			{
				continue;
			}
			game.TotalPlays++;
			game.TotalWins += !online && WinnerIndex == me ? 1 : 0;
			game.TotalLost += !online && WinnerIndex != me ? 1 : 0;
			game.TotalTimeInGame += TotalInGameTime;
			game.ShortestTimeInFinishedGame = game.ShortestTimeInFinishedGame > 0f ? Mathf.Min(game.ShortestTimeInFinishedGame, TotalInGameTime) : TotalInGameTime;
			game.LongestTimeInFinishedGame = Mathf.Max(game.LongestTimeInFinishedGame, TotalInGameTime);
			game.BestInsultScore = Mathf.Max(game.BestInsultScore, (int)Players[me].GetTopPointsToInflict());
			game.TotalCombos += Players[me].GetTopCombosCount();
			game.TotalComebacksUsed += Players[me].TotalComebacksUsed;
		}
		GameState.Instance.Save();
	}

	// The winner cheers, the loser falls, the atoms go, and the outro plays.
	protected void PlayGameEnd()
	{
		SceneController.Instance.DisableIndicators();
		Timer.Instance.gameObject.SetActive(false);
		Players[WinnerIndex].OnWin();
		Players[(WinnerIndex + 1) % 2].OnLoose();
		AtomManager.Instance.OnRoundEnd();
		RefreshAtomButtons(false);
		PlayOutro();
	}

	public void PlayOutro()
	{
		SceneState = State.OUTRO;
		SceneController.Instance.Outro.Play(WinnerIndex);
	}

	// Online, the match ends at once for the one who stays when the other leaves it or the connection is lost.
	public override void OnOpponentAbandoned(bool inGame = false)
	{
		if (OpponentAbandoned)
		{
			return;
		}
		base.OnOpponentAbandoned(inGame);
		if (inGame)
		{
			OnCloseScene();
		}
	}

	public override void OnDisconnected()
	{
		if (Disconnected)
		{
			return;
		}
		base.OnDisconnected();
		OnCloseScene();
	}

	// The scene closes to the result; online, with the result and the records of the match saved once.
	protected virtual void OnCloseScene()
	{
		GameSettings.Instance.LastSceneWasInGame = true;
		SoundManager.Instance.StopSceneAmbience();
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && !WasUpdateMultiplayerWinLoseType)
		{
			GameSettings.Instance.UpdateMultiplayerWinLoseType();
			WasUpdateMultiplayerWinLoseType = true;
			GameState.Instance.Save();
		}
		if (GameSettings.Instance.IsTwitch())
		{
			TwitchController.Instance.OnSceneCleanUp();
		}
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene("winlose", true);
	}
}
