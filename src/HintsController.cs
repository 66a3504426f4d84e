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
		if ((bool)MyText)
		{
			bool flag = true;
			StringList stringList = SeriousHints;
			int num = LastUsedSeriousID;
			TargetRatioSillyToSirious = Mathf.Clamp(TargetRatioSillyToSirious, 0f, 1f);
			MaxRatioSpread = Mathf.Clamp(MaxRatioSpread, 0f, 1f);
			if (TotalSilly > 1 && TotalSirious > 1)
			{
				CurrentRatio = (float)TotalSilly / (float)TotalSirious;
			}
			bool flag2 = UnityEngine.Random.value <= TargetRatioSillyToSirious;
			if (CurrentRatio != -1f)
			{
				if (CurrentRatio > TargetRatioSillyToSirious + MaxRatioSpread)
				{
					flag2 = false;
				}
				else if (CurrentRatio < TargetRatioSillyToSirious - MaxRatioSpread)
				{
					flag2 = true;
				}
			}
			if (flag2)
			{
				stringList = SillyHints;
				flag = false;
				num = LastUsedSillyID;
			}
			if (flag)
			{
				TotalSirious++;
			}
			else
			{
				TotalSilly++;
			}
			if (stringList.List.Count > 0)
			{
				int num2 = 0;
				int num3 = 10;
				if (stringList.List.Count == 2 && num >= 0)
				{
					num2 = 1 - num;
				}
				else if (stringList.List.Count >= 2)
				{
					while ((num2 = UnityEngine.Random.Range(0, stringList.List.Count)) == num)
					{
						num3--;
						if (num3 < 0)
						{
							break;
						}
					}
				}
				num2 = Mathf.Clamp(num2, 0, stringList.List.Count - 1);
				MyText.text = "HINT:\n" + ScriptLocalization.Get(stringList.List[num2]);
				foreach (ColorByScene item in TextColorByScene)
				{
					if (item.SceneName == SceneManagerHelper.ActiveSceneName)
					{
						MyText.color = item._Color;
						break;
					}
				}
				if (flag)
				{
					LastUsedSeriousID = num2;
				}
				else
				{
					LastUsedSillyID = num2;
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
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
		if ((bool)MyText)
		{
			if (GameSettings.Instance.ShowOtherLogs)
			{
				Debug.Log("Canvas.ForceUpdateCanvases()");
			}
			Canvas.ForceUpdateCanvases();
			float num = (float)MyText.fontSize * (float)MyText.lineSpacing;
			Rect rect = MyText.rectTransform.rect;
			if (rect.height > 0f && num > 0f)
			{
				float num2 = MyText.rectTransform.rect.height / num;
				float num3 = Mathf.Ceil(num2 - 0.25f);
				if (num3 > 0f && num3 % 2f == 0f)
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
