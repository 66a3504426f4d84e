/*
 * Builds a panel of clickable atom buttons grouped into columns by atom type, colours each column
 * to show which atom types may come next, and passes clicks to the atom manager. Ini clears and
 * rebuilds the buttons, then runs ResetButtons, UpdateButtons and the column sorting, in that
 * order. OnAtomClicked commits a valid atom and, outside the test harness, applies the turn
 * outcome and hides the panel. While the panel is enabled the shared timer is paused, and on
 * disable it resumes only if it was running before.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class TestGrammarAtomsContainer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so buttons can route clicks here without holding a reference; if several
    /// containers wake, the last one to wake wins.
    /// </summary>
    public static TestGrammarAtomsContainer Instance;

    public TestGrammarButton TestGrammarButtonPrefab;

    public VerticalLayoutGroup objects;
    public VerticalLayoutGroup predicates;
    public VerticalLayoutGroup verbphrases;
    public VerticalLayoutGroup connectors;
    public VerticalLayoutGroup finishers;
    public VerticalLayoutGroup comebacks;

    public Image objectsBackground;
    public Image predicatesBackground;
    public Image verbphrasesBackground;
    public Image connectorsBackground;
    public Image finishersBackground;
    public Image comebacksBackground;

    /// <summary>
    /// Connector buttons are tracked one by one because connector validity is shown on each button,
    /// not on the connectors column; each stays null if no atom of that type was supplied.
    /// </summary>
    private TestGrammarButton AndConnectorButton;
    private TestGrammarButton BecauseConnectorButton;
    private TestGrammarButton ButConnectorButton;

    private Color DefaultButtonColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Semi-transparent white, used on the connectors column while the individual connector buttons
    /// carry the valid or invalid colour.
    /// </summary>
    private Color DefaultBackgroundColor = new Color(1, 1, 1, 0.5f);
    private Color ValidBackgroundColor = new Color(0, 1, 0, 1);
    private Color InvalidBackgroundColor = new Color(1, 0, 0, 1);

    /// <summary>
    /// Every button Ini creates, including the comeback strength headers, so the next Ini can
    /// destroy them all.
    /// </summary>
    public List<TestGrammarButton> ButtonsList = new List<TestGrammarButton>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Remembers whether the timer was already paused when this panel opened, so closing the panel
    /// does not resume a timer that was paused elsewhere.
    /// </summary>
    private bool TimerWasPaused;

    void OnEnable() 
    {
        if (Timer.Instance)
        {
            TimerWasPaused = Timer.Instance.IsPaused();
            Timer.Instance.Pause();
        }
    }

    void OnDisable()
    {
        if (Timer.Instance && !TimerWasPaused)
        {
            Timer.Instance.Resume();
        }
    }

    private void Update() 
    {
        // Keyboard closing applies only in game mode; under the test harness the panel stays open.
        if (TestGrammarController.TestInstance == null)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.F1))
            {
                gameObject.SetActive(false);
            }
        }
    }

    private bool WasIni;
    public void Ini(Dictionary<string, Atom> AvailableAtoms, AtomManager.DictionaryComebackStrengthType2AtomList AvailableComebacks)
    {
        // Both inputs are checked before anything is destroyed, so a null argument leaves the
        // previous buttons in place.
        if (AvailableAtoms == null)
        {
            Debug.LogError("AvailableAtoms = null"); return;
        }
        if (AvailableComebacks == null)
        {
            Debug.LogError("AvailableComebacks = null"); return;
        }

        foreach(TestGrammarButton button in ButtonsList)
        {
            if(button)
            {
                // DestroyImmediate rather than Destroy: Unity only removes destroyed objects at
                // the end of the frame, so the GetComponentsInChildren calls in SortTransform and
                // SetPlural would otherwise still find the old buttons.
                DestroyImmediate(button.gameObject);
            }
        }
        ButtonsList.Clear();

        foreach (Atom atom in AvailableAtoms.Values)
        {
            // Atoms with GiveToCloud false get no button at all.
            if (!atom.GiveToCloud)
                continue;

            TestGrammarButton button = Instantiate(TestGrammarButtonPrefab);
            ButtonsList.Add(button);
            button.SetAtom(atom);

            if (!atom.GiveToCloud)
                button.Text.text += " (!)";

            // The atom type picks the column; any type without its own case falls back to the
            // connectors column.
            switch (atom.GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    button.GetComponent<RectTransform>().SetParent(objects.GetComponent<RectTransform>());
                    // Object buttons are made one and a half times the prefab's preferred height,
                    // so 40 becomes 60.
                    button.GetComponent<LayoutElement>().preferredHeight *= 1.5f;
                    break;
                case Atom.AtomType.VERBPHRASE:
                    button.GetComponent<RectTransform>().SetParent(verbphrases.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.AND_CONNECTOR:
                case Atom.AtomType.BECAUSE_CONNECTOR:
                case Atom.AtomType.BUT_CONNECTOR:
                    button.GetComponent<RectTransform>().SetParent(connectors.GetComponent<RectTransform>());

                    // If several atoms share a connector type, the last one iterated is the one
                    // tracked for colouring.
                    if (atom.GetAtomType() == Atom.AtomType.AND_CONNECTOR)
                        AndConnectorButton = button;
                    else if (atom.GetAtomType() == Atom.AtomType.BECAUSE_CONNECTOR)
                        BecauseConnectorButton = button;
                    else if (atom.GetAtomType() == Atom.AtomType.BUT_CONNECTOR)
                        ButConnectorButton = button;

                    break;
                case Atom.AtomType.FINISHER:
                    button.GetComponent<RectTransform>().SetParent(finishers.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.COMEBACK:
                    button.GetComponent<RectTransform>().SetParent(comebacks.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.PREDICATE:
                    button.GetComponent<RectTransform>().SetParent(predicates.GetComponent<RectTransform>());
                    break;

                case Atom.AtomType.FAIL:
                    // do nothing
                    break;

                default:
                    button.GetComponent<RectTransform>().SetParent(connectors.GetComponent<RectTransform>());
                    break;
            }

            // SetParent keeps the world position by default, which can rescale the button relative
            // to its new parent; resetting the scale to one restores the prefab's size.
            button.transform.localScale = Vector3.one;
        }

        // Comebacks are grouped by strength: each strength gets a header button with no atom,
        // followed by one button for each atom of that strength.
        foreach (Atom.ComebackStrengthType strength in AvailableComebacks.Keys)
        {
            TestGrammarButton button = Instantiate(TestGrammarButtonPrefab);
            ButtonsList.Add(button);
            button.Text.text = strength.ToString();
            button.GetComponent<RectTransform>().SetParent(comebacks.GetComponent<RectTransform>());
            button.transform.localScale = Vector3.one;

            foreach (Atom atom in AvailableComebacks[strength].List)
            {
                button = Instantiate(TestGrammarButtonPrefab);
                ButtonsList.Add(button);
                button.SetAtom(atom);

                button.GetComponent<RectTransform>().SetParent(comebacks.GetComponent<RectTransform>());
                button.transform.localScale = Vector3.one;
            }
        }

        // ResetButtons sets the starting colours and singular text, then UpdateButtons overrides
        // them from the current player's state; sorting comes last so it orders buttons by their
        // final labels.
        ResetButtons();
        UpdateButtons();

        SortTransform(objects.transform);
        SortTransform(predicates.transform);
        SortTransform(verbphrases.transform);
        SortTransform(connectors.transform);
        // Comebacks are not sorted, so each strength header stays directly above its atoms.
        SortTransform(finishers.transform);

        WasIni = true;
    }

    /// <summary>
    /// Called by a button click. Validity is checked for the current player before anything is
    /// committed; an invalid atom changes no state and only produces a message under the harness.
    /// </summary>
    public void OnAtomClicked(Atom atom)
    {
        int currentPlayer = GameBaseController.Instance.GetCurrentPlayerIndex();

        bool valid = AtomManager.Instance.IsNextAtomValid(currentPlayer, atom);
        if (valid) 
        {
            AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atom, currentPlayer, fromCloud: false, fromTestGrammar: true);

            // Under the test harness only the first sentence and some diagnostics are shown; turn
            // handling and the timer are skipped, and the panel stays open.
            if (TestGrammarController.TestInstance)
            {
                TestGrammarController.TestInstance.Sentence.text = AtomManager.Instance.CurrentSentences[0].String;
                TestGrammarController.TestInstance.Messages.text = "Atom " + atom.ID + " chosen, next valid atom types: " + AtomManager.Instance.GetNextAtomValidAsString(0) + " | next plural: " + AtomManager.Instance.ShouldNextEnderBePlural(0, -1);
            }
            else
            {
                if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
                {
                    // A forced pass notifies the player first and then also takes the branch below
                    // that ends the turn.
                    GameBaseController.Instance.Players[currentPlayer].OnForcedPassed();
                }

                if (result == AtomManager.AtomChoiceResult.FAIL)
                {
                    GameBaseController.Instance.PlayFail(null);
                }
                else if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
                {
                    // The listener goes into whichever slot the sentence UI is using, depending on
                    // whether it is expanding.
                    if (GameBaseController.Instance.Players[currentPlayer].SentenceUI.IsExpanding())
                    {
                        GameBaseController.Instance.Players[currentPlayer].SentenceUI.typingListenerWhenExpanded = new NextTurnTypingListener(false);
                    }
                    else
                    {
                        GameBaseController.Instance.Players[currentPlayer].SentenceUI.typingListener = new NextTurnTypingListener(false);
                    }

                    AtomManager.Instance.OnTurnEnd(currentPlayer, true);
                }
                else
                {
                    // Any result other than FAIL or FORCED_PASS restarts the timer.
                    if (Timer.Instance)
                    {
                        Timer.Instance.TimerRestart(-1);
                    }
                }
            }
        }
        else
        {
            if (TestGrammarController.TestInstance)
            {
                TestGrammarController.TestInstance.Messages.text = "Atom " + atom.ID + " type " + atom.GetAtomType() + " is not valid";
            }
        }
        
        // In game mode the panel closes after every click, valid or not.
        if (!TestGrammarController.TestInstance)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches predicate and verb phrase labels between their plural and singular forms. An empty
    /// form leaves the label unchanged, so a verb phrase with no plural text keeps showing whatever
    /// it showed last.
    /// </summary>
    public void SetPlural(bool value)
    {
        List<TestGrammarButton> buttons = new List<TestGrammarButton>();

        TestGrammarButton[] predicatesButtons = predicates.GetComponentsInChildren<TestGrammarButton>();
        TestGrammarButton[] verbphrasesButtons = verbphrases.GetComponentsInChildren<TestGrammarButton>();

        buttons.AddRange(predicatesButtons);
        buttons.AddRange(verbphrasesButtons);

        foreach (TestGrammarButton button in buttons)
        {
            if (value)
            {
                if(button.Atom.TextPlural.Length > 0)
                    button.Text.text = button.Atom.TextPlural;
            }
            else
            {
                if(button.Atom.Text.Length > 0)
                    button.Text.text = button.Atom.Text;
            }
        }
    }

    /// <summary>
    /// Marks every column and connector button invalid, then marks valid those whose types are in
    /// the list. A valid connector type sets the connectors column to the neutral colour and turns
    /// only that connector's button green. For example, the list {OBJECT, BUT_CONNECTOR} gives a
    /// green objects column, a neutral connectors column with only But green, and red everywhere
    /// else.
    /// </summary>
    public void UpdateButtons()
    {
        objectsBackground.color = InvalidBackgroundColor;
        predicatesBackground.color = InvalidBackgroundColor;
        verbphrasesBackground.color = InvalidBackgroundColor;
        finishersBackground.color = InvalidBackgroundColor;
        comebacksBackground.color = InvalidBackgroundColor;
        connectorsBackground.color = InvalidBackgroundColor;

        if (AndConnectorButton)
            AndConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;

        if (BecauseConnectorButton)
            BecauseConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;

        if (ButConnectorButton)
            ButConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;

        List<Atom.AtomType> types = AtomManager.Instance.GetValidNextAtomTypes(GameBaseController.Instance.GetCurrentPlayerIndex());
        foreach (Atom.AtomType type in types)
        {
            switch (type)
            {
                case Atom.AtomType.OBJECT:
                    objectsBackground.color = ValidBackgroundColor;
                    break;
                case Atom.AtomType.VERBPHRASE:
                    verbphrasesBackground.color = ValidBackgroundColor;
                    break;
                case Atom.AtomType.AND_CONNECTOR:
                    connectorsBackground.color = DefaultBackgroundColor;

                    if (AndConnectorButton)
                        AndConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;

                    break;
                case Atom.AtomType.BECAUSE_CONNECTOR:
                    connectorsBackground.color = DefaultBackgroundColor;

                    if (BecauseConnectorButton)
                        BecauseConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;

                    break;
                case Atom.AtomType.BUT_CONNECTOR:
                    connectorsBackground.color = DefaultBackgroundColor;

                    if (ButConnectorButton)
                        ButConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;

                    break;
                case Atom.AtomType.FINISHER:
                    finishersBackground.color = ValidBackgroundColor;
                    break;
                case Atom.AtomType.COMEBACK:
                    comebacksBackground.color = ValidBackgroundColor;
                    break;
                case Atom.AtomType.PREDICATE:
                    predicatesBackground.color = ValidBackgroundColor;
                    break;

                case Atom.AtomType.CONTINUATION:
                    // do nothing
                    break;

                case Atom.AtomType.FAIL:
                    // do nothing
                    break;
            }
        }

        // Labels end up plural or singular, matching what the next ender needs.
        SetPlural(AtomManager.Instance.ShouldNextEnderBePlural(GameBaseController.Instance.GetCurrentPlayerIndex(), -1));
    }

    /// <summary>
    /// Orders a column's TestGrammarButton children by label using culture-sensitive string
    /// comparison. Moving each sorted button in turn to the last sibling leaves them in sorted
    /// order, so labels c, a, b end as a, b, c.
    /// </summary>
    void SortTransform (Transform t)
    {
        TestGrammarButton[] buttons = t.GetComponentsInChildren<TestGrammarButton>();
        List<TestGrammarButton> list = new List<TestGrammarButton>();
        list.AddRange(buttons);

        list.Sort(delegate(TestGrammarButton a, TestGrammarButton b) {
            return a.Text.text.CompareTo(b.Text.text);
        });

        foreach (TestGrammarButton button in list) {
            button.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Sets the colours used before any atom is chosen: the objects column and the Because
    /// connector are valid, the other columns and connectors are invalid, the connectors column is
    /// neutral, and labels are singular.
    /// </summary>
    public void ResetButtons()
    {
        objectsBackground.color = ValidBackgroundColor;
        predicatesBackground.color = InvalidBackgroundColor;
        verbphrasesBackground.color = InvalidBackgroundColor;
        finishersBackground.color = InvalidBackgroundColor;
        comebacksBackground.color = InvalidBackgroundColor;
        connectorsBackground.color = DefaultBackgroundColor;

        if (AndConnectorButton)
            AndConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;

        if (BecauseConnectorButton)
            BecauseConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;

        if (ButConnectorButton)
            ButConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;

        SetPlural(false);
    }
}
