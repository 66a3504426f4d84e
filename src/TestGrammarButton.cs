/*
 * A button holding one atom and showing its text; a click passes the atom to the container
 * instance, or logs an error when none is set, as on strength headers.
 */
using UnityEngine.UI;
using UnityEngine;

public class TestGrammarButton : MonoBehaviour
{
    public Atom Atom;

    public Text Text;

    public void SetAtom(Atom atom)
    {
        Atom = atom;
        name = atom.ID;

        Text.text = (!atom.IsObject() ? atom.Text : atom.Text);
    }

    public void OnClicked()
    {
        if (!Atom)
        {
            Debug.LogError("Atom == null");
            return;
        }

        if (TestGrammarAtomsContainer.Instance)
        {
            TestGrammarAtomsContainer.Instance.OnAtomClicked(Atom);
        }
    }
}
