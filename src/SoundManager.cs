/*
 * Plays game audio through a singleton that is created on first use. The Instance getter finds a
 * scene object named SoundManager or builds one from a Resources prefab, then fills the clip
 * dictionaries through LoadSounds. Each library is an array of variants, and one variant is picked
 * at random for every play. Clips go out on four AudioSources: default, timer, looping ambient and
 * scene. Awake records the mixer's starting volumes, and GetMixerValue uses them to turn a 0-to-1
 * level into a mixer value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public AudioClip TimerTick;
    public AudioClip TimerTimeout;

    public AudioMixer Mixer;

    public AudioSource DefaultAudio;
    public AudioSource TimerAudio;
    public AudioSource AmbientAudio;
    public AudioSource SceneAudio;

    /// <summary>
    /// Sound name to clip variants; the Play methods pick one variant at random each time.
    /// </summary>
    public Dictionary<string, AudioClip[]> GameSounds = new Dictionary<string, AudioClip[]>();
    public Dictionary<string, AudioClip[]> MenuSounds = new Dictionary<string, AudioClip[]>();

    /// <summary>
    /// Scene name to that scene's own name-to-variants library.
    /// </summary>
    public Dictionary<string, Dictionary<string, AudioClip[]>> SceneSounds = new Dictionary<string, Dictionary<string, AudioClip[]>>();

    public Dictionary<string, float> DefaultAudioValues = new Dictionary<string, float>();
    public Dictionary<string, float> PreviousAudioValues = new Dictionary<string, float>();

    /// <summary>
    /// -80 dB is the lowest level Unity's AudioMixer attenuates to, which counts as silence.
    /// </summary>
    public static float MinMixerValue = -80f;

    private static SoundManager _Instance;

    public static SoundManager Instance
    {
        get
        {
            // When neither a scene object nor the prefab is found, the getter returns null.
            if (_Instance == null)
            {
                var tmpObj = GameObject.Find("SoundManager");
                if (!tmpObj)
                {
                    var res = Resources.Load("SoundManager");
                    if (res)
                    {
                        tmpObj = Instantiate(res, Vector3.zero, Quaternion.identity) as GameObject;
                        // The object is renamed because Instantiate adds "(Clone)" to the name,
                        // and later GameObject.Find calls look for the exact name.
                        tmpObj.name = "SoundManager";

                        DontDestroyOnLoad(tmpObj);
                    }
                }

                if (tmpObj)
                {
                    _Instance = tmpObj.GetComponent<SoundManager>();
                    // The dictionaries are filled with Add, so running LoadSounds a second time on
                    // the same object would throw for duplicate keys.
                    _Instance.LoadSounds();

                    // Called on the component, this keeps its GameObject alive, which covers an
                    // object found in the scene and not created here.
                    DontDestroyOnLoad(_Instance);
                }
            }

            return _Instance;
        }
    }

    //======================================================================
	// Unity
	//======================================================================
	
    private void Awake()
	{
        float val;
        // Awake runs on instantiation, before any volume change, so these values are the mixer's
        // starting levels and serve as the top of the GetMixerValue range.
        Mixer.GetFloat("MasterVolume", out val);
        DefaultAudioValues.Add("MasterVolume", val);

        Mixer.GetFloat("MusicVolume", out val);
        DefaultAudioValues.Add("MusicVolume", val);

        Mixer.GetFloat("VOVolume", out val);
        DefaultAudioValues.Add("VOVolume", val);

        Mixer.GetFloat("SoundVolume", out val);
        DefaultAudioValues.Add("SoundVolume", val);

        Mixer.GetFloat("AmbientVolume", out val);
        DefaultAudioValues.Add("AmbientVolume", val);
    }

    public void PlayAtomChoosing()
    {
        PlayGameSound("AtomChoosing");
    }

    public void PlayAtomFail()
    {
        PlayGameSound("AtomFail");
    }

    public void PlayBigLetters()
    {
        PlayGameSound("BigLetters");
    }

    public void PlayDrinkingTea()
    {
        PlayGameSound("DrinkingTea");
    }

    public void PlayFistHitCritical()
    {
        PlayGameSound("FistHitCritical");
    }

    public void PlayFistHitNormal()
    {
        PlayGameSound("FistHitNormal");
    }

    public void PlayFistHitLow()
    {
        PlayGameSound("FistHitLow");
    }

    public void PlayRoundBegin()
    {
        PlayGameSound("RoundBegin");
    }

    public void PlaySuddenDeath()
    {
        PlayGameSound("SuddenDeath");
    }

    public void PlayVulnerability()
    {
        PlayGameSound("Vulnerability");
    }

    public void PlayButtonFinish()
    {
        PlayGameSound("ButtonFinish");
    }

    public void PlayPoints()
    {
        PlayGameSound("Points");
    }

    public void PlayPointsKilled()
    {
        PlayGameSound("PointsKilled");
    }

    //======================================================================
    // common
    //======================================================================
    
    public void PlayMenuSound(string soundName)
    {
        // An unknown name logs an error and does not throw.
        if (!MenuSounds.ContainsKey(soundName))
        {
            Debug.LogError("PlayMenuSound - !MenuSounds.ContainsKey(soundName) : " + soundName);            
        }
        else
        {
            Play(MenuSounds[soundName]);
        }
    }

    public void PlayGameSound(string soundName)
    {
        if (!GameSounds.ContainsKey(soundName))
        {
            Debug.LogError("PlayGameSound - !GameSounds.ContainsKey(soundName) : " + soundName);
        }
        else
        {
            Play(GameSounds[soundName]);
        }
    }

    public void PlaySceneAmbience(string scene)
    {
        if (!SceneSounds.ContainsKey(scene))
        {
            Debug.LogError("PlaySceneAmbience - SceneSounds doesn't contains scene: " + scene);
            return;
        }

        // Every scene library built in LoadSceneSounds has an Ambience entry, so this lookup
        // succeeds for any scene that passed the check above.
        PlayAmbient(SceneSounds[scene]["Ambience"]);
    }

    public void PlaySceneSound(string scene, string name)
    {
        if (!SceneSounds.ContainsKey(scene))
        {
            Debug.LogError("PlaySceneSound - SceneSounds doesn't contains scene: " + scene);
            return;
        }

        AudioClip[] clips;
        // A missing sound name in a known scene is skipped without a log, unlike a missing scene.
        if (SceneSounds[scene].TryGetValue(name, out clips))
        {
            PlayScene(clips);
        }
    }

    public void StopSceneAmbience()
    {
        AmbientAudio.Stop();
    }

    public void PlayTimerTick()
    {
        // Stopping DefaultAudio cuts any one-shot clips still playing on it, and the tick restarts
        // from its beginning.
        DefaultAudio.Stop();
        TimerAudio.Stop();
        TimerAudio.clip = TimerTick;
        TimerAudio.Play();
    }

    public void PlayTimerTimeout()
    {
        // The timeout plays as a one-shot on DefaultAudio, so the timer tick is not stopped.
        DefaultAudio.PlayOneShot(TimerTimeout);
    }

    //======================================================================
	// private
	//======================================================================
	
    public void Play(AudioClip[] lib)
    {
        // An empty library gives Random.Range(0, 0) = 0, and indexing an empty array throws
        // IndexOutOfRangeException.
        AudioClip clip = lib[Random.Range(0, lib.Length)];
        if (GameSettings.Instance.ShowSoundPlayLogs)
        {
            Debug.Log(Time.time * 1000 + " SoundManager.Play: " + clip);
        }

        // A null clip is logged, if logging is on, and then skipped.
        if (clip)
        {
            DefaultAudio.PlayOneShot(clip);
        }
    }

    private void PlayAmbient(AudioClip[] lib)
    {
        // The previous ambient clip is replaced, and the new one loops until StopSceneAmbience.
        AmbientAudio.clip = lib[Random.Range(0, lib.Length)];
        AmbientAudio.loop = true;
        AmbientAudio.Play();
    }

    private void PlayScene(AudioClip[] lib)
    {
        AudioClip clip = lib[Random.Range(0, lib.Length)];
        if (GameSettings.Instance.ShowSoundPlayLogs)
        {
            Debug.Log(Time.time * 1000 + " SoundManager.PlayScene: " + clip);
        }

        if (clip)
        {
            SceneAudio.PlayOneShot(clip);
        }
    }

    public AudioClip GetTeaDrinking()
    {
        // Indexing throws KeyNotFoundException if the key was never loaded; both keys used here
        // are added in LoadSounds.
        return GameSounds["DrinkingTea"][UnityEngine.Random.Range(0, GameSounds["DrinkingTea"].Length)];
    }

    public AudioClip GetComebackUsing()
    {
        return GameSounds["ComebackButton"][UnityEngine.Random.Range(0, GameSounds["ComebackButton"].Length)];
    }

    public void LoadSounds()
    {
        #region MenuSounds
        LoadSounds("SFX/Menu/ALT_BUTTON_CLICK", "AltButtonClick", MenuSounds);
        LoadSounds("SFX/Menu/ALT_BUTTON_HIGHLIGHT", "AltButtonHighlight", MenuSounds);
        LoadSounds("SFX/Menu/BUTTON_CLICK", "ButtonClick", MenuSounds);
        LoadSounds("SFX/Menu/BUTTON_CLICK_DISABLED", "ButtonClickDisabled", MenuSounds);
        LoadSounds("SFX/Menu/BUTTON_HIGHLIGHT", "ButtonHighlight", MenuSounds);
        LoadSounds("SFX/Menu/BUTTON_CHECKBOX_TICK", "ButtonCheckboxTick", MenuSounds);
        LoadSounds("SFX/Menu/SELECTION_FISTS_HIT", "SelectionFistsHit", MenuSounds);
        LoadSounds("SFX/Menu/SLIDE_IN_BIG", "SlideInBig", MenuSounds);
        LoadSounds("SFX/Menu/SLIDE_IN_MED", "SlideInMed", MenuSounds);
        LoadSounds("SFX/Menu/SLIDE_IN_SMALL", "SlideInSmall", MenuSounds);
        LoadSounds("SFX/Menu/SLIDE_OUT_MED", "SlideOutMed", MenuSounds);
        LoadSounds("SFX/Menu/FALL_DOWN_BIG", "FallDownBig", MenuSounds);
        LoadSounds("SFX/Menu/FALL_DOWN_MED", "FallDownMed", MenuSounds);
        LoadSounds("SFX/Menu/FALL_DOWN_CHARACTER", "FallDownCharacter", MenuSounds);
        LoadSounds("SFX/Menu/FALL_DOWN_SCENE", "FallDownScene", MenuSounds);
        LoadSounds("SFX/Menu/NEW_CHARACTER_BLINK", "NewCharacterBlink", MenuSounds);
        LoadSounds("SFX/Menu/PARROT_TROPHY_MAIN", "ParrotTrophyMain", MenuSounds);
        LoadSounds("SFX/Menu/PARROT_TROPHY_ADDITIONAL", "ParrotTrophyAdditional", MenuSounds);
        LoadSounds("SFX/Menu/SCREEN_FADE_OUT", "ScreenFadeOut", MenuSounds);
        LoadSounds("SFX/Menu/SCREEN_FADE_IN", "ScreenFadeIn", MenuSounds);
        #endregion

        #region GameSounds
        LoadSounds("SFX/Game/ATOM_CHOOSING", "AtomChoosing", GameSounds);
        LoadSounds("SFX/Game/ATOM_FAIL", "AtomFail", GameSounds);
        LoadSounds("SFX/Game/BIG_LETTERS", "BigLetters", GameSounds);
        LoadSounds("SFX/Game/BUTTON_FINISH", "ButtonFinish", GameSounds);
        LoadSounds("SFX/Game/DRINKING_TEA", "DrinkingTea", GameSounds);
        LoadSounds("SFX/Game/FIST_HIT_CRITICAL", "FistHitCritical", GameSounds);
        LoadSounds("SFX/Game/FIST_HIT_LOW", "FistHitLow", GameSounds);
        LoadSounds("SFX/Game/FIST_HIT_NORMAL", "FistHitNormal", GameSounds);
        LoadSounds("SFX/Game/POINTS", "Points", GameSounds);
        LoadSounds("SFX/Game/POINTS_KILLED", "PointsKilled", GameSounds);
        LoadSounds("SFX/Game/ROUND_BEGIN", "RoundBegin", GameSounds);
        LoadSounds("SFX/Game/SUDDEN_DEATH", "SuddenDeath", GameSounds);
        LoadSounds("SFX/Game/VULNERABILITY_HAND_SLIDE_IN", "Vulnerability", GameSounds);
        LoadSounds("SFX/Game/COMEBACK_BUTTON", "ComebackButton", GameSounds);
        LoadSounds("SFX/Game/COMEBACK_FILLING", "ComebackBarFilling", GameSounds);
        LoadSounds("SFX/Game/COMEBACK_BAR_EMPTYING", "ComebackBarEmptying", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_INSULT_LOW", "AudienceInsultLow", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_INSULT_MED", "AudienceInsultMed", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_INSULT_HI", "AudienceInsultHi", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_INSULT_CRITICAL", "AudienceInsultCritical", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_COMEBACK", "AudienceComeback", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_WIN", "AudienceWin", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_LOSE", "AudienceLose", GameSounds);
        LoadSounds("SFX/Game/AUDIENCE_CLIFFHANGER", "AudienceCliffhanger", GameSounds);
        #endregion

        #region GameLoopSounds
        // Only assets named TIMER_TICK_LP and TIMER_TIMEOUT are taken from this folder. If either
        // is missing, its field keeps its earlier value.
        Object[] loops = Resources.LoadAll("SFX/Game/TIMER_TICK");
        for (int i = 0; i < loops.Length; ++i)
        {
            if (loops[i].name == "TIMER_TICK_LP")
            {
                TimerTick = (AudioClip)loops[i];
            }

            if (loops[i].name == "TIMER_TIMEOUT")
            {
                TimerTimeout = (AudioClip)loops[i];
            }
        }
        #endregion

        LoadSceneSounds();
    }

    private void LoadSceneSounds()
    {
        Dictionary<string, AudioClip[]> lib = new Dictionary<string, AudioClip[]>();
        // The library is registered before it is filled; it is the same object, so the entries
        // added below appear under the scene key.
        SceneSounds.Add("HobbitCave", lib);
        LoadSounds("SFX/Scenes/HobbitCave/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/HobbitCave/RING", "Ring", lib);
        LoadSounds("SFX/Scenes/HobbitCave/SWORD", "Sword", lib);
        LoadSounds("SFX/Scenes/HobbitCave/CHANDELIER", "Chandelier", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("WestWorld", lib);
        LoadSounds("SFX/Scenes/WestWorld/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/WestWorld/TRAIN", "Train", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("NursingHome", lib);
        LoadSounds("SFX/Scenes/NursingHome/AMBIENCE", "Ambience", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("GreenScreen", lib);
        LoadSounds("SFX/Scenes/GreenScreen/AMBIENCE", "Ambience", lib);
        LoadSounds("SFX/Scenes/GreenScreen/SCREEN_CHANGE", "ScreenChange", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Asia", lib);
        LoadSounds("SFX/Scenes/Asia/AMBIENCE", "Ambience", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Money", lib);
        LoadSounds("SFX/Scenes/Money/AMBIENCE", "Ambience", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Gym", lib);
        LoadSounds("SFX/Scenes/Gym/AMBIENCE", "Ambience", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Cemetery", lib);
        LoadSounds("SFX/Scenes/Cemetery/AMBIENCE", "Ambience", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Casino", lib);
        LoadSounds("SFX/Scenes/Casino/AMBIENCE", "Ambience", lib);

        lib = new Dictionary<string, AudioClip[]>();
        SceneSounds.Add("Gladiators", lib);
        LoadSounds("SFX/Scenes/Gladiators/AMBIENCE", "Ambience", lib);
    }

    private void LoadSounds(string path, string name, Dictionary<string, AudioClip[]> libsDictionary)
    {
        // LoadAll returns every asset under the path, and the cast below throws
        // InvalidCastException for any asset that is not an AudioClip.
        Object[] loops = Resources.LoadAll(path);
        AudioClip[] lib = new AudioClip[loops.Length];
        for (int i = 0; i < loops.Length; ++i)
        {
            lib[i] = (AudioClip)loops[i];
        }
        // Add throws if the name already exists in the target dictionary.
        libsDictionary.Add(name, lib);
    }

    public float GetMixerValue(string name, float value)
    {
        // Zero or negative input returns the floor at once, which also keeps Pow away from values
        // of zero or below.
        if (value <= 0f)
        {
            return MinMixerValue;
        }
        // A cube-root curve; for example, value 0.125 with a default of 0 dB gives a factor of
        // about 0.5, so -80 + 0.5 × 80 = -40 dB. Value 1 returns the default, and values above 1
        // go beyond it.
        float volumeFactor = Mathf.Pow(value, 0.333f);
        return MinMixerValue + volumeFactor * (DefaultAudioValues[name] - MinMixerValue);
    }
}
