/*
 * Slider for the Twitch delay in whole seconds, kept on the slider as a fraction of MaxValue,
 * shown as text and written straight into the game state on every change.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;

public class TwitchSlider : MonoBehaviour
{
    public static int MaxValue = 60; //hard-coded

    public Slider Slider;
    public Text DelayValueText;
    public Text DelayValueDesc;
    [HideInInspector]
    public int DelayValue;

    void Start()
    {
        Slider.onValueChanged.AddListener(delegate { OnSliderValueChanged(Slider.value); });
        GameState.Instance.Touch();
        DelayValue = GameState.Instance.Data.TwitchDelay;
        Slider.value = (float)DelayValue / (float)MaxValue;
        DelayValueText.text = DelayValue + "s";
        DelayValueDesc.text = ScriptLocalization.Get("Twitch/SETTINGS_DELAY");
    }

    void OnUpdateSlider(float value)
    {
        Slider.value = value;
    }

    void OnSliderValueChanged(float value)
    {
        // Truncates the fraction times 60, so 0.5 gives 30 and 0.99 gives 59.
        DelayValue = (int)((float)MaxValue * value);
        DelayValueText.text = DelayValue + "s";
        GameState.Instance.Data.TwitchDelay = DelayValue;
    }
}
