/*
 * Extends Unity's Button so that each selection-state change also swaps sprites on extra images,
 * toggles lists of GameObjects, recolors the first child Text label (or fades a CanvasGroup),
 * swaps an icon sprite and passes the state to a child gamepad controller. DoStateTransition first
 * adjusts the incoming state: Disabled while not interactable, Highlighted while IsSelected, and
 * Normal or Highlighted when interactable has just turned back on. It then hands that state to the
 * base Button and to UpdateUI. Pointer and select handlers add menu sounds, ignore non-left mouse
 * clicks and pass hover to an AtomButton found under the pointer on release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GenericButton : Button
{
	/// <summary>
	/// One image plus the sprite to show in each state; a state whose sprite is left null hides the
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
	/// UpdateUI updates each entry on its own, and entries without a TargetImage are skipped.
	/// </summary>
	public List<TargetImageSet> TargetImageSets = new List<TargetImageSet>();

	/// <summary>
	/// When true, the label color follows the GameSettings font colors; when false, a disabled
	/// state is shown by setting MyCanvasGroup alpha to 0.5 instead.
	/// </summary>
	public bool UpdateTextLabels = true;

	/// <summary>
	/// These objects follow IsSelected alone, regardless of state or interactable.
	/// </summary>
	public List<GameObject> ActiveObjectsOnSelect = new List<GameObject>();

	public List<GameObject> ActiveObjectsOnNormal = new List<GameObject>();

	public List<GameObject> ActiveObjectsOnHighlight = new List<GameObject>();

	public List<GameObject> ActiveObjectsOnPress = new List<GameObject>();

	public List<GameObject> ActiveObjectsOnDisable = new List<GameObject>();

	public bool SoundOnClick = true;

	/// <summary>
	/// The first Text among the children, set in Ini; it is set to null when it is also the
	/// color-tinted target graphic, so the tint and the font colors are not both applied to it.
	/// </summary>
	private Text ButtonLabel;

	public Image IconImage;

	public Sprite IconSelected;

	public Sprite IconNormal;

	public Sprite IconHighlighted;

	public Sprite IconPressed;

	public Sprite IconDisabled;

	/// <summary>
	/// Although public, Ini overwrites it with the CanvasGroup on this object, which may be null.
	/// </summary>
	public CanvasGroup MyCanvasGroup;

	/// <summary>
	/// While this is true and the button is interactable, every transition is drawn as Highlighted;
	/// change it through SetIsSelected so the visuals refresh.
	/// </summary>
	public bool IsSelected;

	private OSGamePadUIObjectController GamePadUIObjectController;

	public bool SoundOnHover;

	protected PointerEventData MyPointerEventData;

	private bool WasIni;

	/// <summary>
	/// The interactable value seen at the previous DoStateTransition, used to detect that the
	/// button was just re-enabled.
	/// </summary>
	private bool PrevInteractable;

	/// <summary>
	/// Base setup runs first, then Ini caches the children, then the click sound listener is
	/// attached once.
	/// </summary>
	protected void Awake()
	{
		base.Awake();
		Ini();
		onClick.AddListener(OnClickInvoked);
	}

	/// <summary>
	/// UpdateUI can also call this before Awake has run, so WasIni keeps the component lookups to a
	/// single run.
	/// </summary>
	private void Ini()
	{
		if (!WasIni)
		{
			ButtonLabel = GetComponentInChildren<Text>();
			// Drop the label when the transition tints that same Text, so color tint alone drives
			// it.
			if (ButtonLabel != null && base.targetGraphic != null && base.targetGraphic.gameObject == ButtonLabel.gameObject && base.transition == Transition.ColorTint)
			{
				ButtonLabel = null;
			}
			// The true argument includes inactive children, so a controller that starts hidden is
			// still found.
			GamePadUIObjectController = GetComponentInChildren<OSGamePadUIObjectController>(true);
			MyCanvasGroup = GetComponent<CanvasGroup>();
			WasIni = true;
		}
	}

	/// <summary>
	/// Does nothing until GameSettings.Instance exists, because the font colors come from it. It
	/// updates the image sets and object lists first, then applies label, icon and gamepad changes
	/// in priority order: disabled, then selected, then Normal, Highlighted and Pressed.
	/// </summary>
	private void UpdateUI(SelectionState state)
	{
		if (!WasIni)
		{
			Ini();
		}
		if (GameSettings.Instance)
		{
			if (TargetImageSets.Count > 0)
			{
				foreach (TargetImageSet targetImageSet in TargetImageSets)
				{
					if (targetImageSet.TargetImage)
					{
						// A non-interactable button shows DisableSprite whatever state was passed
						// in.
						if (!base.interactable || state == SelectionState.Disabled)
						{
							if (targetImageSet.TargetImage.sprite != targetImageSet.DisableSprite)
							{
								targetImageSet.TargetImage.sprite = targetImageSet.DisableSprite;
							}
						}
						else if (state == SelectionState.Normal)
						{
							if (targetImageSet.TargetImage.sprite != targetImageSet.DefaultSprite)
							{
								targetImageSet.TargetImage.sprite = targetImageSet.DefaultSprite;
							}
						}
						else if (base.interactable && state == SelectionState.Highlighted)
						{
							if (targetImageSet.TargetImage.sprite != targetImageSet.HighlightedSprite)
							{
								targetImageSet.TargetImage.sprite = targetImageSet.HighlightedSprite;
							}
						}
						else if (base.interactable && state == SelectionState.Pressed && targetImageSet.TargetImage.sprite != targetImageSet.PressedSprite)
						{
							targetImageSet.TargetImage.sprite = targetImageSet.PressedSprite;
						}
						// The image is shown only when it ends up with a sprite; a state matching
						// no branch keeps its current sprite.
						targetImageSet.TargetImage.enabled = targetImageSet.TargetImage.sprite != null;
					}
				}
			}
			foreach (GameObject normalObject in ActiveObjectsOnNormal)
			{
				if (normalObject)
				{
					// Normal, highlight and press objects all go inactive while the button is not
					// interactable.
					normalObject.SetActive(state == SelectionState.Normal && base.interactable);
				}
			}
			foreach (GameObject highlightObject in ActiveObjectsOnHighlight)
			{
				if (highlightObject)
				{
					highlightObject.SetActive(state == SelectionState.Highlighted && base.interactable);
				}
			}
			foreach (GameObject pressObject in ActiveObjectsOnPress)
			{
				if (pressObject)
				{
					pressObject.SetActive(state == SelectionState.Pressed && base.interactable);
				}
			}
			foreach (GameObject disableObject in ActiveObjectsOnDisable)
			{
				if (disableObject)
				{
					// Active when either the state is Disabled or interactable is off.
					disableObject.SetActive(state == SelectionState.Disabled || !base.interactable);
				}
			}
			foreach (GameObject selectObject in ActiveObjectsOnSelect)
			{
				if (selectObject)
				{
					selectObject.SetActive(IsSelected);
				}
			}
			if (!base.interactable || state == SelectionState.Disabled)
			{
				// The else branch runs only when UpdateTextLabels is false; with labels on but
				// already the right color, nothing changes.
				if (UpdateTextLabels && ButtonLabel != null && ButtonLabel.color != GameSettings.Instance.FontColorDisabled)
				{
					ButtonLabel.color = GameSettings.Instance.FontColorDisabled;
				}
				else if (!UpdateTextLabels && MyCanvasGroup != null)
				{
					MyCanvasGroup.alpha = 0.5f;
				}
				if (IconImage)
				{
					IconImage.sprite = IconDisabled;
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Disabled);
				}
			}
			else if (IsSelected)
			{
				// Selection outranks the pointer state: a selected, interactable button gets
				// highlight colors and a Highlighted gamepad state even while pressed.
				if (UpdateTextLabels && ButtonLabel != null && ButtonLabel.color != GameSettings.Instance.FontColorHighlighted)
				{
					ButtonLabel.color = GameSettings.Instance.FontColorHighlighted;
				}
				else if (!UpdateTextLabels && MyCanvasGroup != null)
				{
					MyCanvasGroup.alpha = 1f;
				}
				if (IconImage)
				{
					// IsSelected is always true in this branch, so IconSelected is used whenever
					// it is set and IconHighlighted is used otherwise.
					if (IconSelected && IsSelected)
					{
						IconImage.sprite = IconSelected;
					}
					else
					{
						IconImage.sprite = IconHighlighted;
					}
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Highlighted);
				}
			}
			else if (state == SelectionState.Normal)
			{
				if (UpdateTextLabels && ButtonLabel != null && ButtonLabel.color != GameSettings.Instance.FontColorNormal)
				{
					ButtonLabel.color = GameSettings.Instance.FontColorNormal;
				}
				else if (!UpdateTextLabels && MyCanvasGroup != null)
				{
					MyCanvasGroup.alpha = 1f;
				}
				if (IconImage)
				{
					if (IconSelected && IsSelected)
					{
						IconImage.sprite = IconSelected;
					}
					else
					{
						IconImage.sprite = IconNormal;
					}
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Normal);
				}
			}
			else if (state == SelectionState.Highlighted)
			{
				if (UpdateTextLabels && ButtonLabel != null && ButtonLabel.color != GameSettings.Instance.FontColorHighlighted)
				{
					ButtonLabel.color = GameSettings.Instance.FontColorHighlighted;
				}
				else if (!UpdateTextLabels && MyCanvasGroup != null)
				{
					MyCanvasGroup.alpha = 1f;
				}
				if (IconImage)
				{
					if (IconSelected && IsSelected)
					{
						IconImage.sprite = IconSelected;
					}
					else
					{
						IconImage.sprite = IconHighlighted;
					}
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Highlighted);
				}
			}
			else if (state == SelectionState.Pressed)
			{
				if (UpdateTextLabels && ButtonLabel != null && ButtonLabel.color != GameSettings.Instance.FontColorPressed)
				{
					ButtonLabel.color = GameSettings.Instance.FontColorPressed;
				}
				else if (!UpdateTextLabels && MyCanvasGroup != null)
				{
					MyCanvasGroup.alpha = 1f;
				}
				// Only reached when not selected, so IconSelected is not checked here.
				if (IconImage)
				{
					IconImage.sprite = IconPressed;
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Pressed);
				}
			}
		}
	}

	/// <summary>
	/// Example: after interactable goes from false to true, an incoming Pressed becomes Normal, or
	/// Highlighted if IsSelected. While not interactable, any incoming state becomes Disabled.
	/// PrevInteractable is stored before the visuals are drawn, so only the first transition after
	/// re-enabling is adjusted.
	/// </summary>
	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		if (!PrevInteractable && base.interactable)
		{
			if (IsSelected)
			{
				state = SelectionState.Highlighted;
			}
			else
			{
				state = SelectionState.Normal;
			}
		}
		else if (!base.interactable)
		{
			state = SelectionState.Disabled;
		}
		PrevInteractable = base.interactable;
		if (IsSelected && base.interactable)
		{
			state = SelectionState.Highlighted;
		}
		base.DoStateTransition(state, instant);
		// UpdateUI receives the adjusted state, so the custom visuals match what the base Button
		// drew.
		UpdateUI(state);
	}

	/// <summary>
	/// Re-runs the transition at once with the current state, so the selection visuals update
	/// without waiting for pointer input.
	/// </summary>
	public void SetIsSelected(bool value)
	{
		IsSelected = value;
		DoStateTransition(base.currentSelectionState, true);
	}

	private void OnClickInvoked()
	{
		if (SoundOnClick)
		{
			SoundManager.Instance.PlayMenuSound("ButtonClick");
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		// With a mouse present, right and middle clicks are ignored without a sound.
		if (eventData.currentInputModule.input.mousePresent && eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		// A disabled button plays a separate sound and does not reach the base click handler.
		if (!base.interactable)
		{
			SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
		}
		else
		{
			base.OnPointerClick(eventData);
		}
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		MyPointerEventData = eventData;
		if (base.interactable && SoundOnHover)
		{
			// The hover sound plays only when no press or drag is active, or when the press
			// started on this button, so dragging across other buttons stays silent.
			if ((!MyPointerEventData.eligibleForClick && MyPointerEventData.pointerDrag == null) || MyPointerEventData.pointerPress == base.gameObject)
			{
				SoundManager.Instance.PlayMenuSound("ButtonHighlight");
			}
		}
		base.OnPointerEnter(eventData);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		MyPointerEventData = eventData;
		base.OnPointerExit(eventData);
	}

	/// <summary>
	/// After the release, the button deselects itself if the pointer ended elsewhere. If the
	/// pointer is over an AtomButton, that button gets a pointer enter with selectedObject cleared,
	/// so it reacts right away.
	/// </summary>
	public override void OnPointerUp(PointerEventData eventData)
	{
		MyPointerEventData = eventData;
		base.OnPointerUp(eventData);
		if (base.interactable)
		{
			GameObject hitObject = eventData.pointerCurrentRaycast.gameObject;
			if (hitObject != base.gameObject)
			{
				OnDeselect(eventData);
			}
			if (hitObject)
			{
				AtomButton atomButton = hitObject.GetComponent<AtomButton>();
				if (atomButton)
				{
					eventData.selectedObject = null;
					atomButton.OnPointerEnter(eventData);
				}
			}
		}
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		// Plays on every select, including gamepad navigation and selection from code.
		SoundManager.Instance.PlayMenuSound("ButtonHighlight");
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
		// Selection is cleared only while this object is still the current one and the EventSystem
		// is not in the middle of changing selection, which SetSelectedGameObject would refuse.
		if (EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current && EventSystem.current.currentSelectedGameObject == base.gameObject && !EventSystem.current.alreadySelecting)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
	}
}
