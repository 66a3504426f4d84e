/*
 * Loads each voice's clips from Resources once into a VOData of per-kind dictionaries keyed by
 * clip name, and hands them out by voice id and atom id. The singleton creates its own object on
 * first use and keeps it across scene loads, so loaded voices stay loaded. A voice id that is
 * already loaded is not read again, even if a different fallback is given. The getters return null
 * when the voice or the clip is missing, and Reset forgets every voice so that each is read anew.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VOManager : MonoBehaviour
{
	/// <summary>
	/// One voice's clips, each dictionary mapping a clip's name to the clip; each kind matches one
	/// folder that Read loads.
	/// </summary>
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
		/// <summary>
		/// Keyed by each scene-list row name and by "Specials", each holding the clips read from
		/// that folder.
		/// </summary>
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

	/// <summary>
	/// Does nothing; a call through Instance serves only to create the manager.
	/// </summary>
	public void Touch()
	{
	}

	public void Reset()
	{
		// After this, the next Load of any voice reads Resources again.
		VO4Gentelmen.Clear();
	}

	// A voice is read once from Resources/VO/<voId>, in the folders of VoiceOverRecorder.RecordData.GetSubPath
	// (Atoms/..., Scenes/<scene>, Specials), each clip named after its atom, line or special; the clips that it lacks
	// are those of alternativeVoId's voice when one is given.
	public void Load(string voId, string alternativeVoId)
	{
		if (VO4Gentelmen.ContainsKey(voId))
		{
			return;
		}
		VOData data = new VOData();
		// Both reads write into the same dictionaries, so the fallback is read first and the voice
		// second, and the voice's clips replace any fallback clips of the same name.
		if (alternativeVoId.Length > 0)
		{
			Read(data, alternativeVoId);
		}
		Read(data, voId);
		// Stored only after both reads, and under voId alone, not under the fallback's id.
		VO4Gentelmen[voId] = data;
	}

	// A character mod's voice, with the clips of the voice of the gentleman it is made from where it has none.
	public void LoadForSelection(string voId, string oldVoId)
	{
		Load(voId, oldVoId);
	}

	private static void Read(VOData data, string voId)
	{
		// For a voice id "X", predicates for one subject come from "VO/X/Atoms/Predicates/Single".
		string atoms = "VO/" + voId + "/Atoms/";
		Read(data.Objects, atoms + "Objects/Objects");
		Read(data.Subjects, atoms + "Objects/Subjects");
		Read(data.PredicatesSingle, atoms + "Predicates/Single");
		Read(data.PredicatesPlural, atoms + "Predicates/Plural");
		Read(data.VerbphrasesSingle, atoms + "Verbphrases/Single/Normal");
		Read(data.VerbphrasesSingleAlternative, atoms + "Verbphrases/Single/Alternative");
		Read(data.VerbphrasesPlural, atoms + "Verbphrases/Plural/Normal");
		Read(data.VerbphrasesPluralAlternative, atoms + "Verbphrases/Plural/Alternative");
		Read(data.Finishers, atoms + "Finishers/Normal");
		Read(data.FinishersAlternative, atoms + "Finishers/Alternative");
		Read(data.Conjuctions, atoms + "Conjuctions/Normal");
		Read(data.ConjuctionsAlternative, atoms + "Conjuctions/Alternative");

		// A copy of the scene row names, so adding "Specials" leaves rowNames untouched.
		List<string> folders = new List<string>(Google2u.SceneList.Instance.rowNames);
		folders.Add("Specials");
		foreach (string folder in folders)
		{
			// Each inner dictionary is created once and reused by the second Read, so the
			// fallback's clips and the voice's clips merge per folder.
			if (!data.IntrosOutros.ContainsKey(folder))
			{
				data.IntrosOutros[folder] = new Dictionary<string, AudioClip>();
			}
			// For a row "X" the path is "VO/<voId>/Scenes/X"; for "Specials" it is
			// "VO/<voId>/Specials".
			Read(data.IntrosOutros[folder], "VO/" + voId + (folder == "Specials" ? "/Specials" : "/Scenes/" + folder));
		}
	}

	private static void Read(Dictionary<string, AudioClip> clips, string path)
	{
		// Every AudioClip under that path is added by name; a later clip with the same name
		// replaces the earlier one, and an empty folder adds nothing.
		foreach (AudioClip clip in Resources.LoadAll<AudioClip>(path))
		{
			clips[clip.name] = clip;
		}
	}

	// A special line (its name, intro, laugh...) of a loaded voice; none when that voice is not loaded.
	public AudioClip GetSpecialClip(string voId, string id)
	{
		VOData data;
		Dictionary<string, AudioClip> specials;
		AudioClip clip;
		// If any of the three lookups fails, the result is null.
		if (VO4Gentelmen.TryGetValue(voId, out data) && data.IntrosOutros.TryGetValue("Specials", out specials) && specials.TryGetValue(id, out clip))
		{
			return clip;
		}
		return null;
	}

	public AudioClip GetFinisherClip(string voId, string atomId, bool alternative)
	{
		return Clip(voId, atomId, data => alternative ? data.FinishersAlternative : data.Finishers);
	}

	public AudioClip GetObjectClip(string voId, string atomId, bool subject)
	{
		return Clip(voId, atomId, data => subject ? data.Subjects : data.Objects);
	}

	public AudioClip GetVerbphraseClip(string voId, string atomId, bool plural, bool alternative)
	{
		// Two flags choose among four dictionaries: for example, plural true and alternative false
		// gives VerbphrasesPlural.
		return Clip(voId, atomId, data => plural ? (alternative ? data.VerbphrasesPluralAlternative : data.VerbphrasesPlural)
			: (alternative ? data.VerbphrasesSingleAlternative : data.VerbphrasesSingle));
	}

	public AudioClip GetPredicateClip(string voId, string atomId, bool plural)
	{
		return Clip(voId, atomId, data => plural ? data.PredicatesPlural : data.PredicatesSingle);
	}

	public AudioClip GetConnectorClip(string voId, string atomId, bool alternative)
	{
		return Clip(voId, atomId, data => alternative ? data.ConjuctionsAlternative : data.Conjuctions);
	}

	// An atom's clip of a loaded voice; none when that voice is not loaded or lacks it.
	private AudioClip Clip(string voId, string atomId, Func<VOData, Dictionary<string, AudioClip>> clips)
	{
		VOData data;
		AudioClip clip;
		// The selector runs only after the voice is found, and it decides which dictionary is
		// searched for atomId.
		return VO4Gentelmen.TryGetValue(voId, out data) && clips(data).TryGetValue(atomId, out clip) ? clip : null;
	}
}
