// Stand-in for the Google2u runtime (Google2u): the two interfaces that the generated table classes implement.
namespace Google2u
{
	public interface IGoogle2uRow
	{
		string GetStringData(string colID);
	}

	public interface IGoogle2uDB
	{
		IGoogle2uRow GetGenRow(string rowString);
	}
}
