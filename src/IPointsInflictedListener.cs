/// <summary>
/// Callbacks carrying points while inflicted, then one once done.
/// </summary>
public interface IPointsInflictedListener
{
	void OnInflicting(int points);
	void OnPointsInflicted();
}
