// The quick sentence with a "that" verbphrase, whose clause ends in a predicate, while a predicate is at hand.
public class PredicateAIStrategy : FastAIStrategy
{
	public PredicateAIStrategy(string name, bool continues) : base(name, true, continues)
	{
	}

	protected override AIController.AIChoice Choose(int gentelmanIndex, Atom.AtomType type)
	{
		// Only when a verbphrase is asked for and this gentleman still holds a predicate does it
		// look for an unused atom whose HasPredicate is true; otherwise the base strategy chooses.
		if (type == Atom.AtomType.VERBPHRASE && HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.PREDICATE) > 0)
		{
			// The cloud is searched before the hand, so a fitting cloud atom wins over one in the
			// hand; the same index i is used for CurrentCloud and for CloudButtons.
			for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
			{
				if (!Cloud.Instance.CloudButtons[i].Used && Cloud.Instance.CloudButtons[i].AtomHolder.Atom.HasPredicate())
					return new AIController.AIChoice(AIController.AIChoice.Choice.CLOUD, i);
			}

			HandButton[] hand = GameBaseController.Instance.Players[gentelmanIndex].Hand;
			for (int i = 0; i < hand.Length; ++i)
			{
				if (!hand[i].Used && hand[i].AtomHolder.Atom.HasPredicate())
					return new AIController.AIChoice(AIController.AIChoice.Choice.HAND, i);
			}
		}
		// Also reached when neither the cloud nor the hand offers such an atom.
		return base.Choose(gentelmanIndex, type);
	}
}
