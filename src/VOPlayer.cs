/*
 * One persistent AudioSource plays one voice clip at a time and tells its listener once, when the
 * clip ends, is stopped or passes its time limit. Update polls the source each frame. Starting a
 * new clip replaces the listener without calling the old one.
 */
using UnityEngine;

public class VOPlayer : MonoBehaviour
{
	private static VOPlayer _Instance;

	public static VOPlayer Instance
	{
		get
		{
			if (_Instance == null)
			{
				GameObject player = new GameObject("VOPlayer");
				_Instance = player.AddComponent<VOPlayer>();
				DontDestroyOnLoad(player);
			}
			return _Instance;
		}
	}

	private AudioSource Source;
	private IAudioClipListener Listener;
	private float MaxDuration;

	private void Awake()
	{
		Source = gameObject.AddComponent<AudioSource>();
	}

	// The voice of a gentleman from his side: player 0 on the left, 1 on the right; the listener hears of its end after maxDuration at the latest.
	public void Play(AudioClip clip, IAudioClipListener listener, int playerIndex, float maxDuration)
	{
		// Index 0 pans fully left; any other index pans fully right.
		Source.panStereo = playerIndex == 0 ? -1f : 1f;
		PlayClip(clip, listener, maxDuration);
	}

	public void PlayStereo(AudioClip clip, IAudioClipListener listener = null)
	{
		Source.panStereo = 0f;
		// With float.MaxValue as the limit, the listener hears only when the clip stops.
		PlayClip(clip, listener, float.MaxValue);
	}

	public void SkipAudio()
	{
		// Once stopped, isPlaying is false, so the next Update reports the end to the listener.
		Source.Stop();
	}

	private void PlayClip(AudioClip clip, IAudioClipListener listener, float maxDuration)
	{
		Source.Stop();
		Source.clip = clip;
		Listener = listener;
		MaxDuration = maxDuration;
		// A null clip ends at once, and the listener is called within this same call.
		if (clip == null)
		{
			OnFinished();
			return;
		}
		Source.Play();
	}

	private void Update()
	{
		if (Listener != null && (!Source.isPlaying || Source.time >= MaxDuration))
		{
			OnFinished();
		}
	}

	private void OnFinished()
	{
		// The listener is cleared before the call, so Update does not report twice, and a listener
		// that starts a new clip from its callback keeps that new clip's listener.
		IAudioClipListener listener = Listener;
		Listener = null;
		if (listener != null)
		{
			listener.OnAudioClipFinished();
		}
	}
}
