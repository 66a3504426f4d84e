/*
 * Connects the game to a Twitch channel's chat and runs timed viewer votes between two players,
 * turning each player's share of the votes into a score. JoinChannel registers chat, server and
 * channel-joined callbacks on the chat client singleton. Joining a channel turns Twitch on but
 * leaves voting off until StartVoting. While a vote is open, a "#1" or "#2" in a chat line records
 * one vote per user, and Update counts time against the configured delay. OnVotingFinished then
 * splits the base score by vote share. In multiplayer, MutliMode decides which peer opens and
 * closes votes, and Photon RPCs pass votes and results to the other peers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TwitchController : MonoBehaviour
{
    private static TwitchController _Instance;
    /// <summary>
    /// Lazily resolves the controller: first a scene object named "TwitchController", otherwise an
    /// instance of the Resources prefab of that name, marked to survive scene loads, with its
    /// component cached for later calls.
    /// </summary>
    public static TwitchController Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject controller = GameObject.Find("TwitchController");
                if (!controller)
                {
                    controller = Instantiate(Resources.Load("TwitchController"), Vector3.zero, Quaternion.identity) as GameObject;
                    controller.name = "TwitchController";
                    DontDestroyOnLoad(controller);
                }

                if (controller)
                    _Instance = controller.GetComponent<TwitchController>();
                DontDestroyOnLoad(_Instance);
            }
            return _Instance;
        }
    }


    public void JoinChannel()
    {
        Debug.Log("Twitch.Join Channel: " + GameState.Instance.Data.TwitchChannel);
        Debug.Log("Twitch.Join Login: " + GameState.Instance.Data.TwitchLogin);
        // Logs only whether a token is present, never its value.
        Debug.Log("Twitch.Join OAauth: " + (string.IsNullOrEmpty(GameState.Instance.Data.TwitchOAuth) ? "(empty)" : "(set)"));
        
        TwitchChatClient.singleton.AddChatListener(OnChatMessage);
        // Credentials are assigned before the JoinChannel call below, which is what consumes them.
        TwitchChatClient.singleton.userName = GameState.Instance.Data.TwitchLogin;
        TwitchChatClient.singleton.oAuthPassword = GameState.Instance.Data.TwitchOAuth;

        Debug.Log("Twitch.Join OAauth: " + (string.IsNullOrEmpty(TwitchChatClient.singleton.oAuthPassword) ? "(empty)" : "(set)")); 

        TwitchChatClient.singleton.JoinChannel(GameState.Instance.Data.TwitchChannel);
        TwitchChatClient.singleton.AddServerListener(OnServerMessage);
        TwitchChatClient.singleton.AddChannelJoinedListener(OnChannelJoinedMessage);
    }

    /// <summary>
    /// Tears down the chat connection, then clears the enabled flag and hides the icon just as a
    /// disconnect would.
    /// </summary>
    public void LeaveChannel()
    {
        Cleanup();
        OnLeftOrDisconnected();
    }

    void Cleanup()
    {
        // The farewell is sent before LeaveChannel and Disconnect, while the client is still in
        // the channel.
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_LEAVING_THE_CHANNEL"));
        TwitchChatClient.singleton.LeaveChannel(GameState.Instance.Data.TwitchChannel);
        TwitchChatClient.singleton.RemoveChatListener(OnChatMessage);
        TwitchChatClient.singleton.RemoveServerListener(OnServerMessage);        
		TwitchChatClient.singleton.RemoveChannelJoinedListener(OnChannelJoinedMessage);
        TwitchChatClient.singleton.Disconnect();
    }

    /// <summary>
    /// Callback function for chat messages.
    /// </summary>
    public void OnChatMessage(ref TwitchChatter.TwitchChatMessage msg)
    {
        // Chat outside an open vote is ignored entirely.
        if (!VotingEnabled)
            return;
        
        Debug.LogError("OnChatMessage: " + msg.chatMessagePlainText);


        // Splits on single spaces only: "go #2 now" yields "#2", which parses to a vote for player
        // 2, while "#2," fails to parse and "#3" is out of range; "#01" also parses to 1.
        var texts = msg.chatMessagePlainText.Split(' ');

        for (int i = 0; i < texts.Length; ++i)
        {
            int res;

            // Once a token is accepted the user is in CurrentVotings, so "#1 #2" counts only the
            // first.
            if (texts[i].Length > 0 && texts[i][0] == '#' && !CurrentVotings.ContainsKey(msg.userName) && int.TryParse(texts[i].Substring(1), out res))
            {

                if (res == 1 || res == 2)
                {
                    OnTwitchLocalVote(msg.userName, res);
                }
            }
        }
    }

    /// <summary>
    /// Applies the vote locally, then in MASTER or SLAVE mode sends it by name to the other peers.
    /// </summary>
    private void OnTwitchLocalVote(string userName, int playerIndex)
    {
        OnTwitchVote(userName, playerIndex);

        if (MutliMode != TwitchMutliMode.NONE)
            SceneController.Instance.NetControllerPhotonView.RPC("OnTwitchVote", PhotonTargets.Others, userName, playerIndex);
    }

    public void OnTwitchVote(string userName, int playerIndex)
    {
        Debug.LogError("Voting received! Username[" + userName + "] for player[" + playerIndex + "]");
        // The first vote from a user wins, which also discards a vote that arrives twice from a
        // peer.
        if (CurrentVotings.ContainsKey(userName))
            return;

        CurrentVotings.Add(userName, playerIndex);

        // Index 1 goes to the left column and player one; any other value is treated as player
        // two.
        if (playerIndex == 1)
            VotePanel.Instance.AddEntryLeft(userName, playerIndex);
        else
            VotePanel.Instance.AddEntryRight(userName, playerIndex);

        if (playerIndex == 1)
            ++PlayerOneVotesCount;
        else
            ++PlayerTwoVotesCount;
    }
    
    public void OnWhisper(ref TwitchChatter.TwitchChatMessage msg)
    {
    }

    /// <summary>
    /// Callback function for server messages such as notification of disconnection or error.
    /// </summary>
    public void OnServerMessage(ref TwitchChatter.TwitchServerMessage msg)
    {
        Debug.LogError("Twitch.OnServerMessage: " + msg.rawText);
        // The three error types are checked separately, and only these reach the panel; other
        // server messages are just logged.
        if (msg.type == TwitchChatter.TwitchServerMessage.TwitchServerMessageType.ConnectionError)
        {
            Debug.LogError("Twitch.OnServerMessage: ConnectionError");
            if (TwitchPanel.Instance != null)
                TwitchPanel.Instance.OnConnectionError("Connection Error");
        }

        if (msg.type == TwitchChatter.TwitchServerMessage.TwitchServerMessageType.InvalidOAuthTokenError)
        {
            Debug.LogError("Twitch.OnServerMessage: InvalidOAuthTokenError");
            if (TwitchPanel.Instance != null)
                TwitchPanel.Instance.OnConnectionError("Invalid OAuth Token");
        }

        if (msg.type == TwitchChatter.TwitchServerMessage.TwitchServerMessageType.ImproperlyFormattedCredentialsError)
        {
            Debug.LogError("Twitch.OnServerMessage: ImproperlyFormattedCredentialsError");
            if (TwitchPanel.Instance != null)
                TwitchPanel.Instance.OnConnectionError("Improperly Formatted Credentials");
        }
    }

    public void OnChannelJoinedMessage(string channelName)
    {
        Debug.LogError("Twitch.OnChannelJoinedMessage: " + channelName);
        // Announces the bot in chat and enables Twitch, but forces voting off until a round is
        // started.
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_CHANNEL_JOINED"));
        TwitchPanel.Instance.OnJoined();
        GameSettings.Instance.TwitchEnabled = true;
        VotingEnabled = false;
        TwitchIconCanvas.Instance.Show();
    }

    /// <summary>
    /// Seconds accumulated by Update since DoStartVoting reset it to zero.
    /// </summary>
    private float VotingTimer;

    public enum TwitchMutliMode
    {
        NONE,
        SLAVE,
        MASTER
    };

    /// <summary>
    /// NONE is a single local game, MASTER opens and closes votes and broadcasts them, SLAVE
    /// follows the other peers.
    /// </summary>
    public TwitchMutliMode MutliMode;
    private bool VotingEnabled;
    public Dictionary<string, int> CurrentVotings = new Dictionary<string, int>();
    
    int PlayerOneVotesCount;
    int PlayerTwoVotesCount;

    public void StartVoting()
    {
        // A SLAVE never starts a vote here, so its rounds open only when DoStartVoting is called
        // directly.
        if (MutliMode == TwitchMutliMode.MASTER || MutliMode == TwitchMutliMode.NONE)
        {
            DoStartVoting();

            if (MutliMode == TwitchMutliMode.MASTER)
                SceneController.Instance.NetControllerPhotonView.RPC("OnTwitchVotingStart", PhotonTargets.Others);
        }        
    }

    public void DoStartVoting()
    {
        // All per-round state is reset before VotingEnabled is set, so Update and chat see a fresh
        // round.
        CurrentVotings.Clear();

        VotingTimer = 0;
        VotingEnabled = true;
        PlayerOneVotesCount = 0;
        PlayerTwoVotesCount = 0;
        
        VotePanel.Instance.Clear();
        VotePanel.Instance.Show();

        // The instruction is sent before the started notice, in that order.
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_INSTRUCTION"));
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_VOTING_STARTED"));
    }

    public void OnVotingFinished()
    {
        // Cleared first so Update stops calling this on later frames. A SLAVE only closes its vote
        // here and waits for the scores through the two-argument overload.
        VotingEnabled = false;

        if (MutliMode == TwitchMutliMode.MASTER || MutliMode == TwitchMutliMode.NONE)
        {
            int scoreOne, scoreTwo;

            // The scores are computed once on this peer and the same numbers are sent out, so
            // peers do not each compute their own.
            CalculateScore(out scoreOne, out scoreTwo);
            OnVotingFinished(scoreOne, scoreTwo);

            if (MutliMode == TwitchMutliMode.MASTER)
                SceneController.Instance.NetControllerPhotonView.RPC("OnTwitchVotingFinished", PhotonTargets.Others, scoreOne, scoreTwo);
        }
    }

    public void OnVotingFinished(int scoreOne, int scoreTwo)
    {
        Debug.LogError("OnVotingFinished");

        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_VOTING_FINISHED"));

        VotePanel.Instance.AddNotification(I2.Loc.ScriptLocalization.Get("Twitch/TABLE_VOTING_FINISHED"));

        // Waits two seconds so the finished notice stays visible before the panel hides and the
        // scores go to the game controller.
        LeanTween.delayedCall(2.0f, () =>
        {
            VotePanel.Instance.Hide();
            GameBaseController.Instance.OnTwitchVotingFinished(scoreOne, scoreTwo);
        });
    }

    /// <summary>
    /// Splits TwitchBaseScore by vote share with truncation. With base 100, votes 3:1 give 75 and
    /// 25, and 2:1 give 66 and 33, which sums to 99. With no votes each player gets half, so a base
    /// of 101 gives 50 each.
    /// </summary>
    private void CalculateScore(out int scoreOne, out int scoreTwo)
    {
        float totalVotes = PlayerOneVotesCount + PlayerTwoVotesCount;

        if (totalVotes > 0)
        {
            scoreOne = (int)((GameSettings.Instance.TwitchBaseScore * ((float)PlayerOneVotesCount / totalVotes)));
            scoreTwo = (int)((GameSettings.Instance.TwitchBaseScore * ((float)PlayerTwoVotesCount / totalVotes)));
        }
        else
        {
            scoreOne = (int)(GameSettings.Instance.TwitchBaseScore / 2.0f);
            scoreTwo = (int)(GameSettings.Instance.TwitchBaseScore / 2.0f);
        }
    }

    public void OnLeftOrDisconnected()
    {
        GameSettings.Instance.TwitchEnabled = false;
        TwitchIconCanvas.Instance.Hide();
    }

    void Update()
    {
        if (VotingEnabled)
        {
            // Time.deltaTime makes TwitchDelay a duration in seconds, independent of frame rate.
            VotingTimer += Time.deltaTime;

            if (VotingTimer >= GameState.Instance.Data.TwitchDelay)
            {
                OnVotingFinished();
            }
        }
    }

    public void SendChatMessage(string message)
    {
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, message);
    }

    public void OnPrepareGame()
    {
        // A multiplayer game with no mode chosen yet becomes MASTER; a mode already set by
        // OnRemoteTwitch is kept.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && MutliMode == TwitchMutliMode.NONE)
        {
            MutliMode = TwitchMutliMode.MASTER;
        }
    }

    public void OnSceneCleanUp()
    {
        // Returns to single-game state so the next scene starts without remote voting.
        GameSettings.Instance.RemoteTwitch = false;
        MutliMode = TwitchMutliMode.NONE;
    }

    public void OnRemoteTwitch()
    {
        // With Twitch on locally, the Photon master client becomes MASTER and the other peers
        // SLAVE; without it this peer is always SLAVE.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            GameSettings.Instance.RemoteTwitch = true;

            if (GameSettings.Instance.TwitchEnabled)
                MutliMode = PhotonNetwork.isMasterClient ? TwitchMutliMode.MASTER : TwitchMutliMode.SLAVE;
            else
                MutliMode = TwitchMutliMode.SLAVE;
        }
        else
        {
            Debug.Log("OnRemoteTwitch received while not playing multiplayer mode");
        }
    }
}
