using System;
using System.Collections.Generic;
using UnityEngine;

public class AIController : MonoBehaviour
{
	private const string Single = "owned by: Single player against the AI: quick match, comebacks, pause, achievements";

	public class AIChoice
	{
		public enum Choice { CLOUD, HAND }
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

	public PersonController Gentelman;

	public void SetRandomStrategy() { throw new NotImplementedException(Single); }
	public void SetRandomStrategies(List<string> strategyNames) { throw new NotImplementedException(Single); }
	public void MakeChoice() { throw new NotImplementedException(Single); }
}
