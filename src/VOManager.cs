using System;
using System.Collections.Generic;
using UnityEngine;

public class VOManager : MonoBehaviour
{
	private const string Duel = "owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match";

	public class VOData
	{
		public Dictionary<string, AudioClip> Objects = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> Subjects = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> PredicatesSingle = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> PredicatesPlural = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> VerbphrasesSingle = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> VerbphrasesSingleAlternative = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> VerbphrasesPlural = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> VerbphrasesPluralAlternative = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> Finishers = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> FinishersAlternative = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> Conjuctions = new Dictionary<string, AudioClip>();
		public Dictionary<string, AudioClip> ConjuctionsAlternative = new Dictionary<string, AudioClip>();
		public Dictionary<string, Dictionary<string, AudioClip>> IntrosOutros = new Dictionary<string, Dictionary<string, AudioClip>>();
	}

	private static VOManager _Instance;

	public static VOManager Instance
	{
		get
		{
			if (_Instance == null)
			{
				GameObject manager = new GameObject("VOManager");
				_Instance = manager.AddComponent<VOManager>();
				DontDestroyOnLoad(manager);
			}
			return _Instance;
		}
	}

	public static bool IsInstance()
	{
		return _Instance != null;
	}

	public Dictionary<string, VOData> VO4Gentelmen = new Dictionary<string, VOData>();

	public void Touch()
	{
	}

	public void Reset() { throw new NotImplementedException(Duel); }
	public void Load(string voId, string alternativeVoId) { throw new NotImplementedException(Duel); }
	public void LoadForSelection(string voId, string oldVoId) { throw new NotImplementedException(Duel); }

	// A special line (its name, intro, laugh...) of a loaded voice; none when that voice is not loaded.
	public AudioClip GetSpecialClip(string voId, string id)
	{
		VOData data;
		Dictionary<string, AudioClip> specials;
		AudioClip clip;
		if (VO4Gentelmen.TryGetValue(voId, out data) && data.IntrosOutros.TryGetValue("Specials", out specials) && specials.TryGetValue(id, out clip))
		{
			return clip;
		}
		return null;
	}

	public AudioClip GetFinisherClip(string voId, string atomId, bool alternative) { throw new NotImplementedException(Duel); }
	public AudioClip GetObjectClip(string voId, string atomId, bool subject) { throw new NotImplementedException(Duel); }
	public AudioClip GetVerbphraseClip(string voId, string atomId, bool plural, bool alternative) { throw new NotImplementedException(Duel); }
	public AudioClip GetPredicateClip(string voId, string atomId, bool plural) { throw new NotImplementedException(Duel); }
	public AudioClip GetConnectorClip(string voId, string atomId, bool alternative) { throw new NotImplementedException(Duel); }
}
