/*
 * Holds one piece of the game's sentence data as a component. It is filled either from a
 * spreadsheet row or from JSON through the two SetAtom overloads, both of which turn a type string
 * into AtomType. The row loader patches empty plural, combo and alternative texts from the others,
 * so later readers find non-empty fallbacks. The Is* queries compare the private Type, and the
 * static helpers convert comeback strengths between names and indexes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Atom : MonoBehaviour {

	[System.Serializable]
	public enum AtomType
	{
		//Valid Game Elements
		OBJECT,
		VERBPHRASE,
		AND_CONNECTOR,
		BECAUSE_CONNECTOR,
		BUT_CONNECTOR,
		FINISHER,
		COMEBACK,

		//Internal Dev Atoms
		PREDICATE,
		CONTINUATION,
		FAIL,
	}

	[System.Serializable]
	public enum ComebackStrengthType
	{
		WEAK,
		MEDIOCRE,
		STRONG,
	}

    /// <summary>
    /// Matches the three ComebackStrengthType values and the indexes 0 to 2 that
    /// IntToComebackStrengthName accepts.
    /// </summary>
    public static int ComebackTypesCount = 3;

	public string Text;
    public string TextPlural;
    public bool GiveToCloud;
    public string SubstanceGroup;
    public string FlavourGroup;
    public string ComboDesc;
    public float FinisherScore;
    public string FinisherAlternative;

    public System.Collections.Generic.List<string> Tags;

    [HideInInspector]
    public int Index;
	public string SceneRestricted;
    public string GentelmanRestricted;
	public bool HasSingle;
	public bool Plural;
	public bool HasPlural;
	public string OwnedPredicateID = string.Empty;
	public int Count = 1;
    public AudioClip[] Clips = new AudioClip[2];
    public AudioClip[] ClipsPlurals = new AudioClip[2];
    /// <summary>
    /// Private, so it changes only through SetAtom, SetAtomTypeOnInit and InitAsFailedFinisher, and
    /// every Is* query reads it.
    /// </summary>
    private AtomType Type;

    public string ID;


    /// <summary>
    /// Sets the type and fills missing plural text and plural clips from the singular ones, slot by
    /// slot. It expects both clip arrays to have at least two entries.
    /// </summary>
    public void SetAtomTypeOnInit(AtomType type)
    {
        Type = type;

        if (TextPlural == string.Empty)
            TextPlural = Text;
        if (ClipsPlurals[0] == null)
            ClipsPlurals[0] = Clips[0];
        if (ClipsPlurals[1] == null)
            ClipsPlurals[1] = Clips[1];
    }

    /// <summary>
    /// Makes the atom a finisher worth zero points whose plural text equals the singular;
    /// afterwards ClipsPlurals refers to the same array as Clips.
    /// </summary>
    public void InitAsFailedFinisher()
    {
        Type = AtomType.FINISHER;
        FinisherScore = 0;
        TextPlural = Text;
        ClipsPlurals = Clips;
    }

	public AtomType GetAtomType()
	{
		return Type;
	}

	public bool IsObject()
	{
		return Type == AtomType.OBJECT;
	}

	public bool IsVerbphrase()
    {
        return Type == AtomType.VERBPHRASE;
    }

	public bool IsANDConnector()
	{
		return Type == AtomType.AND_CONNECTOR;
	}

	public bool IsBECAUSEConnector()
	{
		return Type == AtomType.BECAUSE_CONNECTOR;
	}

	public bool IsBUTConnector()
	{
		return Type == AtomType.BUT_CONNECTOR;
	}

	public bool IsConnector()
	{
		return IsANDConnector() || IsBECAUSEConnector() || IsBUTConnector();
	}

	public bool IsPredicate()
	{
		return Type == AtomType.PREDICATE ;
	}

	public bool IsFinisher()
	{
		return Type == AtomType.FINISHER;
	}

	public bool IsComeback()
	{
		return Type == AtomType.COMEBACK;
	}

	public bool IsEndingAtom()
	{
		return Type == AtomType.FINISHER || Type == AtomType.COMEBACK;
	}

	public static bool TypeIsEndingAtom(AtomType type)
	{
		return type == AtomType.FINISHER || type == AtomType.COMEBACK;
	}

	public bool IsFail()
	{
		return Type == AtomType.FAIL;
	}

	public bool IsContinuation()
	{
		return Type == AtomType.CONTINUATION;
	}

    /// <summary>
    /// Renames the GameObject to the id. Order matters here: Plural and HasPlural are computed from
    /// the raw texts before those texts are copied into each other, and Type must be set before the
    /// ending-atom check.
    /// </summary>
    public void SetAtom(string id, Google2u.AtomsListRow atomsListRow)
    {
        this.gameObject.name = id;
        ID = id;

        OwnedPredicateID = atomsListRow._OwnedPredicateID;

        Text = atomsListRow._Text;
        TextPlural = atomsListRow._TextPlural;
        SubstanceGroup = atomsListRow._SubstanceGroup;
        FlavourGroup = atomsListRow._FlavourGroup;
        GiveToCloud = atomsListRow._GiveToCloud;
        FinisherScore = atomsListRow._FinisherValue;
        FinisherAlternative = atomsListRow._FinisherAlternative;

        Count = atomsListRow._Count;

        SceneRestricted = atomsListRow._SceneRestricted.Trim();
        GentelmanRestricted = atomsListRow._GentlemanRestricted.Trim();

        Tags = atomsListRow._Tags;

        // A row with an empty singular text is plural-only. Example: Text "" and TextPlural
        // "boots" gives Plural true, HasSingle false and HasPlural true, and Text becomes "boots".
        this.Plural		= (Text.Length == 0);
        this.HasSingle	= (Text.Length > 0);
        this.HasPlural	= (TextPlural.Length > 0);
        if (this.Plural)
        {
            Text = TextPlural;
        }
        if (TextPlural.Length == 0)
        {
            TextPlural = Text;
        }

        // Falls back to Text, which after the steps above is non-empty whenever either text was
        // given.
        ComboDesc = atomsListRow._ComboDesc;
        if (ComboDesc.Length == 0)
        {
            ComboDesc = Text;
        }

        Type = StringToAtomType(atomsListRow._Type);

        // Finishers and comebacks without an alternative reuse the plural text when the row had
        // one, and the singular text otherwise.
        if (this.IsEndingAtom() && FinisherAlternative.Length == 0)
        {
            if (HasPlural) {
				FinisherAlternative = TextPlural;
			} else {
                FinisherAlternative = Text;
			}
        }

        // These fallbacks only matter when both texts were empty; ComboDesc then ends up as
        // FinisherAlternative.
        if (this.ComboDesc.Length == 0)
            this.ComboDesc = this.TextPlural;
        if (this.ComboDesc.Length == 0)
            this.ComboDesc = this.FinisherAlternative;            
    }

    /// <summary>
    /// Copies fields of the same names from JSON, except that FinisherValue fills FinisherScore.
    /// Restriction strings are trimmed, and only finishers receive the Text fallback for
    /// FinisherAlternative.
    /// </summary>
    public void SetAtom(JSONObject json)
	{
        ID = json.GetField("ID").str;
		
        OwnedPredicateID = json.GetField("OwnedPredicateID").str;

		Text = json.GetField("Text").str;
        TextPlural = json.GetField("TextPlural").str;
        SubstanceGroup = json.GetField("SubstanceGroup").str;
        FlavourGroup = json.GetField("FlavourGroup").str;
        GiveToCloud = json.GetField("GiveToCloud").b;
        FinisherScore = json.GetField("FinisherValue").i;
        FinisherAlternative = json.GetField("FinisherAlternative").str;

        Count = (int)json.GetField("Count").i;
        Type = StringToAtomType(json.GetField("Type").str);

        SceneRestricted = json.GetField("SceneRestricted").str.Trim();
        GentelmanRestricted = json.GetField("GentlemanRestricted").str.Trim();


        if (this.IsFinisher() && FinisherAlternative.Length == 0)
			FinisherAlternative = Text;
	}

	public bool HasPredicate()
	{
		return OwnedPredicateID.Length > 0;
	}

	/// <summary>
	/// True only for finishers and comebacks whose alternative differs from Text. After the row
	/// loader this happens when the row gave its own alternative or a plural text that differs from
	/// the singular.
	/// </summary>
	public bool HasAlternative()
	{
        return (this.IsFinisher() || this.IsComeback()) && Text != FinisherAlternative;
	}

	/// <summary>
	/// An empty string means unrestricted; both loaders trim these strings, so blank cells also
	/// count as empty.
	/// </summary>
	public bool IsSceneRestricted()
	{
		return SceneRestricted.Length > 0;
	}

    public bool IsGentelmanRestricted()
    {
        return GentelmanRestricted.Length > 0;
    }

	/// <summary>
	/// Unknown names are logged and map to FAIL, so a typo in the data gives a FAIL atom rather
	/// than an exception.
	/// </summary>
	public AtomType StringToAtomType(string type)
	{
		switch(type)
		{
		case "OBJECT":
			return AtomType.OBJECT;
		case "VERBPHRASE":
			return AtomType.VERBPHRASE;
		case "PREDICATE":
			return AtomType.PREDICATE;
		case "AND_CONNECTOR":
			return AtomType.AND_CONNECTOR;
		case "BECAUSE_CONNECTOR":
			return AtomType.BECAUSE_CONNECTOR;
		case "BUT_CONNECTOR":
			return AtomType.BUT_CONNECTOR;
		case "CONTINUATION":
			return AtomType.CONTINUATION;
		case "FINISHER":
			return AtomType.FINISHER;
		case "COMEBACK":
			return AtomType.COMEBACK;
		case "FAIL":
			return AtomType.FAIL;
		}

		Debug.LogError("Unknown Atom Type: " + type);
		return AtomType.FAIL;
	}

    /// <summary>
    /// Accepts only the names ending in _COMEBACK; anything else is logged and treated as WEAK.
    /// </summary>
    public static ComebackStrengthType StringToComebackStrengthType(string type)
    {
        switch (type)
        {
            case "WEAK_COMEBACK":
                return ComebackStrengthType.WEAK;
            case "MEDIOCRE_COMEBACK":
                return ComebackStrengthType.MEDIOCRE;
            case "STRONG_COMEBACK":
                return ComebackStrengthType.STRONG;
        }

        Debug.LogError("Unknown Comeback Strength Type: " + type);
        return ComebackStrengthType.WEAK;
    }

    /// <summary>
    /// Reverses StringToComebackStrengthType for indexes 0 to 2; other indexes log an error and
    /// return an empty string.
    /// </summary>
    public static string IntToComebackStrengthName(int strengthIndex)
    {
        switch (strengthIndex)
        {
            case 0:
                return "WEAK_COMEBACK";
            case 1:
                return "MEDIOCRE_COMEBACK";
            case 2:
                return "STRONG_COMEBACK";
        }

        Debug.LogError("Unknown Comeback Strength Type: " + strengthIndex);
        return string.Empty;
    }
}
