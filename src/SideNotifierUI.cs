/*
 * Drives one pooled text notification. The controller calls Setup with a back-reference and slot
 * index; Notify fades the text in, waits two seconds and fades out, after which Hide deactivates
 * it and returns it to the controller's pool. NotifyPermanent shows text with no timed fade, so it
 * stays until FadeOut is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideNotifierUI : MonoBehaviour
{
    private SideNotifierUIController Controller;
    private Vector2 DefaultPosition = new Vector2(0f, 0f);
    private Vector3 ToPosition = new Vector3(210f, 0f, 0f);
    private Vector3 FadeOutPosition = new Vector3(0f, 0f, 0f);
    private int Index;
    private Text Text;

    void Awake()
    {
        Text = GetComponent<Text>();
        var defaultPosition = Text.rectTransform.anchoredPosition;
        DefaultPosition = defaultPosition;
        // Both target positions keep their own x but take the text's authored y.
        ToPosition = new Vector3(ToPosition.x, defaultPosition.y, 0f);
        FadeOutPosition = new Vector3(FadeOutPosition.x, defaultPosition.y, 0f);
    }

    public void Setup(SideNotifierUIController controller, int index)
    {
        this.Controller = controller;
        this.Index = index;
    }

    public void Notify(string text)
    {
        gameObject.SetActive(true);
        this.Text.text = text;
        // Each showing starts from the cached authored position.
        Text.rectTransform.anchoredPosition = DefaultPosition;
        LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
        LeanTween.delayedCall(2.0f, FadeOut);
    }

    public void UpdateCombo(Atom atom,int value)
    {
        // For example, a combo description "fire" with value 3 reads "FIRE X 3".
        this.Text.text = atom.ComboDesc.ToUpper() + " X " + value;
    }

    public void NotifyPermanent(Atom atom, int value)
    {
        gameObject.SetActive(true);
        UpdateCombo(atom, value);
        Text.rectTransform.anchoredPosition = DefaultPosition;
        LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
    }

    private void WaitAndFadeOut()
    {
        LeanTween.textAlpha(Text.rectTransform, 0f, 0.5f).setDelay(0.5f);
    }

    public void FadeOut()
    {
        var descriptor = LeanTween.textAlpha(Text.rectTransform, 0f, 0.5f).setOnComplete(Hide);
    }
    
    private void Hide()
    {
        gameObject.SetActive(false);
        // Handing back the index lets the controller reinsert it near its original slot.
        Controller.NotifierReady(this, Index);
    }
}
