using UnityEngine;

// The workshop's menu ("workshop_main_menu"): its entries lead to the selection of the mod to create or edit, to the
// selection of a match that tests the mods (GameType WORKSHOP, whose Back returns here), and back to the main menu.
public class SteamWorkshopButtonPanel : GameController
{
	public static SteamWorkshopButtonPanel SteamWorkshopButtonPanelInstance;

	public GameObject MainPanel;

	public WorkshopSelectionController Selection;

	private string NextScene;

	private new void Awake()
	{
		base.Awake();
		SteamWorkshopButtonPanelInstance = this;
		MainMenuMusic.Get();
	}

	private void Start()
	{
		CameraController.SetFadeInProgress(0f, true);
		CameraController.FadeIn();
	}

	public void OnCreateOrEdit()
	{
		ShowSelection(true);
	}

	public void ShowSelection(bool show)
	{
		MainPanel.SetActive(!show);
		Selection.gameObject.SetActive(show);
	}

	public void OnTestMod()
	{
		LoadScene("newselection");
	}

	public void OnBack()
	{
		LoadScene("menu");
	}

	public void LoadScene(string scene)
	{
		NextScene = scene;
		CameraController.FadeOut();
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene(NextScene);
	}
}
