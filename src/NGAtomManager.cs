using System;
using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

// The grammar engine: the atoms of the AtomsList table, the deal of each round, the sentence rules and the scoring.
public class NGAtomManager : AtomManager
{
    private static readonly Atom.AtomType[] StartTypes = { Atom.AtomType.OBJECT, Atom.AtomType.BECAUSE_CONNECTOR };
    private static readonly Atom.AtomType[] EndingTypes = { Atom.AtomType.FINISHER, Atom.AtomType.COMEBACK };
    private static readonly Atom.AtomType[] ContinuingTypes = { Atom.AtomType.AND_CONNECTOR, Atom.AtomType.BUT_CONNECTOR, Atom.AtomType.BECAUSE_CONNECTOR, Atom.AtomType.FINISHER, Atom.AtomType.COMEBACK };

    private bool LimitContinuation;

    public static void CreateSingleton()
    {
        if (_Instance == null)
        {
            GameObject singleton = new GameObject("NGAtomManager");
            _Instance = singleton.AddComponent<NGAtomManager>();
            DontDestroyOnLoad(singleton);
            _Instance.Load();
        }
    }

    // Every row becomes an Atom under the manager. FAIL rows are the failed finishers (the same text in both numbers),
    // COMEBACK rows go by the strength of their tag; the game's atoms are those given to the cloud, the core ones
    // among them belong to no scene and no gentleman.
    public override void Load()
    {
        AtomsList table = AtomsList.Instance;
        for (int i = 0; i < table.Rows.Count; i++)
        {
            GameObject atomObject = new GameObject(table.rowNames[i]);
            atomObject.transform.SetParent(transform);
            Atom atom = atomObject.AddComponent<Atom>();
            atom.SetAtom(table.rowNames[i], table.Rows[i]);
            atom.Index = i;
            Atoms[atom.ID] = atom;

            if (atom.IsFail())
            {
                atom.InitAsFailedFinisher();
                atom.FinisherAlternative = atom.Text;
                FailAtoms.Add(atom);
            }
            else if (atom.IsComeback())
            {
                Atom.ComebackStrengthType strength = Atom.StringToComebackStrengthType(atom.Tags[0]);
                if (!Comebacks.ContainsKey(strength))
                {
                    Comebacks.Add(strength, new AtomList());
                }
                Comebacks[strength].Add(atom);
            }
            else if (atom.IsConnector())
            {
                Connectors.Add(atom);
            }

            if (atom.GiveToCloud)
            {
                AllGameAtoms[atom.ID] = atom;
                if (!atom.IsSceneRestricted() && !atom.IsGentelmanRestricted())
                {
                    CoreAtoms[atom.ID] = atom;
                }
            }
        }
    }

    // The pool of a stage: each game atom Count times, but connectors (dealt by their own rules), atoms of another
    // scene and atoms of a gentleman who does not play.
    public override void LoadScene(string sceneId)
    {
        AllAtomsMultiplied.Clear();
        foreach (Atom atom in AllGameAtoms.Values)
        {
            if (atom.IsConnector() || (atom.IsSceneRestricted() && atom.SceneRestricted != sceneId)
                || (atom.IsGentelmanRestricted() && atom.GentelmanRestricted != GentelmanId(0) && atom.GentelmanRestricted != GentelmanId(1)))
            {
                continue;
            }
            for (int i = 0; i < atom.Count; i++)
            {
                AllAtomsMultiplied.Add(atom);
            }
        }
    }

    public override void PrepareGame()
    {
        base.PrepareGame();
        SetValidNextAtomTypes(0, StartTypes);
        SetValidNextAtomTypes(1, StartTypes);
        ResetPlayerComebacks(0);
        ResetPlayerComebacks(1);
    }

    // The built-in gentleman of a side (a character mod plays as the gentleman it is made from).
    private static string GentelmanId(int playerIndex)
    {
        return playerIndex == 0 ? GameSettings.Instance.GetGentelmanOneId(true) : GameSettings.Instance.GetGentelmanTwoId(true);
    }

    // A gentleman's comebacks of a strength, in table order, are those of his comeback stages 0, 1...: the one of stage s
    // is his once his save reached a later stage, or stage s with at least that strength (GameState.FixComebacksInState),
    // or when all comebacks are unlocked. Every strength has its list, maybe empty.
    public override void ResetPlayerComebacks(int playerIndex)
    {
        base.ResetPlayerComebacks(playerIndex);
        string gentelmanId = GentelmanId(playerIndex);
        GameState.GameData.GentelmanData data;
        GameState.Instance.Data.Gentelmans.TryGetValue(gentelmanId, out data);
        int unlockedStage = data != null ? data.UnlockedComebackStage : 0;
        int unlockedStrength = data != null ? data.UnlockedComebackStrength : 0;

        foreach (Atom.ComebackStrengthType strength in Comebacks.Keys)
        {
            AtomList unlocked = new AtomList();
            int stage = 0;
            foreach (Atom atom in Comebacks[strength].List.Where(a => a.GentelmanRestricted == gentelmanId))
            {
                if (GameSettings.Instance.UnlockAllComebacks || stage < unlockedStage || (stage == unlockedStage && (int)strength <= unlockedStrength))
                {
                    unlocked.Add(atom);
                }
                stage++;
            }
            CurrentPlayerComebacks[playerIndex].Add(strength, unlocked);
        }
    }

    public override Atom GetComeback(int playerIndex, Atom.ComebackStrengthType StrengthType)
    {
        AtomList comebacks;
        if (!CurrentPlayerComebacks[playerIndex].TryGetValue(StrengthType, out comebacks) || comebacks.List.Count == 0)
        {
            return null;
        }
        return comebacks.List[UnityEngine.Random.Range(0, comebacks.List.Count)];
    }

    // ROUND
    // A round starts with empty sentences and deals from the stage's pool. The cloud (one atom per cloud button) holds
    // a BECAUSE, no, one or two AND (And*Propability; each a BUT by ButInsteadAndPropability), a finisher, three objects
    // and two verbphrases, then other atoms of the pool, each once; a "that" verbphrase comes with its predicate.
    // Each hand gets two atoms. The given lists set the cloud and the hands exactly.
    public override void OnRoundBegin(List<string> cloudToSet = null, List<string> leftHandToSet = null, List<string> rightHandToSet = null, bool limitContinuation = false)
    {
        LimitContinuation = limitContinuation;
        ThisRoundUnusedAtoms = new List<Atom>(AllAtomsMultiplied);
        for (int i = 0; i <= 1; i++)
        {
            CurrentSentences[i].Clear();
            SetValidNextAtomTypes(i, StartTypes);
        }

        CurrentCloud.Clear();
        if (cloudToSet != null)
        {
            foreach (string id in cloudToSet)
            {
                CurrentCloud.Add(Atoms[id]);
                ValidateUnusedAtoms(Atoms[id]);
            }
        }
        else
        {
            int size = Cloud.Instance.CloudButtons.Length;
            GameSettings settings = GameSettings.Instance;
            float roll = UnityEngine.Random.value;
            int ands = roll < settings.AndNoPropability ? 0 : roll < settings.AndNoPropability + settings.AndOnePropability ? 1 : 2;
            for (int i = 0; i < ands && CurrentCloud.Count < size; i++)
            {
                CurrentCloud.Add(AndOrBut());
            }
            if (CurrentCloud.Count < size)
            {
                CurrentCloud.Add(Connectors.Find(c => c.IsBECAUSEConnector()));
            }
            DrawToCloud(size, 1, Atom.AtomType.FINISHER);
            DrawToCloud(size, 3, Atom.AtomType.OBJECT);
            DrawToCloud(size, 2, Atom.AtomType.VERBPHRASE);
            DrawToCloud(size, size, null);
            for (int i = CurrentCloud.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                Atom swapped = CurrentCloud[i];
                CurrentCloud[i] = CurrentCloud[j];
                CurrentCloud[j] = swapped;
            }
        }

        GenerateRandomHand(0, 2, leftHandToSet);
        GenerateRandomHand(1, 2, rightHandToSet);
    }

    // Up to count random unused atoms of the type (of any type but predicates when none) not yet in the cloud;
    // a "that" verbphrase only when its predicate is unused and fits in too.
    private void DrawToCloud(int size, int count, Atom.AtomType? type)
    {
        List<Atom> candidates = ThisRoundUnusedAtoms.FindAll(a => (type.HasValue ? a.GetAtomType() == type.Value : !a.IsPredicate()) && !CurrentCloud.Contains(a));
        while (count > 0 && candidates.Count > 0 && CurrentCloud.Count < size)
        {
            Atom atom = candidates[UnityEngine.Random.Range(0, candidates.Count)];
            candidates.RemoveAll(a => a == atom);
            if (atom.HasPredicate())
            {
                Atom predicate = Atoms[atom.OwnedPredicateID];
                if (CurrentCloud.Count + 2 > size || !ValidateUnusedAtoms(predicate))
                {
                    continue;
                }
                CurrentCloud.Add(predicate);
            }
            ValidateUnusedAtoms(atom);
            CurrentCloud.Add(atom);
            count--;
        }
    }

    // An AND, or a BUT by ButInsteadAndPropability.
    private Atom AndOrBut()
    {
        Atom.AtomType type = UnityEngine.Random.value < GameSettings.Instance.ButInsteadAndPropability ? Atom.AtomType.BUT_CONNECTOR : Atom.AtomType.AND_CONNECTOR;
        return Connectors.Find(c => c.GetAtomType() == type);
    }

    // A hand: the given atoms, or random ones of the pool where, by AndOnHandPropability, an AND (or a BUT) takes the
    // last place and that atom goes back to the pool.
    public override void GenerateRandomHand(int playerIndex, int count, List<string> toSet = null)
    {
        List<Atom> hand = CurrentPlayerHands[playerIndex];
        if (toSet != null)
        {
            hand.Clear();
            foreach (string id in toSet)
            {
                hand.Add(Atoms[id]);
                ValidateUnusedAtoms(Atoms[id]);
            }
            return;
        }

        base.GenerateRandomHand(playerIndex, count);
        if (hand.Count > 0 && UnityEngine.Random.value < GameSettings.Instance.AndOnHandPropability)
        {
            ThisRoundUnusedAtoms.Add(hand[hand.Count - 1]);
            hand[hand.Count - 1] = AndOrBut();
        }
    }

    protected override bool ValidateUnusedAtoms(Atom lastChosenAtom)
    {
        return ThisRoundUnusedAtoms.Remove(lastChosenAtom);
    }

    // TURN
    // A pass ends the player's sentence for the round: nothing more is valid for him, and the turn goes on at once
    // (an ending atom has already handed the turn on when its text was typed).
    public override void OnTurnEnd(int playerIndex, bool pass = false)
    {
        List<Atom> atoms = CurrentSentences[playerIndex].Atoms;
        if (pass && (atoms.Count == 0 || !atoms[atoms.Count - 1].IsEndingAtom()))
        {
            SetValidNextAtomTypes(playerIndex);
            GameBaseController.Instance.AddToActiveSentence(playerIndex, string.Empty, new NextTurnTypingListener(false));
        }
    }

    // FLOW
    // The grammar. A clause is a subject OBJECT, a VERBPHRASE in the subject's number and an OBJECT, or, when the
    // verbphrase is a "that" one (it owns a predicate), a subject OBJECT and a PREDICATE in that subject's number:
    //   start, or a connector        -> OBJECT (a subject); only at the start also BECAUSE
    //   subject OBJECT               -> VERBPHRASE, or PREDICATE after a "that" verbphrase
    //   VERBPHRASE                   -> OBJECT (a subject after a "that" verbphrase)
    //   end of a clause (OBJECT that is no subject, or PREDICATE)
    //                                -> AND, BUT, BECAUSE, FINISHER, COMEBACK (only the last two in a round that limits
    //                                   continuation); but a clause opened by a leading BECAUSE ends its context:
    //                                   ", " and the main clause, OBJECT ("because <clause>, <clause>")
    //   FINISHER or COMEBACK         -> nothing: the sentence ends; it reads ", <ending>", in its alternative form when plural.
    // The sentence starts with a capital. The players take turns atom by atom; with GameSettings.AndCarryOn a
    // connector ("and...") gives its player the next atom too.
    public override void OnAtomChosen(Atom chosenAtom, int playerIndex, bool fromTestGrammar = false)
    {
        Sentence sentence = CurrentSentences[playerIndex];
        int index = sentence.Atoms.Count;
        Atom previous = index > 0 ? sentence.Atoms[index - 1] : null;
        bool subject = chosenAtom.IsObject() && (previous == null || !previous.IsVerbphrase() || previous.HasPredicate());
        bool plural = chosenAtom.IsObject() ? chosenAtom.Plural : !chosenAtom.IsConnector() && ShouldNextEnderBePlural(playerIndex);

        string text = AtomText(chosenAtom, plural);
        if (index == 0)
        {
            text = char.ToUpper(text[0]) + text.Substring(1);
        }
        else
        {
            text = (chosenAtom.IsEndingAtom() || sentence.BecauseContextEnds.Contains(index - 1) ? ", " : " ") + text;
        }

        sentence.Atoms.Add(chosenAtom);
        sentence.Plurals.Add(plural);
        sentence.Subjects.Add(subject);
        sentence.String += text;

        switch (chosenAtom.GetAtomType())
        {
            case Atom.AtomType.OBJECT:
                if (subject)
                {
                    SetValidNextAtomTypes(playerIndex, previous != null && previous.HasPredicate() ? Atom.AtomType.PREDICATE : Atom.AtomType.VERBPHRASE);
                }
                else
                {
                    OnClauseEnd(playerIndex);
                }
                break;
            case Atom.AtomType.PREDICATE:
                OnClauseEnd(playerIndex);
                break;
            case Atom.AtomType.VERBPHRASE:
            case Atom.AtomType.AND_CONNECTOR:
            case Atom.AtomType.BUT_CONNECTOR:
            case Atom.AtomType.BECAUSE_CONNECTOR:
                SetValidNextAtomTypes(playerIndex, Atom.AtomType.OBJECT);
                break;
            default:
                SetValidNextAtomTypes(playerIndex);
                break;
        }

        GameBaseController.Instance.AddToActiveSentence(playerIndex, text, new NextTurnTypingListener(chosenAtom.IsConnector() && GameSettings.Instance.AndCarryOn));
    }

    private void OnClauseEnd(int playerIndex)
    {
        Sentence sentence = CurrentSentences[playerIndex];
        if (sentence.Atoms[0].IsBECAUSEConnector() && sentence.BecauseContextEnds.Count == 0)
        {
            sentence.BecauseContextEnds.Add(sentence.Atoms.Count - 1);
            SetValidNextAtomTypes(playerIndex, Atom.AtomType.OBJECT);
        }
        else
        {
            SetValidNextAtomTypes(playerIndex, LimitContinuation ? EndingTypes : ContinuingTypes);
        }
    }

    private void SetValidNextAtomTypes(int playerIndex, params Atom.AtomType[] types)
    {
        ValidNextAtomTypes[playerIndex].Clear();
        ValidNextAtomTypes[playerIndex].AddRange(types);
        List<Atom.AtomType> mirror = playerIndex == 0 ? _ValidNextAtomTypesPlayer1 : _ValidNextAtomTypesPlayer2;
        mirror.Clear();
        mirror.AddRange(types);
    }

    // The number that the next verbphrase, predicate or ending agrees with: that of the last subject of the sentence
    // (up to the atom at phraseIndex when one is given); singular before any subject.
    public override bool ShouldNextEnderBePlural(int playerIndex, int phraseIndex = -1)
    {
        Sentence sentence = CurrentSentences[playerIndex];
        for (int i = phraseIndex < 0 ? sentence.Atoms.Count - 1 : phraseIndex; i >= 0; i--)
        {
            if (sentence.Subjects[i])
            {
                return sentence.Plurals[i];
            }
        }
        return false;
    }

    // An atom as the sentence says it: verbphrases and predicates in their plural form, endings in their alternative.
    private static string AtomText(Atom atom, bool plural)
    {
        if (!plural || atom.IsObject())
        {
            return atom.Text;
        }
        return atom.IsEndingAtom() ? atom.FinisherAlternative : atom.TextPlural;
    }

    // SCORING
    // A sentence scores clause by clause (an unfinished clause scores nothing):
    //   base  = BasePointsMultiplier x depth (the clause's place in the sentence: 1, 2, 3...)
    //         + SubstanceGroupPoints for each substance group that at least MinCloseGroupAtoms of its atoms share (a combo:
    //           the group's first atom's ID -> the count) + FlavourGroupPoints for each such flavour group;
    //   score = base x VulnerabilityMultiplayer when a tag of its atoms is a vulnerability of the opponent
    //                x SceneRestrictedAtomMultiplayer when one of its atoms belongs to a scene
    //                x GentelmanRestrictedAtomMultiplayer when one of its atoms belongs to the speaker.
    // A finisher or comeback adds its FinisherScore, a connector nothing. The total is rounded up with AlwaysCeilScore.
    public override float ComputeCurrentRoundScoreForPlayer(int playerIndex, Dictionary<string, int> combos = null)
    {
        GameSettings settings = GameSettings.Instance;
        Sentence sentence = CurrentSentences[playerIndex];
        GentelmenListRow opponent = GentelmenListManager.GetGentelmanDesc(playerIndex == 0 ? settings.GetGentelmanTwoId() : settings.GetGentelmanOneId());
        List<string> vulnerabilities = opponent != null ? opponent._Vulnerability : new List<string>();
        string speakerId = GentelmanId(playerIndex);

        sentence.PhraseScorings.Clear();
        float total = 0f;
        int depth = 0;
        int clauseStart = 0;
        for (int i = 0; i < sentence.Atoms.Count; i++)
        {
            Atom atom = sentence.Atoms[i];
            if (atom.IsConnector())
            {
                sentence.AddPhraseScoring(i, atom.Text, 0f);
                clauseStart = i + 1;
            }
            else if (atom.IsEndingAtom())
            {
                sentence.AddPhraseScoring(i, AtomText(atom, sentence.Plurals[i]), atom.FinisherScore, 1f, atom.FinisherScore);
                total += atom.FinisherScore;
            }
            else if ((atom.IsObject() && !sentence.Subjects[i]) || atom.IsPredicate())
            {
                depth++;
                List<Atom> clause = sentence.Atoms.GetRange(clauseStart, i - clauseStart + 1);
                float baseScore = settings.BasePointsMultiplier * depth
                    + GroupPoints(clause, a => a.SubstanceGroup, settings.SubstanceGroupPoints, combos)
                    + GroupPoints(clause, a => a.FlavourGroup, settings.FlavourGroupPoints, null);

                List<PhraseScoring.MulData> multipliers = new List<PhraseScoring.MulData>();
                string tag = clause.SelectMany(a => a.Tags).FirstOrDefault(vulnerabilities.Contains);
                if (tag != null)
                {
                    multipliers.Add(new PhraseScoring.MulData(settings.VulnerabilityMultiplayer, "vulnerability " + tag));
                }
                Atom sceneAtom = clause.Find(a => a.IsSceneRestricted());
                if (sceneAtom)
                {
                    multipliers.Add(new PhraseScoring.MulData(settings.SceneRestrictedAtomMultiplayer, "scene " + sceneAtom.SceneRestricted));
                }
                if (clause.Exists(a => a.IsGentelmanRestricted() && a.GentelmanRestricted == speakerId))
                {
                    multipliers.Add(new PhraseScoring.MulData(settings.GentelmanRestrictedAtomMultiplayer, "gentleman " + speakerId));
                }

                float score = multipliers.Aggregate(baseScore, (product, mul) => product * mul.value);
                string text = string.Join(" ", Enumerable.Range(clauseStart, clause.Count).Select(k => AtomText(sentence.Atoms[k], sentence.Plurals[k])));
                sentence.AddPhraseScoring(clauseStart, text, score, 1f, baseScore, multipliers);
                total += score;
                clauseStart = i + 1;
            }
        }

        if (settings.AlwaysCeilScore)
        {
            total = Mathf.Ceil(total);
        }

        GameBaseController game = GameBaseController.Instance;
        LogPanel log = game && game.Players[playerIndex] ? game.Players[playerIndex].MyLogPanel : LogPanel.Instance;
        if (log)
        {
            log.Show(sentence, total);
        }
        return total;
    }

    // Points for each group that at least MinCloseGroupAtoms atoms of a clause share.
    private static float GroupPoints(List<Atom> clause, Func<Atom, string> group, float points, Dictionary<string, int> combos)
    {
        float sum = 0f;
        foreach (IGrouping<string, Atom> atoms in clause.Where(a => group(a).Length > 0).GroupBy(group))
        {
            int count = atoms.Count();
            if (count >= GameSettings.Instance.MinCloseGroupAtoms)
            {
                sum += points;
                if (combos != null)
                {
                    combos[atoms.First().ID] = count;
                }
            }
        }
        return sum;
    }
}
