/*
 * Drives the main menu through SwitchState. SwitchState shows the one of the three panels that
 * matches the state, while CREDITS and LOADING show none of them. The credits screen is activated
 * for CREDITS and faded out when any other state is chosen. Editing the name saves it to GameState
 * and rebuilds the description text.
 */
using System;
using UnityEngine;

// The main menu's states: each shows its panel, and the player's name with the online ranking stays on top.
public class MainMenuButtonPanel : MonoBehaviour
{
	public enum MenuState { MENUSTARTED, OPTIONS, TWITCH, CREDITS, LOADING }

	public static MainMenuButtonPanel MainMenuButtonPanelInstance;

	public static MainMenuButtonPanel Get()
	{
		return MainMenuButtonPanelInstance;
	}

	public GameObject MainPanel;
	public GameObject OptionsPanel;
	public GameObject TwitchPanel;
	public CreditsScreen Credits;
	public MainMenuInput PlayerNameInput;
	public MainMenuLabel PlayerDesc;

	public MenuState State { get; private set; }

	private void Awake()
	{
		MainMenuButtonPanelInstance = this;
	}

	private void Start()
	{
		PlayerNameInput.text = GameState.Instance.Data.MultiNickName;
		PlayerNameInput.onEndEdit.AddListener(OnPlayerNameEdited);
		UpdatePlayerDescScoreText();
	}

	private void Update()
	{
		// Once the credits screen deactivates itself, the menu returns to its main state.
		if (State == MenuState.CREDITS && !Credits.gameObject.GetActive())
		{
			SwitchState(MenuState.MENUSTARTED);
		}
	}

	public void SwitchState(MenuState state, Action onSwitched = null)
	{
		State = state;
		MainPanel.SetActive(state == MenuState.MENUSTARTED);
		OptionsPanel.SetActive(state == MenuState.OPTIONS);
		TwitchPanel.SetActive(state == MenuState.TWITCH);
		if (state == MenuState.CREDITS)
		{
			Credits.gameObject.SetActive(true);
		}
		else if (Credits.gameObject.GetActive())
		{
			// Fades out rather than hiding at once.
			Credits.FadeOut();
		}

		if (onSwitched != null)
		{
			// Runs after the panels are switched.
			onSwitched();
		}
	}

	private void OnPlayerNameEdited(string playerName)
	{
		GameState.Instance.SetPlayerName(playerName);
		UpdatePlayerDescScoreText();
	}

	public void UpdatePlayerDescScoreText()
	{
		// Shows the nickname, with the rank text from GameState on a second line.
		PlayerDesc.SetText(GameState.Instance.Data.MultiNickName + "\n" + GameState.Instance.GetNewTextForRankPlce(true));
	}
}
