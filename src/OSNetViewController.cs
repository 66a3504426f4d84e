/*
 * Receives Photon RPCs (the PunRPC methods) from the remote player and hands each one to the local
 * controller that handles it. One instance is kept in a static field set in Awake and survives
 * scene loads, so the same object is there to receive calls from menu to match to results screen.
 * Several handlers may run before their target controller exists (handshake, opponent state, ready
 * to start, rematch, player left); in that case they store a flag in GameSettings for that
 * controller to read later. Methods named OnMaster pass through GameBaseController.AsSlave(),
 * methods named OnSlave through AsMaster(), and the Twitch methods go to TwitchController.
 */
using UnityEngine;
using System;
using System.Linq;

public class OSNetViewController : MonoBehaviour
{
    //======================================================================
	// members
	//======================================================================

    private static OSNetViewController _Instance;



    //======================================================================
	// property
	//======================================================================

    public static OSNetViewController Instance { get { return _Instance; } }



    //======================================================================
	// Unity
	//======================================================================
	
	private void Awake()
	{
        // Each Awake overwrites the static reference, so Instance points to whichever object with
        // this component woke most recently.
        _Instance = this;

        // The object survives scene changes, so RPCs that arrive during a transition still find a
        // receiver.
        DontDestroyOnLoad(gameObject);
	}



    //======================================================================
	// RPC
	//======================================================================
	
    [PunRPC]
	private void OnHandshake()
	{
        // If SceneController is loaded, the handshake is handled at once; otherwise it is only
        // recorded, and CheckHandshake reads the record later.
        if (SceneController.Instance != null)
        {
            SceneController.Instance.OnHandshake();
        }
        else
        {
            GameSettings.Instance.HandshakeReceived = true;
        }
	}

    /// <summary>
    /// Reads the stored handshake once: when the flag is set it is cleared and true is returned, so
    /// a second call returns false until another OnHandshake arrives while no SceneController
    /// exists.
    /// </summary>
    public bool CheckHandshake()
    {
        if (GameSettings.Instance.HandshakeReceived)
        {
            GameSettings.Instance.HandshakeReceived = false;
            return true;
        }

        return false;
    }

    [PunRPC]
	private void OnSceneRoles(int roleOnePlayerIndex, int roleTwoPlayerIndex)
	{
        // No null check here, so SceneController.Instance must exist when the roles arrive.
        SceneController.Instance.OnSceneRoles(roleOnePlayerIndex, roleTwoPlayerIndex);
    }
	
    [PunRPC]
    private void OnReadyToReceiving()
    {
        Debug.Log("OnReadyToReceiving");
        // This static flag is only ever set here; nothing in this class resets it.
        GameSettings.OpponentIsReadyToReceiving = true;
    }

    [PunRPC]
    private void OnOpponentState(string nickname, int wins, int loses, int abandoned, int place)
    {
        Debug.Log("OnOpponentState: " + nickname);
        // The stats are stored before the branch, so the immediate callback and the deferred one
        // both read the same values from GameSettings.
        GameSettings.Instance.MultiOpponentNickName = nickname;
        GameSettings.Instance.MultiOpponentWinsCount = wins;
        GameSettings.Instance.MultiOpponentLosesCount = loses;
        GameSettings.Instance.MultiOpponentAbandonedCount = abandoned;
        GameSettings.Instance.MultiOpponentRankingPlace = place;

        // Unity's implicit bool test is false for both null and destroyed objects. When no
        // GameController exists, DoOnRemoteOpponentState records that the callback is still owed.
        if (GameController.GCInstance)
        {
            GameController.GCInstance.OnRemoteOpponentState();
        }
        else
        {
            GameSettings.DoOnRemoteOpponentState = true;
        }
    }

    [PunRPC]
	private void OnReadyToStart(bool remoteTwitch)
	{
        // Same deferred pattern as opponent state: handled now if the info screen exists,
        // otherwise flagged in GameSettings.
        if (MultiModeInfoController.Instance)
        {
            MultiModeInfoController.Instance.OnRemoteOpponentIsReadyToStart();
        }
        else
        {
            GameSettings.DoOnRemoteOpponentIsReadyToStart = true;
        }

        // The Twitch notice is sent whichever branch ran above.
        if (remoteTwitch)
        {
            TwitchController.Instance.OnRemoteTwitch();
        }
    }
	
    [PunRPC]
	private void OnAbandoned(bool inGame)
	{
        // The log shows GameBaseController.Instance, but the dispatch goes to
        // GameController.GCInstance. When that is null the message is dropped, and no flag is
        // stored.
        Debug.Log("OnAbandoned: " + GameBaseController.Instance + " inGame: " + inGame);
        if (GameController.GCInstance != null)
        {
            GameController.GCInstance.OnOpponentAbandoned(inGame);
        }
    }

    [PunRPC]
    private void OnSelection(string gentelmanID)
    {
        // The selection handlers below have no null checks; MultiModeInfoController.Instance must
        // exist when they arrive.
        MultiModeInfoController.Instance.OnRemoteSelection(gentelmanID);
    }

    [PunRPC]
    private void OnSelectionApprove(string builtInGentelmanID, string customGentelmanID)
    {
        MultiModeInfoController.Instance.OnRemoteSelectionApprove(builtInGentelmanID, customGentelmanID);
    }

    [PunRPC]
    private void OnSceneSelectionApprove(string sceneID)
    {
        Debug.Log("OnSceneSelectionApprove " + sceneID);
        MultiModeInfoController.Instance.OnRemoteSceneSelectionApprove(sceneID);
    }

    [PunRPC]
    private void OnCommonScene(string sceneID)
    {
        Debug.Log("OnCommonScene " + sceneID);
        MultiModeInfoController.Instance.OnRemoteCommonScene(sceneID);
    }

    [PunRPC]
	private void OnRematch(bool remoteTwitch)
	{
        // A rematch request that arrives before the results screen exists is kept in
        // WinLoseRematchReceived.
        if (WinLoseController.Instance != null)
        {
            WinLoseController.Instance.OnRemoteRematch();
        }
        else
        {
            GameSettings.Instance.WinLoseRematchReceived = true;
        }

        if (remoteTwitch)
        {
            TwitchController.Instance.OnRemoteTwitch();
        }
	}

    [PunRPC]
    private void OnRandomRematch(string availableScenes, bool remoteTwitch)
    {
        if (WinLoseController.Instance != null)
        {
            WinLoseController.Instance.OnRemoteRandomRematch(availableScenes);
        }
        else
        {
            // The available-scenes string is stored along with the flag, so the results screen can
            // later act on the same list the remote side sent.
            GameSettings.Instance.WinLoseRandomRematchReceived = true;
            GameSettings.Instance.WinLoseAvailableScenes = availableScenes;
        }
    
        if (remoteTwitch)
        {
            TwitchController.Instance.OnRemoteTwitch();
        }
    }

    [PunRPC]
    private void OnSetRandomScene(string sceneId)
    {
        // No deferred path here, so WinLoseController.Instance must already exist.
        WinLoseController.Instance.OnRemoteSetRandomScene(sceneId);
    }

    [PunRPC]
	private void OnPlayerLeft(bool inGame)
	{
        if (WinLoseController.Instance != null)
        {
            WinLoseController.Instance.OnRemotePlayerLeft(inGame);
        }
        else
        {
            // Both the flag and the inGame value are stored, so the deferred handling can tell
            // whether the player left during a match.
            GameSettings.Instance.WinLosePlayerLeft = true;
            GameSettings.Instance.WinLosePlayerLeftInGame = inGame;
        }
    }

    [PunRPC]
    private void OnMasterSetCloud(String[] ids)
    {
        // From here on, arrays and indices from the master go to the slave-side game controller
        // unchanged.
        GameBaseController.Instance.AsSlave().OnMasterSetCloud(ids);
    }

    [PunRPC]
    private void OnMasterSetHand(int playerIndex, String[] ids)
    {
        GameBaseController.Instance.AsSlave().OnMasterSetHand(playerIndex, ids);
    }

    [PunRPC]
    private void OnMasterSetBeginGameConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playerHP)
    {
        GameBaseController.Instance.AsSlave().OnMasterSetBeginGameConfig(slavePlayerIndex, firstPlayerIndex, playerHP);
    }
    
    [PunRPC]
    private void OnMasterGameBegin()
    {
        GameBaseController.Instance.AsSlave().OnMasterGameBegin();
    }

    [PunRPC]
    private void OnMasterPassed(int playerIndex)
    {
        // Indices outside 0..Players.Count()-1 are ignored silently; with two players, -1 or 2
        // returns without any action.
        if (!IsPlayerIndex(playerIndex))
        {
            return;
        }
        GameBaseController.Instance.AsSlave().Players[playerIndex].OnPassed(false);
    }

    [PunRPC]
    private void OnMasterForcedPassed(int playerIndex)
    {
        if (!IsPlayerIndex(playerIndex))
        {
            return;
        }
        GameBaseController.Instance.AsSlave().Players[playerIndex].OnForcedPassed();
    }

    private static bool IsPlayerIndex(int playerIndex)
    {
        // Count() comes from System.Linq, which is why that namespace is imported.
        return playerIndex >= 0 && playerIndex < GameBaseController.Instance.Players.Count();
    }

    [PunRPC]
    private void OnMasterCloudFailed(int playerIndex, int buttonIndexToFail)
    {
        GameBaseController.Instance.AsSlave().OnMasterCloudFail(playerIndex, buttonIndexToFail);
    }

    [PunRPC]
    private void OnMasterCloudAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        GameBaseController.Instance.AsSlave().OnMasterCloudAtomChosen(playerIndex, buttonIndexToHide);
    }

    [PunRPC]
    private void OnMasterHandFailed(int playerIndex, int buttonIndexToFail)
    {
        GameBaseController.Instance.AsSlave().OnMasterHandFail(playerIndex, buttonIndexToFail);
    }


    [PunRPC]
    private void OnMasterHandAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        GameBaseController.Instance.AsSlave().OnMasterHandAtomChosen(playerIndex, buttonIndexToHide);
    }

    [PunRPC]
    private void OnMasterComebackUsed(int playerIndex, string comebackAtomID)
    {
        GameBaseController.Instance.AsSlave().OnMasterComebackUsed(playerIndex, comebackAtomID);
    }

    [PunRPC]
    private void OnMasterTimerFailed(int playerIndex)
    {
        GameBaseController.Instance.AsSlave().OnMasterTimerFail(playerIndex);
    }

    [PunRPC]
    private void OnMasterNextTurn(int currentPlayerIndex)
    {
        GameBaseController.Instance.AsSlave().OnMasterNextTurn(currentPlayerIndex);
    }

    [PunRPC]
    private void OnMasterTurnEnd(int playerIndex, bool passed)
    {
        GameBaseController.Instance.AsSlave().OnMasterTurnEnd(playerIndex, passed);
    }

    [PunRPC]
    private void OnMasterRoundEnd()
    {
        GameBaseController.Instance.AsSlave().OnMasterRoundEnd();
    }

    [PunRPC]
    private void OnMasterNextRound(int firstPlayerIndex)
    {
        GameBaseController.Instance.AsSlave().OnMasterNextRound(firstPlayerIndex);
    }

    [PunRPC]
    private void OnMasterJustDrinkTea(int playerIndex)
    {
        if (!IsPlayerIndex(playerIndex))
        {
            return;
        }
        // Unlike the other OnMaster handlers, this one uses GameBaseController.Instance.Players
        // directly and not AsSlave().
        GameBaseController.Instance.Players[playerIndex].JustDrinkTea();
    }

    [PunRPC]
    private void OnSlaveReady()
    {
        Debug.Log("OSNetViewController.OnSlaveReady");
        // OnSlave handlers run on the master side and hand the remote player's input to
        // AsMaster().
        GameBaseController.Instance.AsMaster().OnSlaveReady();
    }

    [PunRPC]
    private void OnSlaveCloudButton(int index)
    {
        GameBaseController.Instance.AsMaster().OnSlaveCloudButton(index);
    }

    [PunRPC]
    private void OnSlaveHandButton(int index)
    {
        GameBaseController.Instance.AsMaster().OnSlaveHandButton(index);
    }

    [PunRPC]
    private void OnSlaveComebackButton(Atom.ComebackStrengthType strengthType, string atomID)
    {
        GameBaseController.Instance.AsMaster().OnSlaveComebackButton(strengthType, atomID);
    }

    [PunRPC]
    private void OnSlaveTea()
    {
        GameBaseController.Instance.AsMaster().OnSlaveTea();
    }

    [PunRPC]
    private void OnSlavePassed()
    {
        GameBaseController.Instance.AsMaster().OnSlavePassed();
    }

    [PunRPC]
    private void OnSlaveTimerDone()
    {
        GameBaseController.Instance.AsMaster().OnSlaveTimerDone();
    }

    //-----
    //TWITCH

    [PunRPC]
    private void OnTwitchVotingStart()
    {
        // The Twitch handlers forward without checks, so TwitchController.Instance must exist.
        TwitchController.Instance.DoStartVoting();
    }

    [PunRPC]
    private void OnTwitchVotingFinished(int scoreOne, int scoreTwo)
    {
        TwitchController.Instance.OnVotingFinished(scoreOne, scoreTwo);
    }

    [PunRPC]
    private void OnTwitchVote(string userName, int playerIndex)
    {
        TwitchController.Instance.OnTwitchVote(userName, playerIndex);
    }
}
