using Google2u;
using UnityEngine;
using UnityEngine.UI;

// The campaign's stage before its duel ("singlemodeinfo"): the stage that the gentleman has reached, his opponent, the
// scene and the three conditions; and after it ("singlemodefinished"): the conditions met, the parrots collected and what
// they unlocked, then the next stage, a replay or the menu. MultiModeInfoController is its online twin.
public class SingleModeInfoController : GameController
{
	public static SingleModeInfoController Instance;

	public Text Label;
	public Text OpponentText;
	public Text SceneText;
	public Text[] Conditions;
	public Text ResultText;
	public Text ContinueText;

	private bool Finished;
	private string ContinueScene;
	private string NextScene;

	private new void Awake()
	{
		base.Awake();
		Instance = this;
		MainMenuMusic.Get();
	}

	private void Start()
	{
		CameraController.GameController = this;
		CameraController.SetFadeInProgress(0f, true);
		CameraController.FadeIn();

		string gentelmanId = GameSettings.Instance.GetGentelmanOneId(true);
		Finished = Application.loadedLevelName == "singlemodefinished";
		if (!Finished)
		{
			GameSettings.Instance.FreshFinishedConditionsInLastGame = 0;
			GameState.Instance.SetupScene(Mathf.Min(GameState.Instance.GetCurrentStage(gentelmanId), SingleMode.Instance.Rows.Count - 1));
		}
		int stageIndex = GameSettings.Instance.CurrentCampaignStageIndex;
		GameState.GameData.StageData stage = GameSettings.Instance.CurrentCampaignStage;
		GameState.Instance.CheckCanCollectNewReward(stageIndex, false);

		Label.text = "Stage " + (stageIndex + 1) + " of " + SingleMode.Instance.Rows.Count;
		OpponentText.text = GentelmenListManager.GetGentelmanDesc(GameSettings.Instance.GetGentelmanTwoId())._Name;
		SceneText.text = SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._Name;
		for (int i = 0; i < Conditions.Length && i < GameState.Instance.ConditionsTexts.Count; i++)
		{
			string mark = stage.FreshFinishedConditions.Contains(i) ? "NEW " : stage.FinishedConditions.Contains(i) ? "[x] " : "[ ] ";
			Conditions[i].text = mark + GameState.Instance.ConditionsTexts[i];
		}

		ContinueText.text = "Start";
		if (Finished)
		{
			bool won = GameState.Instance.LastGameStats.TotalWins > 0;
			ResultText.text = (won ? "You win!" : "You lose!") + " Parrots collected: " + GameSettings.Instance.FreshFinishedConditionsInLastGame;
			foreach (string id in GameState.Instance.Data.NewUnlocks.List)
			{
				ResultText.text += "\nUnlocked: " + (GameState.Instance.IsGentelmanUnlocked(id) ? GentelmenListManager.GetGentelmanDesc(id)._Name : SceneList.Instance.GetRow(id)._Name);
			}
			ContinueScene = won && GameState.Instance.IsCareerCompleted(gentelmanId) ? "menu" : "singlemodeinfo";
			ContinueText.text = !won ? "Replay" : ContinueScene == "menu" ? "Menu" : "Next stage";
			stage.FreshFinishedConditions.Clear();
			GameState.Instance.Save();

			// The credits follow the campaign whose end unlocked the last gentleman.
			if (!GameState.Instance.IsNewUnlock(GameSettings.Instance.ShowCreditsAfterUnlockGentelmanID))
			{
				GameSettings.Instance.IsShowingCreditsAfterLastUnlock = false;
			}
		}
	}

	// Before the duel its stage loads; after it, the campaign goes on (the stage it has reached), or ends in the menu.
	public void OnContinue()
	{
		if (!Finished)
		{
			LoadingScreen.Instance.ShowLoadingScreen = true;
		}
		NextScene = ContinueScene;
		CameraController.FadeOut();
	}

	public void OnBack()
	{
		NextScene = Finished ? "menu" : "newselection";
		CameraController.FadeOut();
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();
		if (NextScene == null)
		{
			MainMenuMusic.Get().Destroy();
			GameState.Instance.LoadScene();
			return;
		}
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene(NextScene, true);
	}
}
