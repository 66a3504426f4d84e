/*
 * Drives the start menu: it fades in on start, quits on Escape and routes the menu buttons. The
 * single-player and local-multiplayer buttons set GameType and start one fade-out. When the fade
 * ends, OnFadedOut loads scene 1 for those types and scene 2 for any other type. The online
 * multiplayer buttons only swap panels, and a toggle flips NewGrammarIteration between 0 and 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Google2u;

public class StartController : GameController
{
	public GameObject MainPanel;

	public GameObject MultiPanel;

	public GameObject MultiCreatePrivatePanel;
	public InputField CreatePrivateRoomInputField;

	public GameObject MultiJoinPrivatePanel;
	public InputField JoinPrivateRoomInputField;

	public Button JoinRandomRoom;
	public Button CreatePrivateRoom;
	public Button JoinPrivateRoom;
	public Button Create;
	public Button Join;

	public Button PlaySingleplayer;
	public Button PlayLocalMutliplayer;

	public Text NewGrammarText;

	/// <summary>
	/// Makes sure repeated clicks start only one fade-out and cannot change GameType while the
	/// screen fades; it is cleared again in Start.
	/// </summary>
	private bool FadingOut;

	void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		CameraController.SetFadeInProgress(0f, true);
		FadingOut = false;
		// Each visit to the menu resets the grammar iteration to 0.
		GameSettings.Instance.NewGrammarIteration = 0;
		CameraController.FadeIn();
	}

	void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
			return;
		}
	}
	
	public override void OnFadedIn()
	{
		base.OnFadedIn();
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();

		if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER || GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
		{
			SceneManager.LoadScene(1);
		} else
		{
			GameSettings.Instance.SetGentelmanOneId("Shopkeeper", string.Empty);
			GameSettings.Instance.SetGentelmanOneId("Wizard", string.Empty);
			SceneManager.LoadScene(2);
		}
	}

	public void OnPlaySinglePlayer()
	{
		// The button is disabled before the guard is checked, so it stays disabled even when a
		// fade was already running.
		PlaySingleplayer.interactable = false;
		print("OnPlaySinglePlayer");
		if (!FadingOut)
		{
			GameSettings.Instance.GameType = GameSettings.EGameType.SINGLEPLAYER;
			FadingOut = true;
			CameraController.FadeOut();
		}
	}

	public void OnPlayLocalMultiPlayer()
	{
		PlayLocalMutliplayer.interactable = false;
		print("OnPlayLocalMultiPlayer");
		if (!FadingOut)
		{
			GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
			FadingOut = true;
			CameraController.FadeOut();
		}
	}

	/// <summary>
	/// Does not fade or set FadingOut; it only switches from the main panel to the multiplayer
	/// panel.
	/// </summary>
	public void OnPlayMultiPlayer()
	{
		print("OnPlayMultiPlayer");
		if (!FadingOut)
		{
			GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
			MainPanel.SetActive(false);
			MultiPanel.SetActive(true);
		}
	}

	public void OnShowCreatePrivateRoomPanel()
	{
		MultiPanel.SetActive(false);
		MultiCreatePrivatePanel.SetActive(true);
	}

	public void OnShowJoinPrivateRoomPanel()
	{
		MultiPanel.SetActive(false);
		MultiJoinPrivatePanel.SetActive(true);
	}

	public void OnNewGrammar()
	{
		// Acts as a toggle: 1 becomes 0, and any other value becomes 1.
		if (GameSettings.Instance.NewGrammarIteration == 1)
		{
			GameSettings.Instance.NewGrammarIteration = 0;
		} else
		{
			GameSettings.Instance.NewGrammarIteration = 1;
		}

		NewGrammarText.text = "New Grammar Iteration: " + GameSettings.Instance.NewGrammarIteration;
	}
}
