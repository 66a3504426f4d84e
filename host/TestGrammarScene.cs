// The test-grammar scene, a developer's tool: the atoms in six columns, the sentence being built, the messages,
// the points and the scoring log, with Reset and Points.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The singletons come first, as the controller's Awake asks for the game state.
	static void TestGrammar()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		TestGrammarController controller = Ui<TestGrammarController>(canvas, "TestGrammarController");
		controller.Sentence = Ui<Text>(controller.gameObject, "SentenceText");
		controller.Messages = Ui<Text>(controller.gameObject, "MessagesText");
		controller.Points = Ui<Text>(controller.gameObject, "PointsText");
		Engine.None(controller, "LeftPortraitPanel");
		Engine.None(controller, "RightPortraitPanel");
		LabelledButton<Button>(controller.gameObject, "Reset").onClick.AddListener(controller.Reset);
		LabelledButton<Button>(controller.gameObject, "Points").onClick.AddListener(controller.CalculatePoints);

		TestGrammarAtomsContainer container = controller._TestGrammarAtomsContainer = Ui<TestGrammarAtomsContainer>(canvas, "TestGrammarAtomsContainer");
		container.objects = Column(container, "Objects", out container.objectsBackground);
		container.predicates = Column(container, "Predicates", out container.predicatesBackground);
		container.verbphrases = Column(container, "Verbphrases", out container.verbphrasesBackground);
		container.connectors = Column(container, "Connectors", out container.connectorsBackground);
		container.finishers = Column(container, "Finishers", out container.finishersBackground);
		container.comebacks = Column(container, "Comebacks", out container.comebacksBackground);

		TestGrammarButton button = Ui<TestGrammarButton>(Ui<RectTransform>(canvas, "Prefabs", false).gameObject, "TestGrammarButton");
		button.gameObject.AddComponent<Image>();
		button.gameObject.AddComponent<LayoutElement>().preferredHeight = 30f;
		button.Text = Ui<Text>(button.gameObject, "Label");
		button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnClicked);
		Engine.None(button, "Atom");
		container.TestGrammarButtonPrefab = button;

		LogPanel log = Ui<LogPanel>(canvas, "LogPanel");
		log.Text = Ui<Text>(log.gameObject, "Log");
	}

	// A column of atom buttons on its background.
	static VerticalLayoutGroup Column(TestGrammarAtomsContainer container, string name, out Image background)
	{
		background = Ui<Image>(container.gameObject, name);
		return background.gameObject.AddComponent<VerticalLayoutGroup>();
	}
}
