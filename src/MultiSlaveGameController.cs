/*
 * Runs the non-master side of a two-player networked match. Local clicks on the cloud, hand,
 * comeback, pass and tea controls go first through the base-class handlers, then stop the timer
 * and go out as Photon RPCs to the other clients. The public OnMaster* methods apply the master's
 * decisions to this scene: player order, HP, cloud and hand contents, turn and round changes, and
 * fail or chosen results. Two flags form a handshake, so the ready message is sent only after both
 * the intro has ended and the begin config has arrived, in either order. Many steps assume exactly
 * two players and take the opponent as (index + 1) % 2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiSlaveGameController : GameBaseController
{
    /// <summary>
    /// Set from the master's begin config. Input handlers compare it with CurrentPlayerIndex to
    /// accept clicks only on the local player's turn.
    /// </summary>
    [HideInInspector]
    public int LocalPlayerIndex;

    /// <summary>
    /// Set by OnGameBegin. Paired with GameConfigReceived so that whichever of the two events comes
    /// second sends the ready message.
    /// </summary>
    private bool SlaveReady;
    private bool GameConfigReceived;
    /// <summary>
    /// Set at the end of Start. OnSceneLoaded checks it, so the fade-in runs after Start whether
    /// the scene finished loading before or after it.
    /// </summary>
    private bool SlaveStarted;

    private void Awake()
    {
        // This Awake is not declared as an override, so the base setup runs only through this
        // explicit call.
        base.Awake();
        WasConnected = true;

        GameConfigReceived = false;
        SlaveStarted = false;
    }

    //==============================================================================
    /// <summary>
    /// Initialize Game
    /// </summary>
    //==============================================================================
    void Start()
    {
        print("MultiSlaveGameController");
        SlaveReady = false;

        // The timer stays hidden until OnMasterGameBegin or OnMasterNextRound turns it on.
        Timer.Instance.gameObject.SetActive(false);
        SceneState = State.HIDE_SPLASH;
        GameSettings.Instance.StartWithFadeIn = true;
        // Resets the fade to its start. FadeIn below runs only if the scene is already loaded;
        // otherwise OnSceneLoaded triggers it later.
        CameraController.SetFadeInProgress(0.0f, true);
        
        // Make mouse and touch track properly
        Input.simulateMouseWithTouches = true;
        
        ClearAtomButtons();
        SceneController.Instance.DisableIndicators();
        this.CameraController.GameController = this;
        // If loading is still in progress, OnSceneLoaded does this fade once SlaveStarted is true.
        if (SceneController.Instance.SceneLoaded)
        {
            this.CameraController.FadeIn(0.0f);
        }

        // Must be set last, so that an OnSceneLoaded callback arriving before Start completes does
        // not fade in early.
        SlaveStarted = true;
    }

    //==============================================================================
    /// <summary>
    /// Update Game Simulation
    /// </summary>
    //==============================================================================
    void Update()
    {
        base.Update();
    }
    
    //==============================================================================
    /// <summary>
    /// Scene Loaded Callback
    /// </summary>
    //==============================================================================
    public override void OnSceneLoaded()
    {
        // Skips the fade if Start has not run yet; Start then does the fade itself.
        if (SlaveStarted)
        {
            this.CameraController.FadeIn(0.0f);
        }
    }

    //==============================================================================
    /// <summary>
    /// Game begin, trigger by intro sound ended
    /// </summary>
    //==============================================================================
    public override void OnGameBegin()
    {
        // Sends the ready message only once the config has also arrived; otherwise
        // OnMasterSetBeginGameConfig sends it when the config comes in.
        SlaveReady = true;
        if (GameConfigReceived)
        {
            NetSendSlaveReady();
        }
    }

    //==============================================================================
    /// <summary>
    /// Next Round happens, need to change cards
    /// </summary>
    //==============================================================================
    public override void NextRound()
    {
        // Only clears round data and reports ready. The actual next-round setup comes from
        // OnMasterNextRound.
        AtomManager.Instance.OnRoundEnd();
        NetSendSlaveReady();
    }
    
    //==============================================================================
    /// <summary>
    /// Timer Done, switches to another player
    /// </summary>
    //==============================================================================
    public override void OnTimerDone()
    {
        // Only the client whose player is on turn reacts. It locks the cloud and that player's
        // cards, then reports the timeout instead of switching players itself.
        if (CurrentPlayerIndex == LocalPlayerIndex)
        {
            Cloud.Instance.SetInteractable(false);
            Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
            NetSendSlaveTimerDone();
        }
    }
    
    //==============================================================================
    /// <summary>
    /// Hand button pressed, check atom
    /// </summary>
    /// <param name="index">Button Index</param>
    //==============================================================================
    public override bool OnHandButton(int index)
    {
        // Rejects the click outside the ROUND state or on the opponent's turn, and returns false
        // so the caller knows nothing was done.
        if (SceneState != State.ROUND || LocalPlayerIndex != CurrentPlayerIndex)
        {
            Debug.Log("Ignoring OnHandButton event, state: " + SceneState);
            return false;
        }
        
        // Applies the click locally first, then stops the timer and forwards the button index.
        base.OnHandButton(index);
        
        Timer.Instance.TimerStop();
        
        NetSendSlaveHandButton(index);
        return true;
    }

    //==============================================================================
    /// <summary>
    /// Comeback button pressed, go to the next turn (set new player index, refresh cards, etc.)
    /// </summary>
    /// <param name="StrengthType">Strength of the comeback -- a random comeback atom is chosen if none is given.</param>
    //==============================================================================
    public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
    {
        // Same gate as the hand button. A rejected press returns null and sends nothing.
        if (SceneState != State.ROUND || LocalPlayerIndex != CurrentPlayerIndex)
        {
            Debug.Log("Ignoring OnComebackButton event, state: " + SceneState);
            return null;
        }
        
        // The base gets no atom. The atom is resolved here so that its ID can go over the network.
        base.OnComebackButton(StrengthType, null);
        Timer.Instance.TimerStop();
            
        if (comebackAtom == null)
        {
            // When the caller gave no atom, one is drawn for the current player at the requested
            // strength.
            comebackAtom = AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType);
        }

        // Stays string.Empty when no atom was obtained. The RPC still goes out with that value.
        string comebackAtomID = string.Empty;

        // Uses the type's implicit bool test rather than an explicit null comparison.
        if(comebackAtom){
            comebackAtomID = comebackAtom.ID;
        }
        
        NetSendSlaveComebackButton(StrengthType, comebackAtomID);
        return comebackAtom;
    }

    //==============================================================================
    /// <summary>
    /// Game is finished with winner player indicated by the WinnerIndex
    /// </summary>
    //==============================================================================
    public override void OnGameFinished()
    {
        base.OnGameFinished();
        SceneController.Instance.DisableIndicators();
        Timer.Instance.gameObject.SetActive(false);
        
        // Assumes two players: the loser is the other index. For example, WinnerIndex 1 makes (1 +
        // 1) % 2 = 0 lose.
        Players[WinnerIndex].OnWin();
        Players[(WinnerIndex + 1) % 2].OnLoose();

        // Run before the buttons refresh, so the last used atom no longer shows.
        AtomManager.Instance.OnRoundEnd(); // Clears last used Atom
        RefreshAtomButtons(false);
        
        PlayOutro();
    }

    //==============================================================================
    /// <summary>
    /// Cloud button pressed, check atom
    /// </summary>
    /// <param name="index">Button index</param>
    //==============================================================================
    public override bool OnCloudButton(int index)
    {
        // Same turn and state gate as the other input handlers.
        if (SceneState != State.ROUND || LocalPlayerIndex != CurrentPlayerIndex)
        {
            Debug.Log("Ignoring OnCloudButton event, state: " + SceneState);
            return false;
        }
        
        base.OnCloudButton(index);

        Timer.Instance.TimerStop();

        // Forwards only the button index; the master decides whether the choice fails or succeeds.
        NetSendSlaveCloudButton(index);

        NullFocus();
        return true;
    }

    //==============================================================================
    /// <summary>
    /// Pass Button Pressed => Switch Player
    /// </summary>
    /// <param name="playerIndex">Index of the player pressed the button</param>
    //==============================================================================
    public override void OnPassed(int playerIndex)
    {
        // Unlike the other handlers, this checks the passing player given as an argument against
        // the current player, not against LocalPlayerIndex.
        if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
        {
            Debug.Log("Ignoring OnPassed event, state: " + SceneState);
            return;
        }
        
        base.OnPassed(playerIndex);
        Timer.Instance.TimerStop();

        // The pass is reported with no arguments; the receiver must infer the player from its own
        // turn state.
        NetSendSlavePassed();

        NullFocus();
    }

    //==============================================================================
    /// <summary>
    /// Switch player to the next turn (set new player index, refresh cards, etc)
    /// </summary>
    //==============================================================================
    public override void NextTurn(bool currentPlayerBonusTurn = false)
    {
        // Does not advance the turn or call the base. Turn changes happen only in
        // OnMasterNextTurn, which calls base.NextTurn directly.
        NullFocus();
    }

    //==============================================================================
    /// <summary>
    /// Tea Drink button pressed, add hp to character
    /// </summary>
    //==============================================================================
    public override void OnTeaDrinking()
    {
        // Applies the tea effect locally before notifying the other clients.
        base.OnTeaDrinking();
        NetSendSlaveTea();
    }

    public override void OnFailFinished()
    {
        // Returns to ROUND and reports ready before deciding whether the fail ended the game.
        SceneState = GameBaseController.State.ROUND;
        NetSendSlaveReady();

        SceneController.Instance.Fail.gameObject.SetActive(false);
        // A dead current player makes the opponent the winner. For example, if player 0 is current
        // and dead, WinnerIndex becomes 1.
        if (Players[CurrentPlayerIndex].IsDead())
        {
            WinnerIndex = (CurrentPlayerIndex + 1) % 2;
            OnGameFinished();
        }
        else
        {
            // This only clears focus here; the next turn itself arrives through OnMasterNextTurn.
            NextTurn();
        }
    }


    /// <summary>
    /// Lets clean up some stuff that is specific to a particular scene before we leave it.
    /// </summary>
    protected override void OnCloseScene()
    {
        SoundManager.Instance.StopSceneAmbience();

        // Outside multiplayer this update always runs. In multiplayer it runs only while
        // WasUpdateMultiplayerWinLoseType is still false, and the flag is set afterwards so a
        // second close does not repeat it.
        if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER || !WasUpdateMultiplayerWinLoseType)
        {
            GameSettings.Instance.UpdateMultiplayerWinLoseType();
            WasUpdateMultiplayerWinLoseType = true;
            GameState.Instance.Save();
        }

        if (GameSettings.Instance.IsTwitch())
            TwitchController.Instance.OnSceneCleanUp();

        // Sets the fade-in flag for the next scene before loading the win/lose scene.
        GameSettings.Instance.StartWithFadeIn = true;
        GameSettings.Instance.LoadScene("winlose", true);
    }

    //==============================================================================
    /// <summary>
    /// Master Controller has beginning configs for the round
    /// </summary>
    //==============================================================================
    public void OnMasterGameBegin()
    {
        // Records who opens this round. It is used below for the players' first-turn flags and the
        // speaking order.
        ThisRoundPlayerIndex = CurrentPlayerIndex;
        
        // The second flag is true only outside Twitch mode and when the gentleman ID equals "God".
        // HP values come from the begin config.
        Players[0].SetHP(PlayerHP[0], !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GetGentelmanOneId(true) == "God", false);
        Players[1].SetHP(PlayerHP[1], !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GetGentelmanTwoId(true) == "God", false);
        
        // Buttons must be refreshed before the cloud and hands are matched to sentences.
        RefreshAtomButtons(true);
        
        RefreshCloudAndHandsToMatchSentences(); // This takes care of refreshing the hand text and atoms

        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        // Each player learns whether it opens the round and whether it is the local one, so the UI
        // can tell the two players apart.
        Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, 0 == LocalPlayerIndex);
        Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, 1 == LocalPlayerIndex);
        // Only the local player's turn allows cloud clicks.
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);

        // Change settings on who talks first
        SetPersonFirstToSpeak(ThisRoundPlayerIndex);

        // The timer starts only now, after all round state is in place.
        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerStart(-1);
        HintsController.Instance.Hide();
    }

    //==============================================================================
    /// <summary>
    /// Master Controller changes atoms in the cloud
    /// </summary>
    //==============================================================================
    public void OnMasterSetCloud(string[] ids)
    {
        Debug.Log("SetCloudButtons");

        // Replaces the cloud entirely with the master's IDs, in the order they were sent. An empty
        // array leaves the cloud empty.
        AtomManager.Instance.CurrentCloud.Clear();

        for(int i = 0; i < ids.Length; i++)
        {
            AtomManager.Instance.AddToCurrentCloud(ids[i]);
        }
    }
    
    //==============================================================================
    /// <summary>
    /// Master Controller changes atoms in the hand
    /// </summary>
    //==============================================================================
    public void OnMasterSetHand(int playerIndex, string[] ids)
    {
        Debug.Log("SetCloudButtons");

        // Only the hand at playerIndex is replaced; the other player's hand is left untouched.
        var currentPlayerHand = AtomManager.Instance.CurrentPlayerHands[playerIndex];

        currentPlayerHand.Clear();

        for(int i = 0; i < ids.Length; i++)
        {
            AtomManager.Instance.AddToCurrentHand(playerIndex, ids[i]);
        }
        
        Debug.Log("RefreshHand");

        // Without this refresh, the player's cards would keep showing the old atoms.
        Players[playerIndex].RefreshHand();
    }

    //==============================================================================
    /// <summary>
    /// Master Controller has game beginning configs for the game and round
    /// </summary>
    //==============================================================================
    public void OnMasterSetBeginGameConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playerHP)
    {
        // This must be set before the SetLocal calls, which index by it.
        LocalPlayerIndex = slavePlayerIndex;
        
        SetCurrentPlayerIndex(firstPlayerIndex);

        Players[LocalPlayerIndex].SetLocal(true);
        // With two players the other index is remote. For example, local 1 gives (1 + 1) % 2 = 0.
        Players[(LocalPlayerIndex + 1) % 2].SetLocal(false);

        // Copies PlayerHP.Length values, so the incoming array must have at least that many
        // entries or indexing throws.
        for (int i = 0; i < PlayerHP.Length; i++)
        {
            PlayerHP[i] = playerHP[i];
        }

        // The second half of the handshake: ready goes out now only if the intro has already
        // ended.
        GameConfigReceived = true;
        if (SlaveReady)
        {
            NetSendSlaveReady();
        }
    }

    //==============================================================================
    /// <summary>
    /// Master Controller tells slaves to go to the next turn
    /// </summary>
    //==============================================================================
    public void OnMasterNextTurn(int newPlayerIndex)
    {
        // Calls the base directly, because this class's NextTurn override does nothing but clear
        // focus.
        base.NextTurn();

        // Indicators switch only on a real change of player. A repeat turn for the same player
        // leaves them as they are.
        if(newPlayerIndex != CurrentPlayerIndex)
        {
            SceneController.Instance.SwitchIndicators();
        }

        Cloud.Instance.SetInteractable(newPlayerIndex == LocalPlayerIndex);
        // Ends the turn of the outgoing player; it must run before the index changes.
        Players[CurrentPlayerIndex].OnTurn(false, CurrentPlayerIndex == LocalPlayerIndex);

        SetCurrentPlayerIndex(newPlayerIndex);

        // Now CurrentPlayerIndex is the new player, whose turn starts here.
        Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex == LocalPlayerIndex);
        
        RefreshCloudAndHandsToMatchSentences();

        Timer.Instance.TimerRestart(-1);
    }

    //==============================================================================
    /// <summary>
    /// Master Controller tells slaves the turn ended
    /// </summary>
    //==============================================================================
    public void OnMasterTurnEnd(int playerIndex, bool passed)
    {
        // Applies the master's turn-end result, including whether the player passed.
        AtomManager.Instance.OnTurnEnd(playerIndex, passed);
    }
    
    //==============================================================================
    /// <summary>
    /// Master Controller tells slaves the round ended
    /// </summary>
    //==============================================================================
    public void OnMasterRoundEnd()
    {
        PlayEndRound();
    }
    
    //==============================================================================
    /// <summary>
    /// Master Controller tells slaves to go to the next round
    /// </summary>
    //==============================================================================
    public void OnMasterNextRound(int firstPlayerIndex)
    {
        // Calls the base directly, because this class's NextRound override would send another
        // ready message.
        base.NextRound();

        ThisRoundPlayerIndex = firstPlayerIndex;
        // Resets the current player to the round's opener given by the master.
        SetCurrentPlayerIndex(ThisRoundPlayerIndex);
        
        RefreshAtomButtons(true);
        RefreshPlayerComebacks();
        
        // Starts the opener's turn in the atom data before the cloud and hands are refreshed.
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);

        RefreshCloudAndHandsToMatchSentences();

        Timer.Instance.gameObject.SetActive(true);
        // The timer is turned on again here after OnGameFinished or a round end may have hidden
        // it.
        Timer.Instance.TimerRestart(-1);
        
        Players[0].OnRound(0 == ThisRoundPlayerIndex, 0 == LocalPlayerIndex);
        Players[1].OnRound(1 == ThisRoundPlayerIndex, 1 == LocalPlayerIndex);
    }

    public void OnMasterCloudFail(int playerIndex, int index)
    {
        // The local player's press was already applied in OnCloudButton. Only an opponent's press
        // is replayed here, and the button is marked as used without success.
        if (playerIndex != LocalPlayerIndex)
        {
            base.OnCloudButton(index);
            Cloud.Instance.CloudButtons[index].OnUsed(false);
        }

        GameBaseController.Instance.TryStopTimer();
            
        // The fail effect is tied to the cloud button for both the local and the remote player.
        PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
    }

    public void OnMasterCloudAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        // Same rule as a cloud fail, but the button is marked as used successfully.
        if (playerIndex != LocalPlayerIndex)
        {
            base.OnCloudButton(buttonIndexToHide);
            Cloud.Instance.CloudButtons[buttonIndexToHide].OnUsed(true);
        }

        GameBaseController.Instance.TryStopTimer();

        // The atom is read from the button after it is marked used, and it is recorded for the
        // acting player.
        AtomManager.Instance.OnAtomChosen(Cloud.Instance.CloudButtons[buttonIndexToHide].AtomHolder.Atom, playerIndex, false);
    }

    public void OnMasterHandFail(int playerIndex, int buttonIndexToFail)
    {
        // Unlike the cloud case, the press is replayed for either player, including the local one.
        base.OnHandButton(buttonIndexToFail);
        
        GameBaseController.Instance.TryStopTimer();
        
        PlayFail(Players[playerIndex].Hand[buttonIndexToFail].gameObject);
        // Runs after PlayFail has been given the button's object.
        Players[playerIndex].Hand[buttonIndexToFail].OnUsed(false);
    }

    public void OnMasterHandAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        base.OnHandButton(buttonIndexToHide);
        
        GameBaseController.Instance.TryStopTimer();

        // The atom is read through the button's AtomHolder component before the button is marked
        // used.
        AtomManager.Instance.OnAtomChosen(Players[playerIndex].Hand[buttonIndexToHide].GetComponent<AtomHolder>().Atom, playerIndex, false);
        Players[playerIndex].Hand[buttonIndexToHide].OnUsed(true);
    }

    public void OnMasterComebackUsed(int playerIndex, string comebackAtomID)
    {
        bool found = false;
        // Searches every strength group for the atom with this ID. The key where it is found is
        // the strength passed to the base.
        foreach (var key in AtomManager.Instance.Comebacks.Keys)
        {
            foreach (var comebackAtom in AtomManager.Instance.Comebacks[key].List)
            {
                if (comebackAtom.ID == comebackAtomID)
                {
                    // The match also drives the comeback panel use and the JustComebackUsed record
                    // for that player.
                    base.OnComebackButton(key);
                    AtomManager.Instance.OnAtomChosen(comebackAtom, playerIndex, false);
                    
                    Players[playerIndex].MyComebackPanel.Use();
                    Players[playerIndex].JustComebackUsed(key, comebackAtomID);
                    
                    found = true;
                }
            }

            // Stops scanning further groups once a match is found. The group already being scanned
            // is still checked to its end.
            if (found)
            {
                break;
            }
        }
        
        // Runs whether or not a match was found, so an unknown ID only stops the timer.
        GameBaseController.Instance.TryStopTimer();
    }
    
    public void OnMasterTimerFail(int playerIndex)
    {
        // Plays the fail effect with no button target, since a timeout has no button.
        PlayFail(null);
    }
    
    //==============================================================================
    // net send functions
    //==============================================================================

    private void NetSendSlaveReady()
    {
        // PhotonTargets.Others delivers the call to every other client in the room, not to this
        // one. No arguments are sent.
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveReady", PhotonTargets.Others, new object[] { });
    }
    
    private void NetSendSlaveTea()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveTea", PhotonTargets.Others, new object[] { });
    }

    private void NetSendSlavePassed()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlavePassed", PhotonTargets.Others, new object[] { });
    }

    private void NetSendSlaveCloudButton(int index)
    {
        // Sends only the cloud button index.
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveCloudButton", PhotonTargets.Others, new object[] { index });
    }

    private void NetSendSlaveHandButton(int index)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveHandButton", PhotonTargets.Others, new object[] { index });
    }
    
    private void NetSendSlaveComebackButton(Atom.ComebackStrengthType strengthType, string atomID)
    {
        // Sends the strength and the atom ID, which may be empty.
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveComebackButton", PhotonTargets.Others, new object[] { strengthType, atomID });
    }
    
    private void NetSendSlaveTimerDone()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveTimerDone", PhotonTargets.Others, new object[] { });
    }

    //==============================================================================
    // net trigger functions
    //==============================================================================
    
    public override void OnAbandoned(bool inGame)
    {
        //In case of multiplayer forced abandon by the app, slave device will send this command,
        //and later if the player press the back btn, we dont need to send it again
        Debug.Log("Slave OnAbandoned: " + Abandoned + " inGame:" + inGame);
        // The Abandoned flag ensures the message goes out once, even when both the app and the
        // back button trigger it.
        if (!Abandoned)
        {
            SceneController.Instance.NetControllerPhotonView.RPC("OnAbandoned", PhotonTargets.Others, new object[] {inGame});
            base.OnAbandoned(inGame);
        }
    }

    public override void OnOpponentAbandoned(bool inGame)
    {
        Debug.Log("Slave OnOpponentAbandoned: " + OpponentAbandoned + " inGame:" + inGame);
        // Only the first notice takes effect. The local player becomes the winner if the match was
        // in progress or no winner had been set yet.
        if (!OpponentAbandoned)
        {
            base.OnOpponentAbandoned(inGame);

            if (inGame || WinnerIndex == -1)
            {
                WinnerIndex = LocalPlayerIndex;
            }
        }
    }

    public override void OnDisconnected()
    {
        Debug.Log("Slave OnDisconnected: " + Disconnected);
        // Repeated disconnect callbacks after the first are ignored.
        if (!Disconnected)
        {
            base.OnDisconnected();
        }
    }
}
