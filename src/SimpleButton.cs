/*
 * Extends the UI Button to restyle itself per selection state: optional image sets swap sprites,
 * and the label and icon take colours from GameSettings while a child gamepad controller is told
 * the state. A blocking parent CanvasGroup counts as non-interactable through
 * InteractableInHierarchy. Update disables clicks in any frame the button moved, so clicks during
 * slide animations are ignored. A click always runs OnPointerClickAction when clicks are allowed,
 * but a non-interactable button only plays a disabled sound instead of firing its onClick
 * listeners.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Application = UnityEngine.Application;

public class SimpleButton : Button
{
    [Serializable]
    public class TargetImageSet
    {
        public Image TargetImage;
        public Sprite DefaultSprite;
        public Sprite HighlightedSprite;
        public Sprite PressedSprite;
        public Sprite DisableSprite;
    }

    public Action OnPointerClickAction;

    public List<TargetImageSet> TargetImageSets = new List<TargetImageSet>();

    private static float SelectedScale = 1.2f;

    private RectTransform Rect;
    private float DefaultWidth;
    private float DefaultY;
    private Image Image;
    private Text ButtonLabel;
    private Localize Localization;
    public int Index;
    public Sprite Normal;
    public Sprite Selected;
    public Image Icon;

    private UnityEngine.Vector2 PrevPos = UnityEngine.Vector2.zero;
    public bool CanOnClick = true;

    private bool WasInteractable = true;

    private OSGamePadUIObjectController GamePadUIObjectController;
    private CanvasGroup ParentCanvasGroup;

    private Color ActiveColor;
    private Color DisabledColor;

    private Color ActiveIconColor;
    private Color DisabledIconColor;

    protected override void Awake()
    {
        Rect = GetComponent<RectTransform>();
        Image = GetComponent<Image>();
        ButtonLabel = GetComponentInChildren<Text>();
        Localization = GetComponentInChildren<Localize>();
        DefaultWidth = Rect.sizeDelta.x;
        DefaultY = Rect.localPosition.y;
        DefaultY = Rect.anchoredPosition.y;
		if (ButtonLabel != null) {
			// Disabled colours are the authored colours at half alpha.
			DisabledColor = ActiveColor = ButtonLabel.color;
			DisabledColor.a = 0.5f;
		}

        if (Icon)
        {
            DisabledIconColor = ActiveIconColor = Icon.color;
            DisabledIconColor.a = 0.5f;
        }

        // The search includes inactive children.
        GamePadUIObjectController = GetComponentInChildren<OSGamePadUIObjectController>(true);
        CanOnClick = true;
        
        // Only the nearest parent CanvasGroup, found once here, is consulted later.
        ParentCanvasGroup = GetComponentInParent<CanvasGroup>();
    }

    bool InteractableInHierarchy()
    {
        if (ParentCanvasGroup && !ParentCanvasGroup.interactable)
        {
            return false;
        }
        
        return interactable;
    }

    void Update()
    {
        // Any change in anchored position since last frame blocks clicks for that frame; a still
        // button re-enables them.
        if (PrevPos != ((RectTransform)transform).anchoredPosition)
        {
            CanOnClick = false;
            PrevPos = ((RectTransform)transform).anchoredPosition;
        }
        else
        {
            CanOnClick = true;
        }
    }


    public void SetupUnderCamera()
    {
        var pos = Rect.anchoredPosition;
        // Shifts the button 200 units down from its current spot.
        pos.y = pos.y - 200f;
        Rect.anchoredPosition = pos;
        
    }

    protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
    {
        // When interaction returns after being blocked, a stale highlight or press is replaced by
        // Normal.
        if (!WasInteractable && InteractableInHierarchy())
            state = Selectable.SelectionState.Normal;

        WasInteractable = InteractableInHierarchy();  
        
        // While a press or drag is in progress and it began on another object, the highlight is
        // skipped entirely, so dragging across buttons does not light them up.
        if (Application.isPlaying && GameSettings.Instance && InteractableInHierarchy() && state == Selectable.SelectionState.Highlighted && MyPointerEventData != null && (MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null))
        {
            if (MyPointerEventData.pointerPress != gameObject )
                return;
        }
        base.DoStateTransition(state, instant);

        if (TargetImageSets.Count > 0)
        {
            foreach (var set in TargetImageSets)
            {
                if (!set.TargetImage)
                {
                    continue;
                }
                // This check uses the button's own interactable flag, not the CanvasGroup; any
                // state not listed leaves the sprite as it is.
                if (!interactable || state == Selectable.SelectionState.Disabled)
                {
                    if (set.TargetImage.sprite != set.DisableSprite)
                    {
                        set.TargetImage.sprite = set.DisableSprite;
                    } 
                }
                else if (state == Selectable.SelectionState.Normal)
                {
                    if (set.TargetImage.sprite != set.DefaultSprite)
                    {
                        set.TargetImage.sprite = set.DefaultSprite;
                    }
                }
                else if (interactable && state == Selectable.SelectionState.Highlighted)
                {
                    if (set.TargetImage.sprite != set.HighlightedSprite)
                    {
                        set.TargetImage.sprite = set.HighlightedSprite;
                    }
                }
                else if (interactable && state == Selectable.SelectionState.Pressed)
                {
                    if (set.TargetImage.sprite != set.PressedSprite)
                    {
                        set.TargetImage.sprite = set.PressedSprite;
                    }
                }

                // An image whose sprite for this state is null is hidden rather than drawn blank.
                set.TargetImage.enabled = set.TargetImage.sprite != null;
            }
        }

        if (GameSettings.Instance)
        {
            // Colours come from GameSettings and are only set when they differ, and nothing
            // changes without a GameSettings instance.
            if (!InteractableInHierarchy() || state == Selectable.SelectionState.Disabled)
            {
                if (ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorDisabled)
                {
                    ButtonLabel.color = GameSettings.Instance.FontColorDisabled;
                }

                if (GamePadUIObjectController)
                {
                    GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Disabled);
                }

                if (Icon && Icon.color != GameSettings.Instance.FontColorDisabled)
                {
                    Icon.color = GameSettings.Instance.FontColorDisabled;
                }
            }
            else if (state == Selectable.SelectionState.Normal)
            {
                if (ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorNormal)
                {
                    ButtonLabel.color = GameSettings.Instance.FontColorNormal;
                }

                if (GamePadUIObjectController)
                {
                    GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Normal);
                }

                if (Icon && Icon.color != GameSettings.Instance.FontColorNormal)
                {
                    Icon.color = GameSettings.Instance.FontColorNormal;
                }
            }
            else if (state == Selectable.SelectionState.Highlighted)
            {
                if (ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorHighlighted)
                {
                    ButtonLabel.color = GameSettings.Instance.FontColorHighlighted;
                }

                if (GamePadUIObjectController)
                {
                    GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Highlighted);
                }
                
                if (Icon && Icon.color != GameSettings.Instance.FontColorHighlighted)
                {
                    Icon.color = GameSettings.Instance.FontColorHighlighted;
                }
            }
            else if (state == Selectable.SelectionState.Pressed)
            {
                if (ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorPressed)
                {
                    ButtonLabel.color = GameSettings.Instance.FontColorPressed;
                }

                if (GamePadUIObjectController)
                {
                    GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Pressed);
                }
                
                if (Icon && Icon.color != GameSettings.Instance.FontColorPressed)
                {
                    Icon.color = GameSettings.Instance.FontColorPressed;
                }
            }
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // While the button is moving, clicks do nothing at all.
        if (CanOnClick)
        {
            if (OnPointerClickAction != null)
            {
                // The action runs before the interactability check, so it also fires on disabled
                // buttons.
                OnPointerClickAction();
            }
			// Returning before base keeps onClick listeners from running.
			if (!InteractableInHierarchy())
			{
				SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
				return;
			}
            base.OnPointerClick(eventData);
        }
    }

    protected PointerEventData MyPointerEventData;

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Kept for DoStateTransition to see which object the current press started on.
        MyPointerEventData = eventData;
        base.OnPointerEnter(eventData);
        if (!InteractableInHierarchy())
        {
          return;
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        // Tweens a value from 1 to SelectedScale into ScaleMe over 0.1 seconds and plays the
        // highlight sound.
        LeanTween.value(gameObject, ScaleMe, 1f, SelectedScale, 0.1f);
        SoundManager.Instance.PlayMenuSound("ButtonHighlight");
    }

    public void OnDeselect()
    {
        LeanTween.value(gameObject, ScaleMe, SelectedScale, 1f, 0.1f);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        OnDeselect();
        // Clears the EventSystem selection if it still points here, skipping it while a selection
        // change is under way, during which the EventSystem refuses new selections.
        if (UnityEngine.EventSystems.EventSystem.current && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject && UnityEngine.EventSystems.EventSystem.current)
        {
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject &&
                !UnityEngine.EventSystems.EventSystem.current.alreadySelecting)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

    private void ScaleMe(float factor)
    {
    }

    public void OnClick()
    {
        if (CanOnClick)
        {
            SoundManager.Instance.PlayMenuSound("ButtonClick");
        }
    }

    public void FallDown(float delay)
    {
        // Update will allow clicks again once the button stops moving.
        CanOnClick = false;
        // Moves to y -200 after the given delay, over 0.4 seconds.
        LeanTween.moveY(Rect, -200f, 0.4f).setDelay(delay);
    }

    public void GetUp(float delay)
    {
    }

    private void OnGetUp()
    {
        CanOnClick = true;
    }

    public void Shrink()
    {
    }

    public void SetText(string text)
    {
        // Requires a Text child found in Awake.
        ButtonLabel.text = text;
    }

    public void SetTextAndIcon(string text, Sprite sprite)
    {
        ButtonLabel.text = text;
        Icon.sprite = sprite;
    }

    public void SetIcon(Sprite sprite)
    {
        Icon.sprite = sprite;
    }

    public void SetTerm(string term)
    {
        // Requires a Localize child found in Awake.
        Localization.SetTerm(term);
    }

    public void SetInteractable(bool interactableToSet)
    {
        // Setting interactable makes Selectable refresh its state, which runs DoStateTransition
        // again.
        interactable = interactableToSet;
    }
}
