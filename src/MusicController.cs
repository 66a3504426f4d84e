/*
 * Drives an attached AudioSource through paused, playing, fade-in and fade-out states by easing
 * its volume toward a target each frame. Awake stores the configured volume as the full level,
 * silences the source and starts a fade-in. FadeIn and FadeOut only switch the state; Update does
 * the rest.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
	public enum MusicState {
		Paused, 
		Playing,
		FadeIn,
		FadeOut,
	}
	public MusicState CurrentState;

	private AudioSource MyAudioSource;
	public bool FadingPitch;
	public float FadeInSpeed = 1f;
	public float FadeOutSpeed = 1f;
	private float DefaultVolume = 1f;
	private float Volume = 1f;

	void Awake() {
		MyAudioSource = GetComponent<AudioSource>();
		Volume = DefaultVolume = MyAudioSource.volume;
		MyAudioSource.volume = 0f;
		FadeIn();
	}

	void Update() {
		if(!MyAudioSource) {
			return;
		}
		switch(CurrentState) {
			case MusicState.Paused:
				if(MyAudioSource.isPlaying) {
					MyAudioSource.Pause();
				}
				break;
			case MusicState.Playing:
				Resume();
				Volume = DefaultVolume;
				break;
			case MusicState.FadeIn:
				Resume();
				Volume = DefaultVolume;
				break;
			case MusicState.FadeOut:
				if(MyAudioSource.volume > 0f) {
					Resume();
				}
				Volume = 0f;
				break;
		}

		// Each frame the volume closes a fraction of the remaining gap: frame time capped at 1/60
		// s times the fade speed, so at speed 1 the step is at most about 1.7%. Unscaled time
		// keeps fades running when the time scale is zero.
		MyAudioSource.volume = Mathf.Lerp(MyAudioSource.volume,
		                                  Volume,
		                                  Mathf.Clamp(Time.unscaledDeltaTime, 0f, 1f / 60f) * ((CurrentState != MusicState.FadeOut) ? FadeInSpeed : FadeOutSpeed));

		if(FadingPitch) {
			// With FadingPitch, the pitch follows the volume; at half volume, the pitch is 1 -
			// 0.5² = 0.75.
			MyAudioSource.pitch = 1f - Mathf.Pow(1f - MyAudioSource.volume / DefaultVolume, 2);
		} else {
			MyAudioSource.pitch = 1f;
		}
		if(MyAudioSource.volume > 0f) {
			MyAudioSource.mute = false;
		}

		// Lerp never quite reaches its target, so each fade finishes by snapping once the volume
		// is within 0.005.
		if(CurrentState == MusicState.FadeOut && MyAudioSource.volume < 0.005f) {
			MyAudioSource.volume = 0f;
			MyAudioSource.Stop();
			CurrentState = MusicState.Paused;
		} else if (CurrentState == MusicState.FadeIn && MyAudioSource.volume >= Volume - 0.005f) {
			MyAudioSource.volume = Volume;
			CurrentState = MusicState.Playing;
		}
	}

	public void Resume() {
		if(!MyAudioSource.isPlaying) {
			if(MyAudioSource.time <= 0) {
				MyAudioSource.Play();
			} else {
				MyAudioSource.UnPause();
			}
		}
	}

	public void FadeOut() {
		CurrentState = MusicState.FadeOut;
	}

	public void FadeIn() {
		CurrentState = MusicState.FadeIn;
	}
}
