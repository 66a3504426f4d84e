using System;
using System.Collections.Generic;
using UnityEngine;

public class ComebackManager : MonoBehaviour
{
	public static ComebackManager Instance;

	// Per comeback stage, in the order of the strengths: the campaign conditions (parrots) a gentleman needs for it.
	public List<Dictionary<string, int>> RequiredOscars2StrangthValue = new List<Dictionary<string, int>>
	{
		new Dictionary<string, int> { { "WEAK", 0 }, { "MEDIOCRE", 5 }, { "STRONG", 10 } }
	};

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
