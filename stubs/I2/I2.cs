// Stand-in for the I2 Localization plug-in (I2.Loc): the game's terms in English, read from the text asset
// "I2Languages" (src/Resources/I2Languages.txt: one "Term<TAB>Text" a line; blank lines and lines starting
// with '#' are skipped; "\n" in a text is a line break), and the Localize component that shows a term in its Text.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		// The text of the term; "" for an unknown or empty term.
		public static string Get(string term)
		{
			if (terms == null)
				terms = Load();
			return term != null && terms.TryGetValue(term, out string text) ? text : "";
		}

		static Dictionary<string, string> Load()
		{
			var loaded = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("I2Languages");
			if (asset == null)
			{
				Debug.LogError("I2 Localization: no I2Languages text asset in Resources");
				return loaded;
			}
			foreach (string line in asset.text.Split('\n'))
			{
				string entry = line.TrimEnd('\r');
				int tab = entry.IndexOf('\t');
				if (entry.Length == 0 || entry[0] == '#' || tab <= 0)
					continue;
				loaded[entry.Substring(0, tab)] = entry.Substring(tab + 1).Replace("\\n", "\n");
			}
			return loaded;
		}
	}

	// Shows the text of its term in the Text of its GameObject or of a child.
	public class Localize : MonoBehaviour
	{
		public string Term = "";

		void OnEnable()
		{
			if (!string.IsNullOrEmpty(Term))
				OnLocalize();
		}

		public void SetTerm(string term)
		{
			Term = term ?? "";
			OnLocalize();
		}

		void OnLocalize()
		{
			Text label = GetComponentInChildren<Text>(true);
			if (label == null)
				return;
			string text = ScriptLocalization.Get(Term);
			label.text = text.Length > 0 ? text : Term;
		}
	}
}
