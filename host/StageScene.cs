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

	// The match's controller for the kind of match (online, the master's on the room's master client), the two gentlemen
	// with their cards and bubbles, the cloud, the timer, the intro, outro, fail and tutorial, the Twitch votes and the
	// stage's decorations. The controller comes first: the cards ask it for the players as they wake.
	static void Stage(string sceneId)
	{
		Singletons();
		Basics();
		Type kind = GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER ? typeof(LocalMultiplayerGameController)
			: GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER ? typeof(SinglePlayerGameController)
			: PhotonNetwork.isMasterClient ? typeof(MultiMasterGameController) : typeof(MultiSlaveGameController);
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
		scene.Tutorial.Tutorial1 = Ui<Text>(scene.Tutorial.gameObject, "Tutorial1", false).gameObject;
		scene.Tutorial.Tutorial1.GetComponent<Text>().text = "Build an insult from the atoms of the cloud and of your hand, in an order the grammar allows; a finisher ends it. Click to go on.";
		scene.Tutorial.Tutorial2 = Ui<Text>(scene.Tutorial.gameObject, "Tutorial2", false).gameObject;
		scene.Tutorial.Tutorial2.GetComponent<Text>().text = "When both have spoken, each insult hurts the other by its points. Pass stops your sentence where it is, Tea gives you a new hand once a round. Click to play.";
		Ui<Text>(canvas, "Timer").gameObject.AddComponent<AudioSource>().gameObject.AddComponent<Timer>();
		Ui<Text>(Ui<HintsController>(canvas, "Hints").gameObject, "HintText");
		Label(Ui<Button>(canvas, "Pause"), "Pause").onClick.AddListener(canvas.GetComponent<CanvasController>().OnPause);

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
		VotePanel votes = Ui<VotePanel>(canvas, "VotePanel");
		votes.Panel = Ui<RectTransform>(votes.gameObject, "Votes", false).gameObject;
		Ui<Text>(votes.Panel, "VotesTitle").text = "Twitch chat votes: #1 for the left, #2 for the right";
		votes.LeftEntries = Ui<Text>(votes.Panel, "LeftVotes");
		votes.RightEntries = Ui<Text>(votes.Panel, "RightVotes");
		votes.Notification = Ui<Text>(votes.Panel, "VotesNews");
		canvas.GetComponent<CanvasController>().Menu.transform.SetAsLastSibling();
		Decorations(sceneId);
	}

	// The stage's own animators, sprites of its world beside the canvas: what each one's code moves, its blank clips, delays
	// and the stage's sounds that it plays. Left out: TrainBackground, TrainPoles and TrainSuitcases (the view from inside a
	// moving train; West World's train passes by outside), LakeClouds, LakeGrass, HeavenClouds and OSPetstoreMonsterAnimator:
	// no stage is a train, a lake, heaven or a pet store.
	static void Decorations(string sceneId)
	{
		switch (sceneId)
		{
			case "WestWorld":
				// The clock's hands (the wiring makes them), the train riding by with its sound, the tumbleweed rolling across
				// while its sprite bounces over its shadow.
				Decor<OSWestStageClockAnimator>();
				OSWestStageTrainAnimator train = Decor<OSWestStageTrainAnimator>();
				train.SpriteToAnimate = Decor<SpriteRenderer>(train.gameObject, "Train");
				train.IdleClip = Clip(train.gameObject, "TrainIdle");
				train.AudioClipName = "Train";
				OSWestStageTumbleWeedAnimator weed = Decor<OSWestStageTumbleWeedAnimator>();
				weed.TargetObject = Decor<Transform>(weed.gameObject, "TumbleWeed").gameObject;
				weed.SpriteToAnimate = Decor<SpriteRenderer>(weed.TargetObject, "Weed");
				weed.TargetShadow = Decor<SpriteRenderer>(weed.TargetObject, "Shadow");
				weed.IdleClip = Clip(weed.gameObject, "TumbleWeedIdle");
				break;
			case "NursingHome":
				// A resident walking to and fro (none dies here), a window's light going on and off, the heart monitor's line and ping.
				OSNursingStagePersonAnimator resident = Decor<OSNursingStagePersonAnimator>();
				resident.StartPos = new Vector3(-10f, 0f, 0f);
				resident.EndPos = new Vector3(10f, 0f, 0f);
				Engine.None(resident, "DieGameObjectToControll");
				OSNursingStageWindowAnimator1 window = Decor<OSNursingStageWindowAnimator1>();
				window.MinDelayWhenOn = window.MinDelayWhenOff = 3f;
				window.MaxDelayWhenOn = window.MaxDelayWhenOff = 8f;
				HospitalEKG ekg = Decor<HospitalEKG>();
				ekg.TimeThreshold = 2f;
				ekg.gameObject.AddComponent<SpriteRenderer>();
				Decor<HospitalPing>().gameObject.AddComponent<SpriteRenderer>();
				break;
			case "Money":
				// Blinks on the gold, one at a time: each sprite in the container plays the blink clip once.
				OSMoneyStageBlinkAnimator blinks = Decor<OSMoneyStageBlinkAnimator>();
				blinks.BlinksContainer = Decor<Transform>(blinks.gameObject, "Blinks");
				for (int i = 0; i < 3; i++)
					Decor<SpriteRenderer>(blinks.BlinksContainer.gameObject, "Blink" + i);
				blinks.IdleClip = Clip(blinks.gameObject, "Blink");
				blinks.MinDelay = 1f;
				blinks.MaxDelay = 3f;
				break;
			case "GreenScreen":
				// The screen behind the gentlemen, flickering and changing its picture with the stage's sound. Its swap animator,
				// which its code never uses, stays None: a wired one would play an empty clip.
				GreenScreenAnimator screen = Decor<GreenScreenAnimator>();
				screen.gameObject.AddComponent<SpriteRenderer>();
				Engine.None(screen, "ScreenImageSwapAnimator");
				screen.FrameChangeAudioClipName = "ScreenChange";
				for (int i = 0; i < 3; i++)
					screen.FrameSprites.Add(new GreenScreenAnimator.FrameData());
				break;
			case "Cemetery":
				// The moon's face, coming and going, turned towards the gentleman who speaks.
				OSZombieStageMoonAnimator moon = Decor<OSZombieStageMoonAnimator>();
				moon.DefaultActive = true;
				moon.MinDelayWhenOn = moon.MinDelayWhenOff = 3f;
				moon.MaxDelayWhenOn = moon.MaxDelayWhenOff = 8f;
				break;
			case "Gladiators":
				// A banner over each gentleman: one object a kind of banner, the one of his moment shown.
				for (int index = 0; index < 2; index++)
				{
					GladiatorsBannerAnimator banner = Decor<GladiatorsBannerAnimator>(null, (index == 0 ? "Left" : "Right") + "GladiatorsBannerAnimator");
					banner.PlayerIndex = index;
					for (var type = GladiatorsBannerAnimator.BannerType.Kill; type < GladiatorsBannerAnimator.BannerType.None; type++)
						banner.BannerSets.Add(new GladiatorsBannerAnimator.BannerSet { BannerType = type, ActiveObject = Decor<Transform>(banner.gameObject, type.ToString()).gameObject });
				}
				break;
		}
	}

	// A decoration: an object of the stage's world (no RectTransform), named after its class unless named otherwise.
	static T Decor<T>(GameObject parent = null, string name = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		if (parent)
			go.transform.SetParent(parent.transform, false);
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	// A scene animator's clip, named by its object: blank frames (the wiring gives each a placeholder sprite) that advance.
	static OSSceneAnimationClip Clip(GameObject parent, string name)
	{
		OSSceneAnimationClip clip = Decor<OSSceneAnimationClip>(parent, name);
		clip.Frames = new Sprite[4];
		clip.FrameRate = 8f;
		return clip;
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
		person.MyComebackPanel.MainButton = Label(Ui<ComebackButton>(cards.Comeback.gameObject, side + "ComebackButton"), "Comeback");
		person.MyComebackPanel.MainButton.onClick.AddListener(person.OnComebackButton);
		for (int i = 0; i < Atom.ComebackTypesCount; i++)
		{
			ComebackPanel.LoadBarData bar = new ComebackPanel.LoadBarData();
			bar.BarImage = Ui<Image>(cards.Comeback.gameObject, side + "ComebackBar" + i);
			bar.BarAdditionalImage = Ui<Image>(bar.BarImage.gameObject, side + "ComebackBarFull" + i, false);
			person.MyComebackPanel.LoadBarDataList.Add(bar);
		}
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
