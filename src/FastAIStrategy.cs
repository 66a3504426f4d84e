using System.Collections.Generic;

// The quick sentence: the atoms that fit next, from the cloud before the hand, up to the end of its clauses (one
// here), then its end: a loaded comeback before a finisher, or a pass for a strategy that doesn't finish. A
// continuing ("_cont") strategy drinks its tea for a new hand, once a round, when nothing fits, before it passes.
public class FastAIStrategy : AIStrategy
{
	private static readonly Atom.AtomType[] ConnectorTypes = { Atom.AtomType.AND_CONNECTOR, Atom.AtomType.BUT_CONNECTOR, Atom.AtomType.BECAUSE_CONNECTOR };

	private bool Finishes;
	private bool Continues;

	public FastAIStrategy(string name, bool finishes, bool continues) : base(name)
	{
		Finishes = finishes;
		Continues = continues;
	}

	public override AIController.AIChoice MakeChoice(int gentelmanIndex)
	{
		List<Atom.AtomType> validTypes = AtomManager.Instance.GetValidNextAtomTypes(gentelmanIndex);
		if (validTypes.Contains(Atom.AtomType.FINISHER))
		{
			if (CountClauses(gentelmanIndex) < ClausesToSay())
			{
				foreach (Atom.AtomType connectorType in ConnectorTypes)
				{
					AIController.AIChoice.Choice choice;
					int index = FindConnector(gentelmanIndex, connectorType, out choice);
					if (index != NOT_FOUND && validTypes.Contains(connectorType))
						return new AIController.AIChoice(choice, index);
				}
			}

			if (!Finishes)
				return new AIController.AIChoice(AIController.AIChoice.Choice.PASS);

			Atom.ComebackStrengthType strengthType;
			if (CanUseComeback(gentelmanIndex, out strengthType))
				return new AIController.AIChoice(AIController.AIChoice.Choice.COMEBACK);
			validTypes = new List<Atom.AtomType> { Atom.AtomType.FINISHER };
		}

		foreach (Atom.AtomType type in validTypes)
		{
			AIController.AIChoice choice = Choose(gentelmanIndex, type);
			if (choice != null)
				return choice;
		}

		if (Continues && !GameBaseController.Instance.Players[gentelmanIndex].HasDrunkTea())
			return new AIController.AIChoice(AIController.AIChoice.Choice.TEA);
		return new AIController.AIChoice(AIController.AIChoice.Choice.PASS);
	}

	// How many clauses its sentence may have before it ends.
	protected virtual int ClausesToSay()
	{
		return 1;
	}

	// An atom of the type; null when there is none.
	protected virtual AIController.AIChoice Choose(int gentelmanIndex, Atom.AtomType type)
	{
		int index = ChooseFromCloud(type);
		if (index != NOT_FOUND)
			return new AIController.AIChoice(AIController.AIChoice.Choice.CLOUD, index);
		index = ChooseFromHand(gentelmanIndex, type);
		return index != NOT_FOUND ? new AIController.AIChoice(AIController.AIChoice.Choice.HAND, index) : null;
	}

	// A sentence has a clause more than connectors.
	private int CountClauses(int gentelmanIndex)
	{
		return AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms.FindAll(atom => atom.IsConnector()).Count + 1;
	}
}
