/*
 * Audits voice-over audio for every eligible entry in the gentleman list, alongside a test screen
 * for building grammar sentences. Start prepares the atoms, fills the button container, resets the
 * UI, then runs OnTestVOCoroutine. For each person the coroutine loads their voice-over, checks
 * that each button's atom has the clips its kind needs, and checks that variant clips differ from
 * the normal one, by reference and then by sample data through CompareAudioClipData. It then
 * checks the reverse direction: every loaded clip key must match an atoms row. Findings go to the
 * error log and into per-person and total summaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Google2u;
using Colors = UnityEngine.Color;
using UnityEngine.UI;

/// <summary>
/// Test controller built on GameBaseController; almost all of the game-flow overrides below do
/// nothing, so only the grammar test UI and the voice-over audit are active.
/// </summary>
public class TestGrammarController : GameBaseController
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance, alongside the base-class instance that
	/// UpdateGameBaseInstance registers.
	/// </summary>
	public static TestGrammarController TestInstance;	
	
	/// <summary>
	/// Labels that Reset restores to their default captions; Points is also written by
	/// CalculatePoints.
	/// </summary>
	public Text Sentence;
	public Text Messages;
	public Text Points;
	public List<Atom> ChosenAtoms = new List<Atom>();

	/// <summary>
	/// Runs before Start, so the static instance and the two-slot Players array exist before any
	/// other Start method on the scene can look for them.
	/// </summary>
	void Awake() {
		UpdateGameBaseInstance();
		TestInstance = this;
		// Two empty player slots are allocated but never filled here.
		Players = new PersonController[2];
		if (GameState.Instance) {}
	}
	/// <summary>
	/// Restores the test screen to its starting state: the three labels, the round state from
	/// AtomManager, the log panel and the buttons.
	/// </summary>
	public void Reset()
	{
		Messages.text = "Messages";
		Sentence.text = "Build a sentence";
		Points.text = "Points";
		// Preparing the game and then beginning turn 0 re-creates the round state, so score and
		// sentence data from a previous attempt do not carry over.
		AtomManager.Instance.PrepareGame();
		AtomManager.Instance.OnTurnBegin(0);
		// The log panel is optional in this scene, so it is cleared only when its singleton
		// exists.
		if (LogPanel.Instance)
		{
			LogPanel.Instance.Clear(false);	
		}
		_TestGrammarAtomsContainer.ResetButtons();
	}
	/// <summary>
	/// The two singletons are created before AtomManager is used, and the container is filled
	/// before Reset, because Reset calls ResetButtons on those buttons.
	/// </summary>
	void Start() {
		ComebackManager.CreateSingleton();
		NGAtomManager.CreateSingleton();
		AtomManager.Instance.PrepareGame();
		AtomManager.Instance.OnTurnBegin(0);
		// The container receives the atom and comeback lists from the preparation just above, and
		// these become the ButtonsList that the voice-over audit walks.
		_TestGrammarAtomsContainer.Ini(AtomManager.Instance.Atoms, AtomManager.Instance.Comebacks);
		Reset();

		// The audit runs as a coroutine because comparing clip data has to wait for audio to load
		// across frames.
		StartCoroutine(OnTestVOCoroutine());
	}

	/// <summary>
	/// The summary is passed by ref because strings are immutable; without ref, appending would
	/// only change a local copy and the caller's summary would stay as it was.
	/// </summary>
	void LogVOError(ref string summaryString, string errorString)
	{		
		Debug.LogError(errorString);
		summaryString += "\n" + errorString;
	}

	/// <summary>
	/// Sets the static IsDuplicatedClip to true only when both clips hold identical sample data,
	/// since a coroutine cannot return a value to its caller. Callers must yield on StartCoroutine
	/// of this method and read the flag straight afterwards, before any other comparison overwrites
	/// it.
	/// </summary>
	IEnumerator CompareAudioClipData(AudioClip a, AudioClip b)
	{
        // Cleared first, so any early exit (a null clip, the same reference, a length mismatch, or
        // a load or read failure) reports the pair as not duplicated.
        IsDuplicatedClip = false;

        // When either clip is null the flag stays false. For example, if the normal clip is
        // missing but the alternative exists, the caller still starts a comparison, and this check
        // returns "not duplicated".
        if (a != null && b != null && a != b)
        {
            // Total float count that GetData fills, interleaved across channels. For example,
            // 44100 samples in stereo gives 88200 floats; clips of different length are never
            // duplicates.
            int aLength = a.samples * a.channels;
            int bLength = b.samples * b.channels;
            if (aLength == bLength)
            {
                bool isSame = true;                
                float[] samplesA = new float[aLength];
                float[] samplesB = new float[bLength];

                // LoadAudioData can return false when a clip cannot load. That case is logged and
                // treated as not the same, and the code still falls through to unload both clips.
                if (a.LoadAudioData() && b.LoadAudioData())
                {
                    float sTime = Time.realtimeSinceStartup;
                    // Waits while either clip is still loading, for at most 5 seconds of real
                    // time, so a stalled load cannot hang the audit. After a timeout, GetData
                    // below may fail and be logged.
                    yield return new WaitWhile(() => Time.realtimeSinceStartup - sTime < 5.0f && 
                        (a.loadState == AudioDataLoadState.Loading || b.loadState == AudioDataLoadState.Loading));
                    // Reads both buffers from offset 0. If either read fails, the pair is logged
                    // and counted as different rather than compared on empty buffers.
                    if (a.GetData(samplesA, 0) && b.GetData(samplesB,0))
                    {

                        // Exact float equality; the loop stops at the first differing sample, so
                        // clips that differ early are rejected quickly.
                        for (int i = 0; i < aLength; i++)
                        {
                            if (samplesA[i] != samplesB[i])
                            {
                                isSame = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Can't get data: " + a.name + " and " + b.name);
                        isSame = false;
                    }
                }
                else
                {
                    Debug.LogError("Can't load data: " + a.name + " and " + b.name);
                    isSame = false;
                }

                // Both clips are unloaded on every path that attempted a load, so the audit does
                // not keep every person's audio in memory.
                a.UnloadAudioData();
                b.UnloadAudioData();

                if (isSame)
                {
                    IsDuplicatedClip = true;
                }
            }
        }
        // The yielded value is not used by callers; only IsDuplicatedClip carries the result.
        yield return false;
	}

	/// <summary>
	/// Shared result slot written by CompareAudioClipData and read by OnTestVOCoroutine after each
	/// yielded comparison.
	/// </summary>
	static bool IsDuplicatedClip;

	/// <summary>
	/// Walks the gentleman list and reports voice-over problems for each person. All output uses
	/// Debug.LogError, so the findings appear as errors in the console, and a combined summary is
	/// logged at the end.
	/// </summary>
	IEnumerator OnTestVOCoroutine()
	{               
        Debug.LogError("OnTestVOCoroutine");
        List<GentelmenListRow> genList = GentelmenListManager.GetGentelmanList(true, false);
        // Incremented before either skip below, so it always equals the row's position in genList.
        // It indexes GetGentelmanNames(), which therefore needs the same order and at least as
        // many entries.
        int genIndex = -1;        
        string totalSummary = string.Empty;
        foreach (GentelmenListRow row in genList)
        {
            genIndex++;

            // Rows without a voice-over ID have no clips to check.
            if (row._VO_ID.Length <= 0)
                continue;

            // Skips rows that are hidden and locked and have -1 in both unlock fields. A row that
            // is hidden and locked but has either unlock field set is still checked.
            if (row._Hidden && row._Locked && row._ToUnlock == -1 && row._MultiUnlock == -1)
                continue;
                
            string VoiceOverID = row._VO_ID;
            // Loads this person's clips into VOManager, which fills the VO4Gentelmen entry used by
            // both passes below.
            VOManager.Instance.Load(VoiceOverID, string.Empty);

            string PersonString = VoiceOverID + " (" + row._Name + ")";
            Debug.LogError("Checking VO for " + PersonString + "...");

            string SummaryString = "Summary:";

            // Forward pass: each atom on the test buttons must have the clips its kind requires.
            // Destroyed or empty buttons are skipped.
            foreach (TestGrammarButton button in _TestGrammarAtomsContainer.ButtonsList)
            {
                if (!button)
                    continue;

                if (!button.Atom)
                    continue;

                Atom atom = button.Atom;

                // An atom restricted to a gentleman is checked only for the person whose name is
                // at genIndex.
                if (atom.IsGentelmanRestricted() && atom.GentelmanRestricted != GentelmenListManager.GetGentelmanNames()[genIndex])
                    continue;

                // Only atoms with GiveToCloud set are checked.
                if (!atom.GiveToCloud)
                    continue;

                // Kinds are tested in a fixed order (ending, object, verbphrase, predicate,
                // connector, fail), and an atom is checked under the first kind that matches.
                if (atom.IsEndingAtom())
                {
                    AudioClip clipNormal = VOManager.Instance.GetFinisherClip(VoiceOverID, atom.ID, false);
                    if (!clipNormal)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't FinisherClip " + atom.ID);
                    }

                    // The alternative finisher is required only when the atom has an alternative.
                    // It is compared with the normal clip by reference first, and only distinct
                    // references go on to the costly sample comparison.
                    if (atom.HasAlternative())
                    {
                        AudioClip clipAlter = VOManager.Instance.GetFinisherClip(VoiceOverID, atom.ID, true);
                        if (!clipAlter)
                        {
                            LogVOError(ref SummaryString, PersonString + " haven't FinisherClip " + atom.ID + " (alternative)");
                        }
                        else if (clipAlter == clipNormal)
                        {
                            LogVOError(ref SummaryString, PersonString + " FinisherClip same reference " + atom.ID + " (alternative == normal)");
                        }
                        else
                        {
                            yield return StartCoroutine(CompareAudioClipData(clipAlter, clipNormal));
                            if (IsDuplicatedClip)
                            {
                                LogVOError(ref SummaryString, PersonString + " FinisherClip duplicate " + atom.ID + " (alternative == normal)");
                            }
                        }
                    }
                }
                else if (atom.IsObject())
                {

                    // Objects need both a plain clip and a subject clip, but the two are not
                    // compared with each other.
                    AudioClip clipObject = VOManager.Instance.GetObjectClip(VoiceOverID, atom.ID, false);
                    if (!clipObject)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't ObjectClip " + atom.ID);
                    }

                    AudioClip clipObjectSub = VOManager.Instance.GetObjectClip(VoiceOverID, atom.ID, true);
                    if (!clipObjectSub)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't ObjectClip " + atom.ID + " (subject)");
                    }
                }
                else if (atom.IsVerbphrase())
                {
                    // A verbphrase needs up to four clips: normal, plural, plural alternative and
                    // alternative. Each variant is compared only against the normal clip, never
                    // against the other variants.
                    AudioClip clip = VOManager.Instance.GetVerbphraseClip(VoiceOverID, atom.ID, false, false);
                    if (!clip)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't VerbphraseClip " + atom.ID);
                    }

                    if (atom.HasPlural)
                    {
                        AudioClip clipPlural = VOManager.Instance.GetVerbphraseClip(VoiceOverID, atom.ID, true, false);
                        if (!clipPlural)
                        {
                            LogVOError(ref SummaryString, PersonString + " haven't VerbphraseClip " + atom.ID + " (plural)");
                        }
                        else
                        {
                            if (clipPlural == clip)
                            {
                                LogVOError(ref SummaryString, PersonString + " VerbphraseClip same reference " + atom.ID + " (plural == normal)");
                            }
                            else
                            {
                                yield return StartCoroutine(CompareAudioClipData(clipPlural, clip));
                                if (IsDuplicatedClip)
                                {
                                    LogVOError(ref SummaryString, PersonString + " VerbphraseClip duplicate " + atom.ID + " (plural == normal)");
                                }
                            }

                        }

                        // The plural alternative is required only when the atom has a plural form,
                        // like the plural clip above.
                        AudioClip clipPluralAlter = VOManager.Instance.GetVerbphraseClip(VoiceOverID, atom.ID, true, true);
                        if (!clipPluralAlter)
                        {
                            LogVOError(ref SummaryString, PersonString + " haven't VerbphraseClip " + atom.ID + " (plural, alternative)");
                        }
                        else
                        {
                            if (clipPluralAlter == clip)
                            {
                                LogVOError(ref SummaryString, PersonString + " VerbphraseClip same reference " + atom.ID + " (plural, alternative == normal)");
                            }
                            else
                            {
                                yield return StartCoroutine(CompareAudioClipData(clipPluralAlter, clip));
                                if (IsDuplicatedClip)
                                {
                                    LogVOError(ref SummaryString, PersonString + " VerbphraseClip duplicate " + atom.ID + " (plural, alternative == normal)");
                                }
                            }

                        }
                    }

                    // The singular alternative is required for every verbphrase, whether or not it
                    // has a plural.
                    AudioClip clipAlter = VOManager.Instance.GetVerbphraseClip(VoiceOverID, atom.ID, false, true);
                    if (!clipAlter)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't VerbphraseClip " + atom.ID + " (alternative)");
                    }
                    else
                    {
                        if (clipAlter == clip)
                        {
                            LogVOError(ref SummaryString, PersonString + " VerbphraseClip same reference " + atom.ID + " (alternative == normal)");
                        }
                        else
                        {
                            yield return StartCoroutine(CompareAudioClipData(clipAlter, clip));
                            if (IsDuplicatedClip)
                            {
                                LogVOError(ref SummaryString, PersonString + " VerbphraseClip duplicate " + atom.ID + " (alternative == normal)");
                            }
                        }

                    }
                }
                else if (atom.IsPredicate())
                {
                    // A predicate has no alternative clip; only its plural, when present, is
                    // checked for duplication.
                    AudioClip clip = VOManager.Instance.GetPredicateClip(VoiceOverID, atom.ID, false);
                    if (!clip)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't PredicateClip " + atom.ID);
                    }

                    if (atom.HasPlural)
                    {
                        AudioClip clipPlural = VOManager.Instance.GetPredicateClip(VoiceOverID, atom.ID, true);
                        if (!clipPlural)
                        {
                            LogVOError(ref SummaryString, PersonString + " haven't PredicateClip " + atom.ID + " (plural)");
                        }
                        else
                        {
                            if (clipPlural == clip)
                            {
                                LogVOError(ref SummaryString, PersonString + " PredicateClip same reference " + atom.ID + " (plural == normal)");
                            }
                            else
                            {
                                yield return StartCoroutine(CompareAudioClipData(clipPlural, clip));
                                if (IsDuplicatedClip)
                                {
                                    LogVOError(ref SummaryString, PersonString + " PredicateClip duplicate " + atom.ID + " (plural == normal)");
                                }
                            }

                        }
                    }
                }
                else if (atom.IsConnector())
                {
                    // A connector always needs both a normal and an alternative clip, and the two
                    // must differ.
                    AudioClip clip = VOManager.Instance.GetConnectorClip(VoiceOverID, atom.ID, false);
                    if (!clip)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't ConnectorClip " + atom.ID);
                    }

                    AudioClip clipConnector = VOManager.Instance.GetConnectorClip(VoiceOverID, atom.ID, true);
                    if (!clipConnector)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't ConnectorClip " + atom.ID + " (alternative)");
                    }
                    else
                    {
                        if (clipConnector == clip)
                        {
                            LogVOError(ref SummaryString, PersonString + " ConnectorClip same reference " + atom.ID + " (alternative == normal)");
                        }
                        else
                        {
                            yield return StartCoroutine(CompareAudioClipData(clipConnector, clip));
                            if (IsDuplicatedClip)
                            {
                                LogVOError(ref SummaryString, PersonString + " ConnectorClip duplicate " + atom.ID + " (alternative == normal)");
                            }
                        }
                    }
                }
                else if (atom.IsFail())
                {
                    // Fail atoms need one special clip, with no variants.
                    AudioClip clip = VOManager.Instance.GetSpecialClip(VoiceOverID, atom.ID);
                    if (!clip)
                    {
                        LogVOError(ref SummaryString, PersonString + " haven't SpecialClip " + atom.ID);
                    }
                }
            }            

            // Reverse pass: every key in this person's loaded clip dictionaries must name an
            // existing atoms row, otherwise that clip is reported as unused.
            if (VOManager.Instance.VO4Gentelmen.ContainsKey(VoiceOverID))
            {
                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].Objects.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused ObjectClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].Subjects.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused SubjectClip " + key);
                    }
                }

                // Single predicate and verbphrase clips also count as unused when the row's _Text
                // is empty, because the row has no singular wording for them to voice.
                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].PredicatesSingle.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null || row4Check._Text.Length <= 0)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused PredicatesSingleClip " + key);
                    }
                }

                // Plural clips check _TextPlural instead, so a row with no plural wording makes
                // its plural clips unused.
                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].PredicatesPlural.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null || row4Check._TextPlural.Length <= 0)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused PredicatesPluralClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].VerbphrasesSingle.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null || row4Check._Text.Length <= 0)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused VerbphrasesSingleClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].VerbphrasesSingleAlternative.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null || row4Check._Text.Length <= 0)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused VerbphrasesSingleAlternativeClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].VerbphrasesPlural.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null || row4Check._TextPlural.Length <= 0)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused VerbphrasesPluralClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].VerbphrasesPluralAlternative.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null || row4Check._TextPlural.Length <= 0 || row4Check._TextPlural == string.Empty)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused VerbphrasesPluralAlternativeClip " + key);
                    }
                    // Every plural-alternative key is logged, and for one specific key the
                    // matching row, or null, is logged as well.
                    Debug.LogError(key);
                    if (key == "FLUNKED_OUT_OF_COMMUNITY_COLLEGE")
                    {
                        Debug.LogError(row4Check);
                        if (row4Check != null)
                        {
                            Debug.LogError(row4Check.ToString());
                        }

                    }
                }

                // Finisher and conjunction clips only need the row to exist; its text is not
                // checked.
                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].Finishers.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused FinishersClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].FinishersAlternative.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused FinishersAlternativeClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].Conjuctions.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused ConjuctionsClip " + key);
                    }
                }

                foreach (string key in VOManager.Instance.VO4Gentelmen[VoiceOverID].ConjuctionsAlternative.Keys)
                {
                    AtomsListRow row4Check = AtomsList.Instance.GetRow(key);
                    if (row4Check == null)
                    {
                        LogVOError(ref SummaryString, PersonString + " unused ConjuctionsAlternativeClip " + key);
                    }
                }
            }

            // Each person's summary starts with "Summary:", so a person with no problems still
            // gets a one-line entry in the total.
            Debug.LogError(SummaryString);
            totalSummary += "\n\n" + SummaryString;
        }

        // Logged once after all people are processed. Entries are separated by blank lines, in the
        // order of genList.
        Debug.LogError(totalSummary);
        
        yield return 0;
    }

	public void CalculatePoints()
	{
		// Shows player 0's score for the current round. Passing null as the second argument is how
		// the score is requested here.
		Points.text = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(0,null).ToString();
	}
    /// <summary>
    /// The game-flow callbacks from the base controller have no effect on the test screen.
    /// </summary>
    public override void OnFailFinished()
    {

    }

    public override void OnGameSentenceFinished(int playerIndex)
    {
        
    }

    public override void OnGameSentencePointsInflicted(int playerIndex)
    {
       
    }

    public override void NextRound()
    {
       
    }

    public override void OnTimerDone()
    {
        
    }

    /// <summary>
    /// Returns false for every hand button index.
    /// </summary>
    public override bool OnHandButton(int index)
    {
        return false;
    }

    /// <summary>
    /// Keeps the base controller's end-of-game behaviour unchanged.
    /// </summary>
    public override void OnGameFinished()
    {
        base.OnGameFinished();
    }

    /// <summary>
    /// Returns false for every cloud button index, like OnHandButton.
    /// </summary>
    public override bool OnCloudButton(int index)
    {
        return false;
    }

    public override void OnPassed(int playerIndex)
    {
        
    }

    public override void OnTeaDrinking()
    {
        
    }
    
    /// <summary>
    /// Text added to the active sentence is ignored, and the typing listener is never called.
    /// </summary>
    public override void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener)
    {
        
    }    
}
