using UnityEngine;
using UnityEngine.UI;

// The scoring log of a sentence: a line per phrase with its score; connectors only with ShowConnectorsInLogPanels;
// the base points, the multipliers and the total with ShowFullScoreInLogPanels. In a match, none with HideLogPanelInGame.
public class LogPanel : MonoBehaviour
{
	public static LogPanel Instance;

	public Text Text;

	private void Awake()
	{
		Instance = this;
	}

	// Empties the log; all also hides the panel until the next scoring.
	public void Clear(bool all = true)
	{
		Text.text = string.Empty;
		if (all)
		{
			gameObject.SetActive(false);
		}
	}

	public void Show(AtomManager.Sentence sentence, float score)
	{
		GameSettings settings = GameSettings.Instance;
		if (settings.HideLogPanelInGame && !TestGrammarController.TestInstance)
		{
			return;
		}

		string log = string.Empty;
		foreach (AtomManager.PhraseScoring phrase in sentence.PhraseScorings)
		{
			if (sentence.Atoms[phrase.KeyAtomID].IsConnector() && !settings.ShowConnectorsInLogPanels)
			{
				continue;
			}
			log += phrase.PhraseString + ": ";
			if (settings.ShowFullScoreInLogPanels)
			{
				log += phrase.PhraseBaseScore;
				foreach (AtomManager.PhraseScoring.MulData mul in phrase.PhraseMulList)
				{
					log += " x" + mul.value + " (" + mul.source + ")";
				}
				log += " = ";
			}
			log += phrase.PhraseScore + "\n";
		}
		if (settings.ShowFullScoreInLogPanels)
		{
			log += "total: " + score;
		}
		Text.text = log.TrimEnd('\n');
		gameObject.SetActive(true);
	}
}
