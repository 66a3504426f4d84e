/*
 * Provides the shared helpers that AI strategies use to decide a move, while each subclass
 * supplies its own MakeChoice. The helpers read global game state: the cloud is scanned up to
 * AtomManager.Instance.CurrentCloud.Count through Cloud.Instance.CloudButtons, and a player's hand
 * through GameBaseController.Instance.Players[gentelmanIndex].Hand. Buttons marked Used are
 * skipped everywhere. The search helpers gather every matching index and return one at random, or
 * NOT_FOUND, and the counting helpers tally the unused matches.
 */
using System.Collections.Generic;

public abstract class AIStrategy
{
	public string Name;

	/// <summary>
	/// Sentinel returned by the search helpers when no unused atom matches, so callers must compare
	/// against it before using the result as an index.
	/// </summary>
	public const int NOT_FOUND = -1;

	public abstract AIController.AIChoice MakeChoice(int gentelmanIndex);

    protected AIStrategy(string name)
    {
        this.Name = name;
    }

    /// <summary>
    /// The loop bound comes from CurrentCloud.Count but indexes CloudButtons, so that button list
    /// needs at least as many entries as the cloud.
    /// </summary>
    protected int ChooseFromCloud(Atom.AtomType type)
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton button = Cloud.Instance.CloudButtons[i];
            if (!button.Used && button.AtomHolder.Atom.GetAtomType() == type)
            {
                indexList.Add(i);
            }
        }

        int len = indexList.Count;
        // The integer Random.Range excludes its upper bound, so with matches at indices 1 and 4 it
        // picks position 0 or 1 and returns 1 or 4.
        return len > 0 ? indexList[UnityEngine.Random.Range(0, len)] : NOT_FOUND;
    }

    protected int ChooseFromHand(int gentelmanIndex, Atom.AtomType type)
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; ++i)
        {
            HandButton button = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
            if (!button.Used && button.AtomHolder.Atom.GetAtomType() == type)
            {
                indexList.Add(i);
            }
        }

        int len = indexList.Count;
        return len > 0 ? indexList[UnityEngine.Random.Range(0, len)] : NOT_FOUND;
    }

    /// <summary>
    /// Prefers the cloud and only searches the hand when the cloud has no match. If both fail, the
    /// result is NOT_FOUND and choice is left as HAND.
    /// </summary>
    protected int FindConnector(int gentelmanIndex, Atom.AtomType connectorType, out AIController.AIChoice.Choice choice)
    {
        choice = AIController.AIChoice.Choice.CLOUD;
        int index = FindConnectorOnCloud(connectorType);
        if (index == NOT_FOUND)
        {
            choice = AIController.AIChoice.Choice.HAND;
            index = FindConnectorOnHand(gentelmanIndex, connectorType);
        }
        return index;
    }

    protected int FindAtomOnCloud(Atom.AtomType type)
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton button = Cloud.Instance.CloudButtons[i];
            if (button.Used)
            {
                continue;
            }

            if (button.AtomHolder.Atom.GetAtomType() == type)
            {
                indexList.Add(i);
            }
        }

        int len = indexList.Count;
        return len > 0 ? indexList[UnityEngine.Random.Range(0, len)] : NOT_FOUND;
    }

    protected int FindAtomOnHand(int gentelmanIndex, Atom.AtomType type)
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; ++i)
        {
            HandButton button = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
            if (button.Used)
            {
                continue;
            }

            if (button.AtomHolder.Atom.GetAtomType() == type)
            {
                indexList.Add(i);
            }
        }

        int len = indexList.Count;
        return len > 0 ? indexList[UnityEngine.Random.Range(0, len)] : NOT_FOUND;
    }

    protected int FindConnectorOnCloud(Atom.AtomType connectorType)
    {
        return FindAtomOnCloud(connectorType);
    }

    protected int FindConnectorOnHand(int gentelmanIndex, Atom.AtomType connectorType)
    {
        return FindAtomOnHand(gentelmanIndex, connectorType);
    }

    /// <summary>
    /// Sums the unused matches on the shared cloud and on this player's hand.
    /// </summary>
    protected int HowManyAtomsOfType(int gentelmanIndex, Atom.AtomType type)
    {
        return HowManyAtomsOfTypeOnCloud(type) + HowManyAtomsOfTypeOnHand(gentelmanIndex, type);
    }

    protected int HowManyAtomsOfTypeOnCloud(Atom.AtomType type)
    {
        int count = 0;
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton button = Cloud.Instance.CloudButtons[i];
            if (button.Used)
            {
                continue;
            }

            if (button.AtomHolder.Atom.GetAtomType() == type)
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// Counts every unused cloud button, whatever its atom type.
    /// </summary>
    protected int HowManyAtomsOnCloud()
    {
        int count = 0;
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton button = Cloud.Instance.CloudButtons[i];
            if (button.Used)
            {
                continue;
            }

            ++count;
        }

        return count;
    }

    protected int HowManyAtomsOfTypeOnHand(int gentelmanIndex, Atom.AtomType type)
    {
        int count = 0;
        for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; ++i)
        {
            HandButton button = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
            if (button.Used)
            {
                continue;
            }

            if (button.AtomHolder.Atom.GetAtomType() == type)
            {
                ++count;
            }
        }

        return count;
    }

	/// <summary>
	/// Returns true only when the comeback panel reports CanBeUsed and GetMaxLoadedStrength sets
	/// its out flag to false. On any other path it returns false and the strength stays WEAK.
	/// </summary>
	protected bool CanUseComeback(int gentelmanIndex, out Atom.ComebackStrengthType availableStrengthType)
	{
		availableStrengthType = Atom.ComebackStrengthType.WEAK;

		if (GameBaseController.Instance.Players[gentelmanIndex].MyComebackPanel.CanBeUsed())
		{
			bool retVal;
			availableStrengthType = GameBaseController.Instance.Players[gentelmanIndex].MyComebackPanel.GetMaxLoadedStrength(out retVal);

			if (!retVal)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Walks the atoms before atomIndex in this player's current sentence. A PREDICATE, or a
	/// VERBPHRASE that has a predicate, sets the flag. The first OBJECT seen while the flag is set
	/// counts once and keeps it, and any later OBJECT clears it, because objectCount never resets.
	/// Connectors, FINISHER, COMEBACK and FAIL leave the flag unchanged. For example, with
	/// [PREDICATE, OBJECT, OBJECT], atomIndex 2 gives true and atomIndex 3 gives false.
	/// </summary>
	protected bool IsSubject(int gentelmanIndex, int atomIndex)
	{
		// The first position has no earlier atoms to set the flag, so it returns false at once.
		if (atomIndex == 0)
			return false;

		bool previousRetVal = false;
		int objectCount = 0;

		for (int i = 0; i < atomIndex; ++i)
		{
			Atom atom = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms[i];

			switch (atom.GetAtomType())
			{
			case Atom.AtomType.OBJECT:
                    if (previousRetVal && (objectCount == 0))
                    {
                        ++objectCount;
                    }
                    else
                    {
                        previousRetVal = false;
                    }
					break;
				case Atom.AtomType.VERBPHRASE:
					if (atom.HasPredicate())
					{
						previousRetVal = true;
					}
					break;
				case Atom.AtomType.AND_CONNECTOR:
				case Atom.AtomType.BUT_CONNECTOR:
			case Atom.AtomType.FINISHER:
			case Atom.AtomType.COMEBACK:
				break;
				case Atom.AtomType.PREDICATE:
					previousRetVal = true;
					break;
				case Atom.AtomType.FAIL:
					break;
			}
		}

		return previousRetVal;
	}
}
