using System;
using System.Collections.Generic;
using UnityEngine;

public class NGAtomManager : AtomManager
{
    private const string Duel = "owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match";

    public static void CreateSingleton()
    {
        if (_Instance == null)
        {
            GameObject singleton = new GameObject("NGAtomManager");
            _Instance = singleton.AddComponent<NGAtomManager>();
            DontDestroyOnLoad(singleton);
        }
    }

    public override void OnRoundBegin(List<string> cloudToSet = null, List<string> leftHandToSet = null, List<string> rightHandToSet = null, bool limitContinuation = false) { throw new NotImplementedException(Duel); }
    protected override bool ValidateUnusedAtoms(Atom lastChosenAtom) { throw new NotImplementedException(Duel); }
    public override float ComputeCurrentRoundScoreForPlayer(int playerIndex, Dictionary<string, int> combos = null) { throw new NotImplementedException(Duel); }
    public override void OnTurnEnd(int playerIndex, bool pass = false) { throw new NotImplementedException(Duel); }
    public override void OnAtomChosen(Atom chosenAtom, int playerIndex, bool fromTestGrammar = false) { throw new NotImplementedException(Duel); }
    public override Atom GetComeback(int playerIndex, Atom.ComebackStrengthType StrengthType) { throw new NotImplementedException(Duel); }
    public override bool ShouldNextEnderBePlural(int playerIndex, int phraseIndex = -1) { throw new NotImplementedException(Duel); }
}
