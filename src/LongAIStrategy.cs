// The long sentence: a connector and a further clause whenever one fits, as each clause scores more than the last.
public class LongAIStrategy : FastAIStrategy
{
	public LongAIStrategy(string name, bool continues) : base(name, true, continues)
	{
	}

	protected override int ClausesToSay()
	{
		return int.MaxValue;
	}
}
