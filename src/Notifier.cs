/*
 * Shows one animated text message at a time. Each call replaces the text, snaps it to a start
 * position, slides it up with an overshoot ease and fades it in. After the GameSettings timeout it
 * fades and drifts the text upward, then deactivates the object. Instance refers to whichever
 * Notifier ran Awake last.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Notifier : MonoBehaviour {
    public static Notifier Instance;
    private UnityEngine.UI.Text Text;
    private Vector2 DefaultPosition = new Vector2(0, 140);
    private Vector3 ToPosition = new Vector3(0, 110, 0);
    private Vector3 FadeOutPosition = new Vector3(0, 250, 0);

    private void Awake() {
        Instance = this;
        Text = GetComponent<UnityEngine.UI.Text>();
    }

    public void Notify(Atom atom, int value) {
        Notify(atom.Text.ToUpper() + " X " + value);
    }

    public void Notify(string text) {
        // Cancelling first stops any pending fade-out or hide from an earlier message, so a new
        // message shown mid-animation starts again from the beginning.
        LeanTween.cancel(gameObject);
        gameObject.SetActive(true);
        Text.text = text;
        Text.rectTransform.anchoredPosition = DefaultPosition;
        LeanTween.move(Text.rectTransform, ToPosition, 0.25f).setOnComplete(WaitAndFadeOut).setEase(LeanTweenType.easeOutBack);
        LeanTween.textAlpha(Text.rectTransform, 1.0f, 0.25f);
    }

    public void NotifyLoc(string key) {
        Notify(ScriptLocalization.Get(key));
    }

    private void WaitAndFadeOut() {
        LeanTween.textAlpha(Text.rectTransform, 0.0f, 0.5f).setDelay(GameSettings.Instance.NotifierTimeout);
        LeanTween.move(Text.rectTransform, FadeOutPosition, 1.0f).setOnComplete(WaitAndFadeOut).setDelay(GameSettings.Instance.NotifierTimeout).setOnComplete(Hide);
    }
    private void Hide() {
        gameObject.SetActive(false);
    }
}
