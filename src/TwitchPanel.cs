/*
 * Settings panel for a Twitch channel: it loads the saved channel, login, token and delay into its
 * inputs, lets the user join or leave, and shows the results reported back through its public
 * callbacks. Joined and TryingToJoin form its state; Refresh locks the inputs and relabels the
 * button while either is set, and the other menu buttons stay disabled while a join is pending.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

public class TwitchPanel : MonoBehaviour
{
    public static TwitchPanel Instance;
    public TwitchSlider DelaySlider;
    public TwitchInput Channel;
    public TwitchInput Login;
    public TwitchInput OAuth;
    public Text EnableButtonText;
    public Text Message;
    public Button ToggleButton;

    public bool Joined = false;
    bool TryingToJoin = false;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Channel.text = GameState.Instance.Data.TwitchChannel;
        Login.text = GameState.Instance.Data.TwitchLogin;
        OAuth.text = GameState.Instance.Data.TwitchOAuth;
        // The slider holds a fraction of TwitchSlider.MaxValue, so a saved delay of 30 with the
        // maximum of 60 sets 0.5.
        DelaySlider.Slider.value = (float)GameState.Instance.Data.TwitchDelay / (float)TwitchSlider.MaxValue;
        Joined = GameSettings.Instance.TwitchEnabled;
        TryingToJoin = false;
        Refresh();
    }

    void Update()
    {
        if (ToggleButton)
        {
            bool enable = true;
            // Joining needs all three fields filled; the button stays off while any is empty.
            if (Channel.text.Length < 1 ||
                Login.text.Length < 1 ||
                OAuth.text.Length < 1)
            {
                enable = false;
            }
            if (enable != ToggleButton.interactable)
            {
                ToggleButton.interactable = enable;
            }
        }
    }

    public void ToggleJoin()
    {
        // Leaving a joined channel and cancelling a pending join do the same work; pressing while
        // idle starts a new join.
        if (Joined)
        {
            TwitchController.Instance.LeaveChannel();
            Joined = false;
            TryingToJoin = false;
            Message.text = ScriptLocalization.Get("Twitch/SETTINGS_CHANNEL_LEFT");
        }
        else if (TryingToJoin)
        {
            TwitchController.Instance.LeaveChannel();
            Joined = false;
            TryingToJoin = false;
            Message.text = ScriptLocalization.Get("Twitch/SETTINGS_CHANNEL_LEFT");
        }
        else
        {
            TryingToJoin = true;
            Message.text = ScriptLocalization.Get("Twitch/SETTINGS_JOINING CHANNEL");
        }

        Refresh();

        // The entered values are written to the game state before JoinChannel is called.
        if (TryingToJoin)
        {
            Save();
            TwitchController.Instance.JoinChannel();
        }

        VerticalButtonPanel.Instance.EnableButtons(!TryingToJoin);
    }

    private void Refresh()
    {
        Channel.interactable = !Joined && !TryingToJoin;
        Login.interactable = !Joined && !TryingToJoin;
        OAuth.interactable = !Joined && !TryingToJoin;
        EnableButtonText.text = !Joined && !TryingToJoin ? ScriptLocalization.Get("Twitch/SETTINGS_JOIN_CHANNEL") : ScriptLocalization.Get("Twitch/SETTINGS_LEAVE_CHANNEL");
    }

    public void Save()
    {
        GameState.Instance.Data.TwitchChannel = Channel.text;
        GameState.Instance.Data.TwitchLogin = Login.text;
        GameState.Instance.Data.TwitchOAuth = OAuth.text;
        GameState.Instance.Data.TwitchDelay = DelaySlider.DelayValue;
    }

    /// <summary>
    /// Completes a pending join: clears TryingToJoin, marks the channel joined and turns the other
    /// menu buttons back on.
    /// </summary>
    public void OnJoined()
    {
        TryingToJoin = false;
        Joined = true;
        Message.text = ScriptLocalization.Get("Twitch/SETTINGS_CHANNEL_JOINED");
        EnableButtonText.text = ScriptLocalization.Get("Twitch/SETTINGS_LEAVE_CHANNEL");
        VerticalButtonPanel.Instance.EnableButtons(true);
    }

    public void OnTimeout()
    {
    }

    public void OnConnectionError(string msg)
    {
        Message.text = msg;
    }
}
