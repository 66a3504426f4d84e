/// <summary>
/// Callback for objects waiting until an audio clip has finished.
/// </summary>
public interface IAudioClipListener
{
	void OnAudioClipFinished();
}
