using UnityEngine;
using UnityEngine.UI;

// The root canvas of a scene: its shared confirm box and button skins, and in a match the pause menu. Escape, or
// the stage's pause button, pauses the match; a pause stops its time (the timer, the tweens, the AI's wait and the
// sentences) and its animators, and Resume goes on. Quit asks, then leaves the match for the menu.
public class CanvasController : MonoBehaviour
{
	public static CanvasController Instance;

	public Canvas MyCanvas;
	public Button ResumeButton;
	public ConfirmBox ConfirmBox;
	public GameObject Menu;
	public Sprite GentelmanButton;
	public Sprite GentelmanButtonDisabled;
	public Sprite GentelmanButtonHighlighted;
	public Sprite GentelmanButtonPressed;

	private void Awake()
	{
		Instance = this;
	}

	private void Update()
	{
		if (!SceneController.Instance || !GameBaseController.Instance.IsDuringGame())
			return;

		if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
		{
			OSInputController.Instance.UpdateEscape();
			if (!GameSettings.TryCloseConfirmBox())
			{
				if (GameBaseController.Instance.Paused)
					OnResume();
				else
					OnPause();
			}
		}
	}

	public void OnPause()
	{
		GameBaseController.Instance.Paused = true;
		Time.timeScale = 0f;
		Timer.Instance.Pause();
		OSAnimationManager.Instance.Pause();
		Menu.SetActive(true);
		ResumeButton.Select();
	}

	public void OnResume()
	{
		ConfirmBox.gameObject.SetActive(false);
		Menu.SetActive(false);
		OSAnimationManager.Instance.Resume();
		Timer.Instance.Resume();
		Time.timeScale = 1f;
		GameBaseController.Instance.Paused = false;
	}

	public void OnQuit()
	{
		ConfirmBox.gameObject.SetActive(true);
	}

	// Online, leaving abandons the match: the opponent hears of it, and the player leaves Photon.
	public void OnQuitAccepted()
	{
		Time.timeScale = 1f;
		SoundManager.Instance.StopSceneAmbience();
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			GameBaseController.Instance.OnAbandoned(true);
			GameSettings.Instance.DestroyNetController();
			OSNetController.Get().Disconnect();
		}
		GameState.Instance.Save();
		GameSettings.Instance.LoadScene("menu", true);
	}
}
