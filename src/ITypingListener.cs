/// <summary>
/// Callback for objects told that typing has finished.
/// </summary>
public interface ITypingListener
{
	void OnTypingFinished();
}
