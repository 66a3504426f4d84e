/*
 * Binds a volume slider and an on/off button to one AudioMixer parameter. At start the slider
 * takes the saved setting, or else a position worked out from the mixer's current value. Each
 * slider change sets the mixer through SoundManager, stores the setting in GameState and updates
 * the button label. The button animates the slider to zero and back, with the previous level kept
 * in SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Audio;

using UnityEngine.EventSystems;

public class MainMenuSlider : MonoBehaviour
{
	public AudioMixer Mixer;
	
	public string MixerParameter;
	
	public Slider Slider;
	
	public Button Button;
	
	Text ButtonText;
	
	bool On=true;
	
	Sprite DefaultSliderSprite;
	
	Sprite DefaultButtonSprite;
	
	/// <summary>
	/// Blocks button presses while an on/off tween runs; the tween's completion clears it.
	/// </summary>
	bool DuringSwitchng=false;
	
	private void Awake()
	{
        if (Button && Button.targetGraphic)
            DefaultButtonSprite = (Button.targetGraphic as Image).sprite;
        
        if (Slider && Slider.targetGraphic)
            DefaultSliderSprite = (Slider.targetGraphic as Image).sprite;
		
		// Navigation is turned off so keyboard or controller navigation never selects the slider.
		var nav = this.Slider.navigation;
		nav.mode = Navigation.Mode.None;
		this.Slider.navigation = nav;
	}
	
	void Start ()
	{
		Button.onClick.AddListener(OnOnOff);
		ButtonText = Button.GetComponentInChildren<Text>();
		
		Slider.onValueChanged.AddListener(OnSliderValueChanged);
		
		float vol = 0.5f;
		
		GameState.Instance.Touch();
		if(GameState.Instance.Data.AudioSettings.ContainsKey(MixerParameter))
		{
			Slider.value = Mathf.Clamp( GameState.Instance.Data.AudioSettings[MixerParameter], 0,1f);
		}
		else
		{
			Mixer.GetFloat(MixerParameter, out vol);
			// Maps the mixer value onto 0..1, between the minimum and the parameter's default. For
			// example, with a minimum of -80, a default of 0 and a current value of -20, the
			// slider gets 0.75.
			Slider.value = ((vol - SoundManager.MinMixerValue)/ ( SoundManager.Instance.DefaultAudioValues[MixerParameter] - SoundManager.MinMixerValue ) );
		}
		
		if(Slider.value==0)
		{
			On = false;
			ButtonText.text = "OFF";
		}
	}
	
	private void OnOnOff()
	{
		if(DuringSwitchng)
			return;
		
		if(On)
		{
			On=false;
			// Stored so the next switch-on returns to this level; with nothing stored, it goes
			// back to 1.
			SoundManager.Instance.PreviousAudioValues[MixerParameter] = Slider.value;
			DuringSwitchng =true;
			// Each tween step sets Slider.value, which runs OnSliderValueChanged, so the mixer,
			// the saved setting and the label follow the animation.
			LeanTween.value(gameObject,OnUpdateSlider, Slider.value, 0, 0.25f).setOnComplete(()=>{ Button.interactable = true; DuringSwitchng=false; });
		}
		else
		{
			On=true;
			float vol;
			if(!SoundManager.Instance.PreviousAudioValues.TryGetValue(MixerParameter, out vol))
				vol = 1f;
			
			DuringSwitchng =true;
			LeanTween.value(gameObject,OnUpdateSlider, Slider.value, vol, 0.25f).setOnComplete(()=>{ Button.interactable = true; DuringSwitchng=false; });
			ButtonText.text = "ON";
		}
	}
	
	
	
	
	private void LateUpdate()
	{
		if(Slider && Button)
		{
			if(EventSystem.current && 
			   EventSystem.current.currentSelectedGameObject == Slider.gameObject)
			{
				if(Slider.targetGraphic)
					if((Slider.targetGraphic as Image).sprite != Slider.spriteState.highlightedSprite)
						(Slider.targetGraphic as Image).sprite = Slider.spriteState.highlightedSprite;
			}
			else if(Slider.targetGraphic && (Slider.targetGraphic as Image).sprite != DefaultSliderSprite)
				(Slider.targetGraphic as Image).sprite = DefaultSliderSprite;
		}
	}
	
	private void OnUpdateSlider(float value)
	{
		Slider.value = value;
	}
	
	private void OnSliderValueChanged(float value)
	{
		Mixer.SetFloat(MixerParameter, SoundManager.Instance.GetMixerValue(MixerParameter, value));
		GameState.Instance.SetAudioSetting(MixerParameter, value);
		
		// The sound slider also drives the ambient parameter with the same value.
		if(MixerParameter == "SoundVolume")
		{
			Mixer.SetFloat("AmbientVolume", SoundManager.Instance.GetMixerValue("AmbientVolume", value));
			GameState.Instance.SetAudioSetting("AmbientVolume", value);
		}
		
		if(value == 0)
		{
			On = false;
			ButtonText.text = "OFF";
		}
		else
		{
			On = true;
			ButtonText.text = "ON";
		}
	}
}
