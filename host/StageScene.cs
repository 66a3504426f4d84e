// The stages of the duel (one scene a SceneList row, all alike here) and the result scene.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	const int CloudSize = 12;
	static readonly AnimationCurve Linear = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

	static void RegisterStages()
	{
		foreach (Google2u.SceneListRow row in Google2u.SceneList.Instance.Rows)
		{
			string id = Google2u.SceneList.Instance.rowNames[Google2u.SceneList.Instance.Rows.IndexOf(row)];
			Engine.RegisterScene(row._UnitySceneName, () => Stage(id));
		}
		Engine.RegisterScene("winlose", WinLose);
	}

	// The match's controller for the kind of match, the two gentlemen with their cards and bubbles, the cloud, the timer,
	// the intro, outro, fail and tutorial. The controller comes first: the cards ask it for the players as they wake.
	static void Stage(string sceneId)
	{
		Singletons();
		Basics();
		Type kind = GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER ? typeof(LocalMultiplayerGameController) : typeof(SinglePlayerGameController);
		GameBaseController controller = new GameObject("GameController", kind).GetComponent<GameBaseController>();
		foreach (string field in new[] { "_TestGrammarAtomsContainer", "LeftPortraitPanel", "RightPortraitPanel" })
			Engine.None(controller, field);
		GameObject canvas = SceneCanvas();
		SceneController scene = Ui<SceneController>(canvas, "SceneController");
		scene.SceneName = sceneId;
		scene.TestClips = new[] { new AudioClip { name = "TestClip" } };
		scene.Fail = Ui<Fail>(canvas, "Fail", false);
		scene.Fail.gameObject.AddComponent<AudioSource>();
		scene.Intro = Ui<Intro>(canvas, "Intro");
		scene.Outro = Ui<Outro>(canvas, "Outro");
		scene.Tutorial = Ui<Tutorial>(canvas, "Tutorial", false);
		Ui<Text>(canvas, "Timer").gameObject.AddComponent<AudioSource>().gameObject.AddComponent<Timer>();
		Ui<Text>(Ui<HintsController>(canvas, "Hints").gameObject, "HintText");

		Cloud cloud = Ui<Cloud>(canvas, "Cloud");
		Engine.None(cloud, "Selected");
		cloud.SlideCurve = Linear;
		cloud.CloudButtons = new CloudButton[CloudSize];
		for (int i = 0; i < CloudSize; i++)
		{
			int index = i;
			cloud.CloudButtons[i] = AtomButton<CloudButton>(cloud.gameObject, "Cloud" + i);
			cloud.CloudButtons[i].onClick.AddListener(() => cloud.OnCloudButton(index));
		}

		SentenceUIController sentences = Ui<SentenceUIController>(canvas, "Sentences");
		sentences.ExpandingCurve = sentences.MiddleCurve = sentences.MiddleNotifyCurve = sentences.MiddleHitCurve = Linear;
		sentences.HittingCurve = sentences.HitedCurve = sentences.NotifyCurve = Linear;
		controller.Players = scene.Players = new[] { Person(canvas, sentences, "Left", 0), Person(canvas, sentences, "Right", 1) };
		sentences.Left = controller.Players[0].SentenceUI;
		sentences.Right = controller.Players[1].SentenceUI;
		scene.Indicators = new[] { Turn(canvas, "LeftTurn"), Turn(canvas, "RightTurn") };
	}

	// A gentleman: his figure, name and health, his bubble, his side notes and his cards (comeback, pass, tea, a hand of two).
	static PersonController Person(GameObject canvas, SentenceUIController sentences, string side, int index)
	{
		PersonController person = Ui<PersonController>(canvas, side + "Gentelman");
		person.Index = index;
		person.GentelmanImage = Ui<Image>(person.gameObject, side + "Figure");
		person.Animator = person.GentelmanImage.gameObject.AddComponent<OSGentelmanAnimator>();
		person.NameText = Ui<Text>(person.gameObject, side + "Name");
		person.HPText = Ui<Text>(person.gameObject, side + "HP");
		person.MyLogPanel = Ui<LogPanel>(person.gameObject, side + "LogPanel");
		person.MyLogPanel.Text = Ui<Text>(person.MyLogPanel.gameObject, side + "Log");

		person.SentenceUI = Ui<SentenceUI>(sentences.gameObject, side + "Sentence");
		person.SentenceUI.GentelmanController = person;
		Ui<Image>(person.SentenceUI.gameObject, side + "Bubble");
		Ui<Text>(Ui<Mask>(person.SentenceUI.gameObject, side + "Clipper").gameObject, side + "SentenceText");

		person.SideNotifierUI = Ui<SideNotifierUIController>(person.gameObject, side + "Notes");
		person.SideNotifierUI.VulnerabilityCurve = Linear;
		for (int i = 0; i < 2; i++)
			person.SideNotifierUI.Notifiers.Add(Ui<Text>(person.SideNotifierUI.gameObject, side + "Note" + i, false).gameObject.AddComponent<SideNotifierUI>());

		CardsUI cards = person.CardsUI = Ui<CardsUI>(person.gameObject, side + "Cards");
		cards.IsLeft = index == 0;
		cards.Comeback = Ui<RectTransform>(cards.gameObject, side + "Comeback");
		person.MyComebackPanel = cards.Comeback.gameObject.AddComponent<ComebackPanel>();
		person.MyComebackPanel.MainButton = Label(Ui<Button>(cards.Comeback.gameObject, side + "ComebackButton"), "Comeback");
		for (int i = 0; i < Atom.ComebackTypesCount; i++)
			person.MyComebackPanel.LoadBarDataList.Add(new ComebackPanel.LoadBarData());
		GentelmanButton pass = Label(Ui<GentelmanButton>(cards.gameObject, side + "Pass"), "Pass");
		pass.onClick.AddListener(() => person.OnPassed(true));
		cards.Pass = (RectTransform)pass.transform;
		cards.HandAndTea = Ui<RectTransform>(cards.gameObject, side + "HandAndTea");
		GentelmanButton tea = Label(Ui<GentelmanButton>(cards.HandAndTea.gameObject, side + "Tea"), "Tea");
		tea.onClick.AddListener(person.OnTeaButton);
		cards.Tea = (RectTransform)tea.transform;
		cards.Hand = (RectTransform)Ui<GentelmanButton>(cards.HandAndTea.gameObject, "Hand").transform;
		cards.HandButtons = person.Hand = new HandButton[2];
		for (int i = 0; i < 2; i++)
		{
			int button = i;
			person.Hand[i] = AtomButton<HandButton>(cards.HandAndTea.gameObject, side + "Hand" + i);
			person.Hand[i].onClick.AddListener(() => person.OnHandButton(button));
		}
		return person;
	}

	// An atom's button: its atom and its label.
	static T AtomButton<T>(GameObject parent, string name) where T : AtomButton
	{
		T button = Ui<T>(parent, name);
		button.Button = button;
		button.AtomHolder = button.gameObject.AddComponent<AtomHolder>();
		button.gameObject.AddComponent<Image>();
		button.LabelText = Ui<Text>(button.gameObject, name + "Label");
		return button;
	}

	static GameObject Turn(GameObject canvas, string name)
	{
		Text turn = Ui<Text>(canvas, name, false);
		turn.text = "YOUR TURN";
		return turn.gameObject;
	}

	// The result, and where to go from it.
	static void WinLose()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		WinLoseController result = Ui<WinLoseController>(canvas, "WinLose");
		Engine.None(result, "LeftPortraitPanel");
		Engine.None(result, "RightPortraitPanel");
		result.ResultText = Ui<Text>(result.gameObject, "Result");
		Label(Ui<Button>(result.gameObject, "Rematch"), "Rematch").onClick.AddListener(result.OnRematch);
		Label(Ui<Button>(result.gameObject, "ChangeScene"), "Another stage").onClick.AddListener(result.OnChangeScene);
		Label(Ui<Button>(result.gameObject, "Back"), "Back").onClick.AddListener(result.OnBack);
	}
}
