using UnityEngine;

// The main menu: StartController's start, handlers and fades, with the splash, the menu's states and its quit box.
public class NewStartController : StartController
{
	public static NewStartController Instance;

	public static bool WasSplashScreen;

	public ConfirmBox ConfirmBox;

	private bool ShowsSplash;

	private void Awake()
	{
		base.Awake();
		Instance = this;
		ShowsSplash = !WasSplashScreen;
	}

	// The menu shows once the splash has ended, or once faded in when the splash was shown before; the credits instead
	// after the campaign that unlocked the last gentleman.
	public void Ini()
	{
		MainMenuMusic.Get();
		MainMenuButtonPanel.Get().SwitchState(GameSettings.Instance.IsShowingCreditsAfterLastUnlock ? MainMenuButtonPanel.MenuState.CREDITS : MainMenuButtonPanel.MenuState.MENUSTARTED);
		GameSettings.Instance.IsShowingCreditsAfterLastUnlock = false;
	}

	private void Update()
	{
		base.Update();

		if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
		{
			OSInputController.Instance.UpdateEscape();
			if (!GameSettings.TryCloseConfirmBox())
			{
				if (MainMenuButtonPanel.Get().State == MainMenuButtonPanel.MenuState.MENUSTARTED)
				{
					OnQuit();
				}
				else
				{
					MainMenuButtonPanel.Get().SwitchState(MainMenuButtonPanel.MenuState.MENUSTARTED);
				}
			}
		}
	}

	public override void OnFadedIn()
	{
		base.OnFadedIn();

		if (!ShowsSplash)
		{
			Ini();
		}
	}

	// The play entries lead to the selection (or straight to the tutorial's stage, or the workshop), not to StartController's scenes by build index.
	public override void OnFadedOut()
	{
		GameSettings.Instance.StartWithFadeIn = true;
		if (GameSettings.Instance.IsTutorial())
		{
			GameSettings.Instance.LoadScene(GameSettings.Instance.TutorialSceneId);
		}
		else if (GameSettings.Instance.GameType == GameSettings.EGameType.WORKSHOP)
		{
			GameSettings.Instance.LoadScene("workshop_main_menu");
		}
		else
		{
			GameSettings.Instance.LoadScene("newselection");
		}
	}

	public void OnStoryMode()
	{
		GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.STORY;
		OnPlaySinglePlayer();
	}

	public void OnQuickPlay()
	{
		GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
		OnPlaySinglePlayer();
	}

	public void OnTutorial()
	{
		GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC;
		GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.TutorialGentelmanOneID);
		GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.TutorialGentelmanTwoID);
		GameSettings.Instance.SceneId = GameSettings.Instance.TutorialSceneId;
		OnPlaySinglePlayer();
	}

	public void OnPlayOnline()
	{
		GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
		CameraController.FadeOut();
	}

	public void OnWorkshop()
	{
		GameSettings.Instance.GameType = GameSettings.EGameType.WORKSHOP;
		CameraController.FadeOut();
	}

	public void OnQuit()
	{
		ConfirmBox.gameObject.SetActive(true);
	}
}
