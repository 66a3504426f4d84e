/*
 * Counts down a whole-second turn timer in the attached Text, turns red and ticks in the last four
 * seconds, and tells the controller when time runs out. The latest Timer to awaken becomes the
 * static instance. TimerStart also clears the pause flag, while TimerRestart leaves it as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
	private static Timer _Instance;
	public static Timer Instance {
		get {
			return _Instance;
		}
	}
	public AudioClip TickClip;
	public AudioClip TimesUpClip;
	private float TimeSincePhaseChange;
	/// <summary>
	/// Counts the tick cues fired in this countdown and doubles as the start offset, in seconds,
	/// into the tick clip.
	/// </summary>
	private float TickSounds;
	private int TimeThreshold;
	private AudioSource Audio;
	private Text Text;
	private bool TimerEnabled;
	private bool Paused;
	private Color TimerColor;

	void Awake () {
		_Instance = this;
		Audio = GetComponent<AudioSource>();
		Text = GetComponent<Text>();
		TimerColor = Text.color;
	}

	void Start () {
	}

	public void TimerStart(int timeThreshold = -1) {
		// Passing -1 means the threshold is taken from GameSettings.
		if(timeThreshold == -1) {
			TimeThreshold = GameSettings.Instance.TimerThreshold;
		} else {
			TimeThreshold = timeThreshold;
		}

		TimerEnabled = true;
		Paused = false;
		TimeSincePhaseChange = 0;
		Text.color = TimerColor;
		TickSounds = 0f;
	}

	public void TimerRestart(int timeThreshold = -1) {
		if(timeThreshold == -1) {
			TimeThreshold = GameSettings.Instance.TimerThreshold;
		} else {
			TimeThreshold = timeThreshold;
		}

		TimeSincePhaseChange = 0;
		Text.color = TimerColor;
		TickSounds = 0f;
		TimerEnabled = true;
	}

	public void TimerStop() {
		if(GameSettings.Instance.ShowOtherLogs) {
			Debug.Log("TimerStop");
		}

		if(SoundManager.Instance.TimerAudio && SoundManager.Instance.TimerAudio.clip == SoundManager.Instance.TimerTick) {
			if(GameSettings.Instance.ShowOtherLogs) {
				Debug.Log("TimerAudio.Stop()");
			}

			SoundManager.Instance.TimerAudio.Stop();
		}

		TimerEnabled = false;
		TimeSincePhaseChange = 0;
	}

	void Update() {
		if(!TimerEnabled || Paused) {
			return;
		}

		// Real time drives the countdown, so a time scale change does not speed it up or slow it
		// down, but a time scale of zero freezes it.
		TimeSincePhaseChange += (Time.timeScale != 0f) ? Time.unscaledDeltaTime : 0f;
		// Rounds up: with threshold 10 and 2.3 s passed, (int)7.7 + 1 = 8. In the first instant,
		// 10 + 1 is capped at 10.
		var timeToShow = (int) (TimeThreshold - TimeSincePhaseChange) + 1;

		if(timeToShow > TimeThreshold) {
			timeToShow = TimeThreshold;
		}
		
		if(timeToShow == TimeThreshold) {
			Text.text = (TimeThreshold).ToString();
		} else {
			Text.text = (timeToShow).ToString();
		}

		if(timeToShow <= 4) {
			Text.color = Color.red;
			// Fires once per displayed second from 4 down to 1, because each firing raises
			// TickSounds. If the tick clip is not already playing, it starts TickSounds seconds
			// in; for example, it starts at 2 s when restarted with 2 seconds showing.
			if(TickSounds + timeToShow == 4) {
				if(!SoundManager.Instance.TimerAudio || SoundManager.Instance.TimerAudio.clip != SoundManager.Instance.TimerTick || !SoundManager.Instance.TimerAudio.isPlaying) {
					SoundManager.Instance.PlayTimerTick();
					SoundManager.Instance.TimerAudio.time = TickSounds;
				}
				TickSounds ++;
			}
		}
		if(TimeSincePhaseChange >= TimeThreshold) {
			TimerDone();
		}
	}

	private void TimerDone() {
		Text.text = "0";
		TimeSincePhaseChange = 0;
		TimerEnabled = false;
		GameBaseController.Instance.OnTimerDone();
	}

	public void Pause() {
		if(SoundManager.Instance.TimerAudio && SoundManager.Instance.TimerAudio.clip == SoundManager.Instance.TimerTick) {
			SoundManager.Instance.TimerAudio.Stop();
		}

		Paused = true;
	}

	public void Resume() {
		Paused = false;
	}

	public bool IsPaused() {
		return Paused;
	}

	public bool IsEnabled() {
		return TimerEnabled;
	}
}
