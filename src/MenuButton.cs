/*
 * Extends the UI button so each state change also swaps sprites, recolors extra graphics and tints
 * the label and icon from the game settings, and adds menu sounds on highlight and click. Awake
 * wires the click listener. OnPointerEnter records the latest pointer data, which
 * DoStateTransition reads to refuse a highlight while a press or drag that began elsewhere is
 * still running. A click plays a sound, runs the optional OnPointerClickAction callback and, under
 * digital navigation, shows a short splash built by MenuLayout.SpawnGhostSplash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : Button
{
    /// <summary>
    /// Invoked on every onClick, after the click sound and before the splash; when null, nothing
    /// extra runs.
    /// </summary>
    public Action OnPointerClickAction;
    public Text MyText;
    public Image ButtonImage;
    public Image Icon;
    /// <summary>
    /// Last pointer data seen in OnPointerEnter. It stays null until the pointer first enters, and
    /// while null the highlight guard in DoStateTransition is off.
    /// </summary>
    protected PointerEventData MyPointerEventData;

    /// <summary>
    /// One image whose sprite follows the button state; leaving a state's sprite null hides the
    /// image in that state.
    /// </summary>
    [Serializable]
    public class TargetImageSet
    {
        public Image TargetImage;
        public Sprite DefaultSprite;
        public Sprite HighlightedSprite;
        public Sprite PressedSprite;
        public Sprite DisableSprite;
    }
    /// <summary>
    /// One graphic whose color follows the button state; all four colors start as white.
    /// </summary>
    [Serializable]
    public class TargetColorSet
    {
        public Graphic TargetGraphic;
        public Color DefaultColor = Color.white;
        public Color HighlightedColor = Color.white;
        public Color PressedColor = Color.white;
        public Color DisableColor = Color.white;
    }

    public List<TargetImageSet> TargetImageSets = new List<TargetImageSet>();
    public List<TargetColorSet> TargetColorSets = new List<TargetColorSet>();

    protected override void Awake()
    {
        base.Awake();

        // Keeps a text assigned in the inspector, otherwise takes the first Text found below,
        // including inactive ones.
        if (MyText == null)
        {
            MyText = GetComponentInChildren<Text>(true);
        }

        // Always replaces any assigned value with this object's own Image, which may be null; the
        // click splash is skipped when it is.
        ButtonImage = GetComponent<Image>();

        onClick.AddListener(OnClickInvoked);
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // Skips the whole transition, base tint included, when a highlight arrives while a press
        // or drag that did not start on this button is running, so dragging across the menu does
        // not light up other buttons. The check runs only in play mode, with game settings present
        // and after a pointer has entered.
        if (Application.isPlaying &&
            GameSettings.Instance &&
            interactable && state == Selectable.SelectionState.Highlighted &&
            MyPointerEventData != null)
        {
            if (MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null)
            {
                if (MyPointerEventData.pointerPress != gameObject)
                {
                    return;
                }
            }
        }

        base.DoStateTransition(state, instant);

        if (Application.isPlaying)
        {
            if (TargetImageSets.Count > 0)
            {
                foreach (TargetImageSet target in TargetImageSets)
                {
                    if (!target.TargetImage)
                    {
                        continue;
                    }

                    // Disabled wins over every other state, and any state not matched below keeps
                    // the current sprite. Comparing before assigning avoids setting a sprite that
                    // is already shown.
                    if (!interactable || state == Selectable.SelectionState.Disabled)
                    {
                        if (target.TargetImage.sprite != target.DisableSprite)
                        {
                            target.TargetImage.sprite = target.DisableSprite;
                        }
                    }
                    else if (state == Selectable.SelectionState.Normal)
                    {
                        if (target.TargetImage.sprite != target.DefaultSprite)
                        {
                            target.TargetImage.sprite = target.DefaultSprite;
                        }
                    } 
                    else if (interactable && state == Selectable.SelectionState.Highlighted)
                    {
                        if (target.TargetImage.sprite != target.HighlightedSprite)
                        {
                            target.TargetImage.sprite = target.HighlightedSprite;
                        }
                    }
                    else if (interactable && state == Selectable.SelectionState.Pressed)
                    {
                        if (target.TargetImage.sprite != target.PressedSprite)
                        {
                            target.TargetImage.sprite = target.PressedSprite;
                        }
                    }
                    // Runs for every state, so whenever the current sprite is null the image is
                    // hidden.
                    target.TargetImage.enabled = target.TargetImage.sprite != null;
                }
            }

            // Label and icon share one color per state, both read from the game settings; without
            // settings they keep their colors.
            if (GameSettings.Instance)
            {
                if (!interactable || state == Selectable.SelectionState.Disabled)
                {
                    if (MyText && MyText.color != GameSettings.Instance.FontColorDisabled)
                    {
                        MyText.color = GameSettings.Instance.FontColorDisabled;
                    }
                    if (Icon && Icon.color != GameSettings.Instance.FontColorDisabled)
                    {
                        Icon.color = GameSettings.Instance.FontColorDisabled;
                    }
                }
                else if (state == Selectable.SelectionState.Normal)
                {
                    if (MyText && MyText.color != GameSettings.Instance.FontColorNormal)
                    {
                        MyText.color = GameSettings.Instance.FontColorNormal;
                    }
                    if (Icon && Icon.color != GameSettings.Instance.FontColorNormal)
                    {
                        Icon.color = GameSettings.Instance.FontColorNormal;
                    }
                }
                else if (interactable && state == Selectable.SelectionState.Highlighted)
                {
                    if (MyText && MyText.color != GameSettings.Instance.FontColorHighlighted)
                    {
                        MyText.color = GameSettings.Instance.FontColorHighlighted;
                    }
                    if (Icon && Icon.color != GameSettings.Instance.FontColorHighlighted)
                    {
                        Icon.color = GameSettings.Instance.FontColorHighlighted;
                    }
                }
                else if (interactable && state == Selectable.SelectionState.Pressed)
                {
                    if (MyText && MyText.color != GameSettings.Instance.FontColorPressed)
                    {
                        MyText.color = GameSettings.Instance.FontColorPressed;
                    }
                    if (Icon && Icon.color != GameSettings.Instance.FontColorPressed)
                    {
                        Icon.color = GameSettings.Instance.FontColorPressed;
                    }
                }
            }

            // Same state order as the sprite sets, but the graphic is never hidden, and an
            // unmatched state keeps its color.
            if (TargetColorSets.Count > 0)
            {
                foreach (TargetColorSet target in TargetColorSets)
                {
                    if (!target.TargetGraphic)
                    {
                        continue;
                    }

                    if (!interactable || state == Selectable.SelectionState.Disabled)
                    {
                        if (target.TargetGraphic.color != target.DisableColor)
                        {
                            target.TargetGraphic.color = target.DisableColor;
                        }
                    }
                    else if (state == Selectable.SelectionState.Normal)
                    {
                        if (target.TargetGraphic.color != target.DefaultColor)
                        {
                            target.TargetGraphic.color = target.DefaultColor;
                        }
                    }
                    else if (interactable && state == Selectable.SelectionState.Highlighted)
                    {
                        if (target.TargetGraphic.color != target.HighlightedColor)
                        {
                            target.TargetGraphic.color = target.HighlightedColor;
                        }
                    }
                    else if (interactable && state == Selectable.SelectionState.Pressed)
                    {
                        if (target.TargetGraphic.color != target.PressedColor)
                        {
                            target.TargetGraphic.color = target.PressedColor;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs through onClick. Under digital navigation the splash is a copy of the button image,
    /// shown with the click-frame sprite, growing by 10 units in width and height over 0.2 seconds
    /// while it fades, with its children removed and not forced above other layers.
    /// </summary>
    void OnClickInvoked()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayMenuSound(interactable ? "ButtonClick" : "ButtonClickDisabled");
        }

        if (OnPointerClickAction != null)
        {
            OnPointerClickAction();
        }

        if (ButtonImage && OSInputController.Instance && OSInputController.Instance.IsDigitalNavigationActive && GameSettings.Instance)
        {
            MenuLayout.SpawnGhostSplash(ButtonImage.gameObject, ButtonImage.transform, GameSettings.Instance.ButtonFrameOnClickSprite, 10f, 0.2f, false, true, false);
        }
    }

    /// <summary>
    /// The base click handling does not fire onClick on a non-interactable button, so the disabled
    /// sound for pointer clicks is played here.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!interactable && SoundManager.Instance)
        {
            SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
        }

        base.OnPointerClick(eventData);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Stored before the base call because the base enter handler triggers a state transition,
        // which reads this field.
        MyPointerEventData = eventData;
        if (SoundManager.Instance && interactable)
        {
            // Same test as the highlight guard: the sound plays only when no press or drag is
            // running, or when the running press began on this button.
            if ((!MyPointerEventData.eligibleForClick && MyPointerEventData.pointerDrag == null) ||
                MyPointerEventData.pointerPress == gameObject)
            {
                SoundManager.Instance.PlayMenuSound("ButtonHighlight");
            }
        }
        base.OnPointerEnter(eventData);
    }
}
