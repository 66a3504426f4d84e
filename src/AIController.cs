using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The computer's gentleman: a strategy of those the data names, drawn for each game and round, chooses his move,
// and the move goes through the buttons that a player uses.
public class AIController : MonoBehaviour
{
	public class AIChoice
	{
		public enum Choice { CLOUD, HAND, COMEBACK, TEA, PASS }

		public Choice MyChoice;
		public int Index;

		public AIChoice(Choice choice, int index = AIStrategy.NOT_FOUND)
		{
			MyChoice = choice;
			Index = index;
		}
	}

	private static AIController _Instance;

	public static AIController Instance
	{
		get
		{
			if (_Instance == null)
			{
				GameObject controller = new GameObject("AIController");
				_Instance = controller.AddComponent<AIController>();
				DontDestroyOnLoad(controller);
			}
			return _Instance;
		}
	}

	private static readonly Dictionary<string, AIStrategy> Strategies = new List<AIStrategy>
	{
		new FastAIStrategy("fast_no_finisher", false, false),
		new FastAIStrategy("fast", true, false),
		new LongAIStrategy("long", false),
		new PredicateAIStrategy("predicate", false),
		new FastAIStrategy("fast_cont", true, true),
		new LongAIStrategy("long_cont", true),
		new PredicateAIStrategy("predicate_cont", true),
	}.ToDictionary(strategy => strategy.Name);

	public PersonController Gentelman;

	private List<string> StrategyNames;
	private AIStrategy Strategy;

	// One of the names that the campaign's stage set, or the settings' default in another game.
	public void SetRandomStrategy()
	{
		List<string> names = GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY && StrategyNames != null ? StrategyNames : new List<string> { GameSettings.Instance.DefaultAIStrategy };
		Strategy = Strategies[names[Random.Range(0, names.Count)]];
	}

	public void SetRandomStrategies(List<string> strategyNames)
	{
		StrategyNames = strategyNames;
	}

	public void MakeChoice()
	{
		AIChoice choice = Strategy.MakeChoice(Gentelman.Index);
		switch (choice.MyChoice)
		{
			case AIChoice.Choice.CLOUD:
				Cloud.Instance.OnCloudButton(choice.Index);
				break;
			case AIChoice.Choice.HAND:
				Gentelman.OnHandButton(choice.Index);
				break;
			case AIChoice.Choice.COMEBACK:
				Gentelman.OnComebackButton();
				break;
			case AIChoice.Choice.TEA:
				Gentelman.OnTeaButton();
				MakeChoice();
				break;
			default:
				Gentelman.OnPassed(true);
				break;
		}
	}
}
