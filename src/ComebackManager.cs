using System;
using System.Collections.Generic;
using UnityEngine;

public class ComebackManager : MonoBehaviour
{
	public static ComebackManager Instance;

	public List<Dictionary<string, int>> RequiredOscars2StrangthValue
	{
		get { throw new NotImplementedException("owned by: Single player against the AI: quick match, comebacks, pause, achievements"); }
	}

	public static void CreateSingleton()
	{
		if (Instance == null)
		{
			GameObject singleton = new GameObject("ComebackManager");
			Instance = singleton.AddComponent<ComebackManager>();
			DontDestroyOnLoad(singleton);
		}
	}
}
