using UnityEngine;
using UnityEngine.UI;

// A column of menu entries: the hands point at the entry under the pointer and hit the one clicked.
public class VerticalButtonPanel : MonoBehaviour
{
	public static VerticalButtonPanel Instance;

	public AnimationCurve ButtonsGetUpCurve;

	public Selectable[] Buttons;

	private int SelectedIndex = -1;

	// The panel whose entry was hit, and the one whose entries the fists shut: the click may have shown another panel since.
	private static VerticalButtonPanel HitPanel, ShutPanel;

	private void Awake()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			int index = i;
			if (Buttons[i] is MainMenuButton)
			{
				(Buttons[i] as MainMenuButton).Index = index;
				(Buttons[i] as MainMenuButton).onClick.AddListener(() => OnSelect(index, true));
			}
			else if (Buttons[i] is MainMenuInput)
			{
				(Buttons[i] as MainMenuInput).Index = index;
			}
		}
	}

	// The shown panel is the one its entries talk to.
	private void OnEnable()
	{
		Instance = this;
	}

	public void OnSelect(int index, bool hit)
	{
		SelectedIndex = index;
		MainMenuHands.Instance.Show(Buttons[index].gameObject);
		if (hit)
		{
			HitPanel = this;
			MainMenuHands.Instance.Hit();
		}
	}

	public void OnDeselect(int index)
	{
		if (SelectedIndex == index)
		{
			SelectedIndex = -1;
			MainMenuHands.Instance.Hide();
		}
	}

	// While the fists hit, the entries take no more clicks.
	public void OnHit()
	{
		ShutPanel = HitPanel;
		ShutPanel.EnableButtons(false);
	}

	public void OnHitFinished()
	{
		ShutPanel.EnableButtons(true);
	}

	public void EnableButtons(bool enable)
	{
		foreach (Selectable button in Buttons)
		{
			button.interactable = enable;
		}
	}
}
