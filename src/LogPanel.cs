using System;
using UnityEngine;

public class LogPanel : MonoBehaviour
{
	public static LogPanel Instance;

	private void Awake()
	{
		Instance = this;
	}

	public void Clear(bool all = true)
	{
		throw new NotImplementedException("owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match");
	}
}
