using System;
using UnityEngine;

public class VotePanel : MonoBehaviour
{
	private const string Twitch = "owned by: Twitch mode: chat votes in a match";

	public static VotePanel Instance;

	private void Awake()
	{
		Instance = this;
	}

	public void AddEntryLeft(string userName, int playerIndex) { throw new NotImplementedException(Twitch); }
	public void AddEntryRight(string userName, int playerIndex) { throw new NotImplementedException(Twitch); }
	public void AddNotification(string text) { throw new NotImplementedException(Twitch); }
	public void Clear() { throw new NotImplementedException(Twitch); }
	public void Show() { throw new NotImplementedException(Twitch); }
	public void Hide() { throw new NotImplementedException(Twitch); }
}
