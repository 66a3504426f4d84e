/*
 * Holds the shared state and flow of a two-player game in which players build sentences from
 * atoms. Subclasses supply the loading, round setup, scoring, turn end and comeback logic.
 * PrepareGame must run before the round, turn and choice methods, because it allocates the
 * per-player arrays they index with 0 and 1. A player's pick goes through OnAtomChoosing, which
 * checks the atom's type against that player's ValidNextAtomTypes list and passes accepted atoms
 * to OnAtomChosen. GenerateRandomHand draws from ThisRoundUnusedAtoms and calls
 * ValidateUnusedAtoms after each pick; OnRoundEnd empties that pool, the sentences and the
 * valid-type lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AtomManager : MonoBehaviour
{
    /// <summary>
    /// Wraps a list of atoms in a serializable class; it is the value type of
    /// DictionaryComebackStrengthType2AtomList.
    /// </summary>
    [Serializable]
    public class AtomList
    {
        [ SerializeField] public List<Atom> List = new List<Atom>();
        // CONSTRUCTORS
		public AtomList() { }

        // FUNCTIONS
        public void Add(Atom elem) { List.Add(elem); }
        public bool Contains(Atom elem) { return List.Contains(elem); }
        public void Clear() { List.Clear(); }
    }
    [SerializableAttribute] public class DictionaryComebackStrengthType2AtomList : SerializableDictionary<Atom.ComebackStrengthType, AtomList> { }
    protected static AtomManager _Instance = null;
    /// <summary>
    /// Nothing here assigns _Instance; when it is null the getter logs an error and still returns
    /// null.
    /// </summary>
    public static AtomManager Instance { get { if (null == _Instance) { Debug.LogError("No AtomManager Instance created"); } return (_Instance); } }
	public Dictionary<string, Atom> Atoms = new Dictionary<string, Atom>();
	public Dictionary<string, Atom> CoreAtoms = new Dictionary<string, Atom>();
	public Dictionary<string, Atom> AllGameAtoms = new Dictionary<string, Atom>();
    public List<Atom> Connectors = new List<Atom>();


    
    public Sentence[] CurrentSentences = null;

    /// <summary>
    /// Indexed by player, 0 or 1, and lists the atom types that player may add next. It stays null
    /// until PrepareGame, so GetValidNextAtomTypes throws before then.
    /// </summary>
    protected List<Atom.AtomType>[] ValidNextAtomTypes = null;
    public List<Atom.AtomType> GetValidNextAtomTypes(int playerIndex) { return (ValidNextAtomTypes[playerIndex]); }
    protected int CurrentPlayerIndex = 1;

    /// <summary>
    /// The pool GenerateRandomHand draws from; PrepareGame replaces it and OnRoundEnd empties it.
    /// </summary>
    protected List<Atom> ThisRoundUnusedAtoms = new List<Atom>();
    
    public List<Atom>[] CurrentPlayerHands = null;
    public DictionaryComebackStrengthType2AtomList Comebacks = new DictionaryComebackStrengthType2AtomList();
    public DictionaryComebackStrengthType2AtomList[] CurrentPlayerComebacks = null;
    public List<Atom> CurrentCloud = null;

    protected List<Atom> FailAtoms = new List<Atom>();
    protected List<Atom> AllAtomsMultiplied = new List<Atom>();
    

    public List<Atom.AtomType> _ValidNextAtomTypesPlayer1 = new List<Atom.AtomType>();
    public List<Atom.AtomType> _ValidNextAtomTypesPlayer2 = new List<Atom.AtomType>();
    
    //////////////////////////////////////////////////////////////
    // FUNCTIONS /////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////
    public virtual void Load() { }
	public virtual void LoadScene (string sceneId){}
    public virtual void PrepareGame()
    {
        Debug.Log("AtomManager - PrepareGame()");
        ThisRoundUnusedAtoms = new List<Atom>();

        CurrentSentences = new Sentence[2];
        CurrentSentences[0] = new Sentence();
        CurrentSentences[1] = new Sentence();

        // Both players start each game able to play only an OBJECT or a BECAUSE_CONNECTOR atom.
        ValidNextAtomTypes = new List<Atom.AtomType>[2];
        ValidNextAtomTypes[0] = new List<Atom.AtomType>();
        ValidNextAtomTypes[1] = new List<Atom.AtomType>();

        ValidNextAtomTypes[0].Add(Atom.AtomType.OBJECT);
        ValidNextAtomTypes[1].Add(Atom.AtomType.OBJECT);

        ValidNextAtomTypes[0].Add(Atom.AtomType.BECAUSE_CONNECTOR);
        ValidNextAtomTypes[1].Add(Atom.AtomType.BECAUSE_CONNECTOR);

        CurrentPlayerHands = new List<Atom>[2];
        CurrentPlayerHands[0] = new List<Atom>();
        CurrentPlayerHands[1] = new List<Atom>();

        CurrentPlayerComebacks = new DictionaryComebackStrengthType2AtomList[2];
        CurrentPlayerComebacks[0] = new DictionaryComebackStrengthType2AtomList();
        CurrentPlayerComebacks[1] = new DictionaryComebackStrengthType2AtomList();

        CurrentCloud = new List<Atom>();
    }

    public void OnGameBegin()
    {
    }

    // ROUND
    public abstract void OnRoundBegin(List<string> cloudToSet = null, List<string> leftHandToSet = null, List<string> rightHandToSet = null, bool limitContinuation = false);
    public virtual void ResetPlayerComebacks(int playerIndex)
    {
        CurrentPlayerComebacks[playerIndex].Clear();
    }
    public virtual void GenerateRandomHand(int playerIndex, int count, List<string> toSet = null)
    {
        // The hand is cleared first, so count is the target size of the new hand, not a number
        // added to the old one.
        CurrentPlayerHands[playerIndex].Clear();

        for (int i = 0; i < count; i++)
        {
            // The loop stops early only when the pool is empty: asking for 5 atoms from a pool
            // that empties after 3 picks gives a 3-atom hand.
            if (0 == ThisRoundUnusedAtoms.Count)
            {
                break;
            }

            // The upper bound of the integer Range is exclusive, so rand falls between 0 and Count
            // - 1.
            int rand = UnityEngine.Random.Range(0, ThisRoundUnusedAtoms.Count);
            Atom atom = ThisRoundUnusedAtoms[rand];


            // The atom is not removed from the pool here; whether it can be drawn again depends on
            // what ValidateUnusedAtoms does with it.
            CurrentPlayerHands[playerIndex].Add(atom);
            ValidateUnusedAtoms(atom);
        }
    }
    protected abstract bool ValidateUnusedAtoms(Atom lastChosenAtom);
    public abstract float ComputeCurrentRoundScoreForPlayer(int playerIndex, Dictionary<string, int> combos = null);

    public virtual void OnRoundEnd()
    {
        // Runs for players 0 and 1 and clears their on-screen sentence text and log panel. It
        // needs GameBaseController.Instance with at least two players.
        for (int i = 0; i <= 1; i++)
        {
            CurrentSentences[i].Clear();
            ValidNextAtomTypes[i].Clear();
    
            GameBaseController.Instance.Players[i].SetActiveSentenceText(string.Empty);
            GameBaseController.Instance.Players[i].MyLogPanel.Clear();
        }
        ThisRoundUnusedAtoms.Clear();
        
        
    }

    // TURN
    public void OnTurnBegin(int playerIndex)
    {
        // The log panel is cleared only when the controller and that player's entry both test
        // true. The grammar container is refreshed whenever the controller alone does.
        if (GameBaseController.Instance && GameBaseController.Instance.Players[playerIndex])
        {
            GameBaseController.Instance.Players[playerIndex].MyLogPanel.Clear();
        }
        
        if (GameBaseController.Instance)
        {
            GameBaseController.Instance.UpdateTestGrammarAtomsContainer();
        }
    }
    public abstract void OnTurnEnd(int playerIndex, bool pass = false);

    // FLOW
    public AtomChoiceResult OnAtomChoosing(Atom chosenAtom, int playerIndex, bool fromCloud = true, bool fromTestGrammar = false)
    {

        if (SceneController.Instance && GameBaseController.Instance)
        {
            // The fail counter is reset before validation, so a rejected pick resets it too.
            GameBaseController.Instance.Players[playerIndex].SideNotifierUI.CurrentFailsCount = 0;
        }

        // A rejected atom returns FAIL without calling OnAtomChosen or refreshing the test-grammar
        // buttons.
        if (IsNextAtomValid(playerIndex, chosenAtom))
        {
            OnAtomChosen(chosenAtom, playerIndex, fromTestGrammar);

            if (GameBaseController.Instance._TestGrammarAtomsContainer)
            {
                GameBaseController.Instance._TestGrammarAtomsContainer.UpdateButtons();
            }
            
            // An accepted atom for which IsEndingAtom() holds returns FORCED_PASS, and any other
            // accepted atom returns SUCCESS.
            return (chosenAtom.IsEndingAtom() ? AtomChoiceResult.FORCED_PASS : AtomChoiceResult.SUCCESS);
        }
        else
        {
            return (AtomChoiceResult.FAIL);
        }
    }
    public enum AtomChoiceResult { SUCCESS, FAIL, FORCED_PASS };
    public abstract void OnAtomChosen(Atom chosenAtom, int playerIndex, bool fromTestGrammar = false);
    
    public abstract Atom GetComeback(int playerIndex, Atom.ComebackStrengthType StrengthType);
    public abstract bool ShouldNextEnderBePlural(int playerIndex, int phraseIndex = -1);
    
    // Used to not break the player's throw when they don't select any atom of the sentence
    // and also not force them to end their sentence.
    public virtual void OnCritical(int playerIndex)
    {

    }
    
    public bool IsNextAtomValid(int playerIndex, Atom nextAtom)
    {
        if (GameSettings.Instance.ShowOtherLogs)
        {
	        Debug.Log("IsNextAtomValid " + playerIndex);
        }
        // Only the atom's type is checked against the list, not which atom it is.
        return (ValidNextAtomTypes[playerIndex].Contains(nextAtom.GetAtomType()));
    }
	
	public bool IsNextAtomTypeValid(int playerIndex, Atom.AtomType nextAtomType)
	{
        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log("IsNextAtomTypeValid " + playerIndex);    
        }
		   
        return (ValidNextAtomTypes[playerIndex].Contains(nextAtomType));
	}
	
	public string GetNextAtomValidAsString(int playerIndex)
	{
		string line = string.Empty;
		foreach (Atom.AtomType type in ValidNextAtomTypes[playerIndex])
		{
			// Each type is followed by a space, so OBJECT and BECAUSE_CONNECTOR give "OBJECT
			// BECAUSE_CONNECTOR " with a trailing space. An empty list gives an empty string.
			line += type + " ";
		}
		return line;
    }
    // Cloud's atoms
    public void AddToCurrentCloud(string atomID) { CurrentCloud.Add(Atoms[atomID]); }
    /// <summary>
    /// Appends to the existing hand without clearing it, unlike GenerateRandomHand.
    /// </summary>
    public virtual void AddToCurrentHand(int playerIndex, string atomID)
    {
        Debug.Log("AddToCurrentHand " + playerIndex + " " + atomID);
        if (!Atoms.ContainsKey(atomID))
        {
            Debug.Log("Atoms desn't contain a key: " + atomID);   
        }
        CurrentPlayerHands[playerIndex].Add(Atoms[atomID]);
    }
    
    /// <summary>
    /// By default any sentence may be finished.
    /// </summary>
    public virtual bool SentenceCanBeFinished(int playerIndex)
    {
        return true;
    }
    
    /// <summary>
    /// Returns a uniformly random entry of FailAtoms.
    /// </summary>
    public Atom GetFailedAtom() { return (FailAtoms[ UnityEngine.Random.Range(0, FailAtoms.Count) ]); }
	
    [Serializable]
    public class PhraseScoring
    {
        public string PhraseString;
        public float PhraseScore;
        public float PhraseBaseScore;
        /// <summary>
        /// Defaults to 1 unless AddPhraseScoring sets another percentage.
        /// </summary>
        public float PhrasePercentage = 1f;
        public List<MulData> PhraseMulList = new List<MulData>();
        [Serializable]
        public class MulData
        {
            public float value;
            public string source = string.Empty;
            public MulData(float newValue, string newSource)
            {
                value = newValue;
                source = newSource;
            }
        }
        public void AddMulData(float newValue, string newSource)
        {
            MulData newData = new MulData(newValue, newSource);
            PhraseMulList.Add(newData);
        }

        
        /// <summary>
        /// Stays -1 until AddPhraseScoring stores a key atom id.
        /// </summary>
        public int KeyAtomID = -1;
    }

    [Serializable]
    public class Sentence
    {
        public string String = string.Empty;
        public List<Atom> Atoms = new List<Atom>();
        public List<bool> Plurals = new List<bool>();
        public List<int> BecauseContextEnds = new List<int>();
        public List<bool> Subjects = new List<bool>();
        public List<PhraseScoring> PhraseScorings = new List<PhraseScoring>();
        public void AddPhraseScoring(int keyAtomID, string phraseString, float score, float percentage = 1f, float basScore = 0f, List<PhraseScoring.MulData> mul_list = null)
        {
 
                if (GameSettings.Instance.ShowOtherLogs)
                {
	               Debug.Log("AddPhraseScoring: " + phraseString);
                }
			   

            PhraseScoring newPhraseScoring = new PhraseScoring();
            newPhraseScoring.KeyAtomID = keyAtomID;
            newPhraseScoring.PhraseString = phraseString;
            newPhraseScoring.PhraseScore = score;
            newPhraseScoring.PhrasePercentage = percentage;
            newPhraseScoring.PhraseBaseScore = basScore;
            // The caller's list object itself is stored, so later changes to that list show in
            // this scoring. Without one, the entry keeps its own empty list.
            if (null != mul_list) { newPhraseScoring.PhraseMulList = mul_list; }

            PhraseScorings.Add(newPhraseScoring);
        }
        /// <summary>
        /// Empties every field so the same Sentence object can be reused; OnRoundEnd calls this for
        /// both players.
        /// </summary>
        public void Clear()
        {
            String = string.Empty;
            Atoms.Clear();
            Plurals.Clear();
            BecauseContextEnds.Clear();
            Subjects.Clear();
            PhraseScorings.Clear();
        }
        /// <summary>
        /// Appends one false per atom without clearing Subjects first: a sentence with 3 atoms and
        /// 1 existing subject ends with 4 entries.
        /// </summary>
        public void CheatSubjects()
        {
            for (int i = 0; i < Atoms.Count; i++)
            {
                Subjects.Add(false);
            }
        }

    }
}
