/*
 * Shows a trailer overlay. Awake hides it at once, and ShowTrailer activates it and fades the main
 * menu music out. Disabling the object fades the music back in if playback had started, clears the
 * playing flags and resets the inactivity counter in GameSettings.
 */
using UnityEngine;

using UnityEngine.UI;

public class TrailerMovie : MonoBehaviour
{
    /// <summary>
    /// Set once any instance has woken; nothing here clears it.
    /// </summary>
    public static bool WasInstance;
    public static TrailerMovie Instance;
    
    GUITexture MyGUITexture;
    AudioSource MyAudioSource;
    GameObject ObjectToDisable;
    
    public Image Background;
    
    bool IsStartPlayingSuccess;
    bool WasStartPlaying;
    
    void OnEnable()
    {
        Background.enabled = true;
    }
    
    void OnDisable()
    {
        Background.enabled = false;
        
        if (WasStartPlaying)
            MainMenuMusic.Get().FadeIn();
        
        IsStartPlayingSuccess = false;
        WasStartPlaying = false;
        GameSettings.Instance.TimeOfInactiveToStartTrailerCounter = 0;
    }
    
    void Awake()
    {
        Instance = this;
        WasInstance = true;
        
        Debug.Log("TrailerMovie.Awake");
        
        ObjectToDisable = gameObject;
        
        Background.enabled = false;
        
        MyGUITexture = GetComponent<GUITexture>();
        MyAudioSource = GetComponent<AudioSource>();
        
        MyGUITexture.enabled = false;
        MyAudioSource.enabled = false;
        
        ObjectToDisable.SetActive(false);
    }
    
    public void ShowTrailer()
    {
        ObjectToDisable.SetActive(true);
        
        // Repeat calls after a start only reactivate the object and do not fade the music again.
        if (IsStartPlayingSuccess)
            return;
        
        IsStartPlayingSuccess = true;
        
        MainMenuMusic.Get().FadeOut();
        
        WasStartPlaying = true;
    }
    
    void LateUpdate()
    {
        bool isPlaying = false;
        
        if (WasStartPlaying && !isPlaying)
        {
            Debug.Log("SplashMovie.StopPlaying");
            ObjectToDisable.SetActive(false);
            
            LeanTween.color(Background.rectTransform,new Color(0,0,0,0), 1.5f).setOnComplete(() => {Background.gameObject.SetActive(false);});
        }
    }
}
