/*
 * On Awake it picks a hint, choosing between the serious and silly lists so that the
 * silly-to-serious count stays near a target across scene loads, and avoiding the last hint used
 * from the same list. It localizes the hint, colors it by scene, then deactivates its own
 * GameObject. Start, which runs only once the object is active again, adds a newline when the text
 * lays out to an even line count.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class HintsController : MonoBehaviour
{
	[Serializable]
	public class ColorByScene
	{
		public string SceneName;

		public Color _Color;
	}

	private static HintsController _Instance;

	public Text MyText;

	public StringList SeriousHints = new StringList();

	public StringList SillyHints = new StringList();

	public float TargetRatioSillyToSirious = 0.2f;

	public float MaxRatioSpread = 0.02f;

	[Header("Debug only")]
	public float CurrentRatio = -1f;

	/// <summary>
	/// Static, so the history and counters survive when a new instance replaces the old one in
	/// another scene.
	/// </summary>
	private static int LastUsedSeriousID = -1;

	private static int LastUsedSillyID = -1;

	private static int TotalSirious = 0;

	private static int TotalSilly = 0;

	public List<ColorByScene> TextColorByScene = new List<ColorByScene>();

	public bool DoAwakeAgain;

	public static HintsController Instance
	{
		get
		{
			return _Instance;
		}
	}

	private void Awake()
	{
		_Instance = this;
		if (MyText)
		{
			bool isSiriousHint = true;
			StringList activeHintList = SeriousHints;
			int lastUsedID = LastUsedSeriousID;
			TargetRatioSillyToSirious = Mathf.Clamp(TargetRatioSillyToSirious, 0f, 1f);
			MaxRatioSpread = Mathf.Clamp(MaxRatioSpread, 0f, 1f);
			// The ratio is used only once both counters exceed 1; until then the choice is purely
			// random.
			if (TotalSilly > 1 && TotalSirious > 1)
			{
				CurrentRatio = (float)TotalSilly / (float)TotalSirious;
			}
			bool decidedSilly = UnityEngine.Random.value <= TargetRatioSillyToSirious;
			// Example with target 0.2 and spread 0.02: 2 silly to 8 serious is 0.25, above 0.22,
			// so serious is forced; 2 to 12 is 0.167, below 0.18, so silly is forced.
			if (CurrentRatio != -1f)
			{
				if (CurrentRatio > TargetRatioSillyToSirious + MaxRatioSpread)
				{
					decidedSilly = false;
				}
				else if (CurrentRatio < TargetRatioSillyToSirious - MaxRatioSpread)
				{
					decidedSilly = true;
				}
			}
			if (decidedSilly)
			{
				activeHintList = SillyHints;
				isSiriousHint = false;
				lastUsedID = LastUsedSillyID;
			}
			// The choice is counted even when the chosen list is empty.
			if (isSiriousHint)
			{
				TotalSirious++;
			}
			else
			{
				TotalSilly++;
			}
			if (activeHintList.List.Count > 0)
			{
				int hintID = 0;
				int setHintIDMaxProtectCounter = 10;
				// With exactly two hints, the list alternates between them.
				if (activeHintList.List.Count == 2 && lastUsedID >= 0)
				{
					hintID = 1 - lastUsedID;
				}
				else if (activeHintList.List.Count >= 2)
				{
					// Rerolls to avoid the last ID, but gives up after about a dozen tries and
					// keeps a possible repeat.
					while ((hintID = UnityEngine.Random.Range(0, activeHintList.List.Count)) == lastUsedID)
					{
						setHintIDMaxProtectCounter--;
						if (setHintIDMaxProtectCounter < 0)
						{
							break;
						}
					}
				}
				// Keeps the index in range; with a single hint it is always 0.
				hintID = Mathf.Clamp(hintID, 0, activeHintList.List.Count - 1);
				MyText.text = "HINT:\n" + ScriptLocalization.Get(activeHintList.List[hintID]);
				foreach (ColorByScene item in TextColorByScene)
				{
					if (item.SceneName == SceneManagerHelper.ActiveSceneName)
					{
						MyText.color = item._Color;
						break;
					}
				}
				if (isSiriousHint)
				{
					LastUsedSeriousID = hintID;
				}
				else
				{
					LastUsedSillyID = hintID;
				}
			}
			else
			{
				MyText.text = string.Empty;
			}
		}
		if (GameSettings.Instance.IsTutorial())
		{
			Hide();
		}
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("DisableHints");
		}
		// The hint is hidden at the end of Awake, whatever was chosen.
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
		if (MyText)
		{
			if (GameSettings.Instance.ShowOtherLogs)
			{
				Debug.Log("Canvas.ForceUpdateCanvases()");
			}
			Canvas.ForceUpdateCanvases();
			// Estimates one line's height from the font size and line spacing.
			float lineHeight = (float)MyText.fontSize * MyText.lineSpacing;
			if (MyText.rectTransform.rect.height > 0f && lineHeight > 0f)
			{
				float lineCount = MyText.rectTransform.rect.height / lineHeight;
				// Example: height 100 and line height 30 give 3.33 lines, and Ceil(3.08) is 4,
				// which is even, so a newline is added; 3.2 lines gives Ceil(2.95), which is 3, so
				// the text is unchanged.
				float roundedLineCount = Mathf.Ceil(lineCount - 0.25f);
				if (roundedLineCount > 0f && roundedLineCount % 2f == 0f)
				{
					MyText.text += "\n";
				}
			}
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
