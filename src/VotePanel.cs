using UnityEngine;
using UnityEngine.UI;

// The viewers' votes on the stage while Twitch chat votes: who voted for the left gentleman (#1), who for the right (#2),
// and a line that says how the voting goes.
public class VotePanel : MonoBehaviour
{
	public static VotePanel Instance;

	public GameObject Panel;
	public Text LeftEntries;
	public Text RightEntries;
	public Text Notification;

	private void Awake()
	{
		Instance = this;
	}

	public void AddEntryLeft(string userName, int playerIndex)
	{
		LeftEntries.text += userName + "\n";
	}

	public void AddEntryRight(string userName, int playerIndex)
	{
		RightEntries.text += userName + "\n";
	}

	public void AddNotification(string text)
	{
		Notification.text = text;
	}

	public void Clear()
	{
		LeftEntries.text = RightEntries.text = Notification.text = string.Empty;
	}

	public void Show()
	{
		Panel.SetActive(true);
	}

	public void Hide()
	{
		Panel.SetActive(false);
	}
}
