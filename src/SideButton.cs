/*
 * Extends the UI button with a sticky selected mode, recoloring its child text, image sprite,
 * optional arrow and any gamepad controller to match each selection state. Unity state changes
 * reach DoStateTransition, which runs the base transition and then UpdateStateColor; SetIsSelected
 * and the interactable setter drive the same path. The last pointer event is kept so that hover
 * sound and highlight are both skipped while a press or drag from another object is under way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SideButton : Button {
	private Text TextLabel;

	private Image MyImage;
	public Image ArrowImage;

	private OSGamePadUIObjectController GamePadUIObjectController;

	private bool IsSelected;

	protected PointerEventData MyPointerEventData;

	protected override void Awake() {
		base.Awake();
		TextLabel = GetComponentInChildren<Text>();
		MyImage = GetComponent<Image>();
		// The true argument also finds the controller on an inactive child.
		GamePadUIObjectController = GetComponentInChildren<OSGamePadUIObjectController>(true);
		IsSelected = false;
	}

	/// <summary>
	/// Clearing selection forces an instant Normal transition, which restores the normal text color
	/// and the image's own sprite.
	/// </summary>
	public void SetIsSelected(bool value) {
		IsSelected = value;
		if (IsSelected) {
			UpdateStateColor(SelectionState.Pressed);
		}
		else {
			DoStateTransition(SelectionState.Normal, true);
		}
	}

	protected void UpdateStateColor(SelectionState state) {
		if (!TextLabel) {
			return;
		}

		if (ArrowImage) {
			ArrowImage.gameObject.SetActive(IsSelected);
		}
		
		// Branch order sets priority: the disabled look applies only when not selected, and
		// selected outranks hover or press.
		if(!IsSelected && (!interactable || state == SelectionState.Disabled)) {
			if(TextLabel.color != GameSettings.Instance.FontColorDisabled) {
				TextLabel.color = GameSettings.Instance.FontColorDisabled;
			}

			if (MyImage.overrideSprite != spriteState.disabledSprite) {
				MyImage.overrideSprite = spriteState.disabledSprite;
			}

			if(GamePadUIObjectController) {
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Disabled);
			}
		}
		else if(IsSelected) {
			if(TextLabel.color != GameSettings.Instance.FontColorPressed) {
				TextLabel.color = GameSettings.Instance.FontColorPressed;
			}

			if(MyImage.overrideSprite != spriteState.pressedSprite) {
				MyImage.overrideSprite = spriteState.pressedSprite;
			}

			if(ArrowImage) {
				ArrowImage.gameObject.SetActive(true);
			}

			if(GamePadUIObjectController) {
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Pressed);
			}
		}
		else if(!WasInteractable || state == SelectionState.Normal) {
			if(TextLabel.color != GameSettings.Instance.FontColorNormal) {
				TextLabel.color = GameSettings.Instance.FontColorNormal;
			}

			if (MyImage.overrideSprite != MyImage.sprite) {
				MyImage.overrideSprite = MyImage.sprite;
			}

			if(GamePadUIObjectController) {
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Normal);
			}
		}
		else if(state == SelectionState.Highlighted) {
			if(TextLabel.color != GameSettings.Instance.FontColorHighlighted) {
				TextLabel.color = GameSettings.Instance.FontColorHighlighted;
			}

			if (MyImage.overrideSprite != spriteState.highlightedSprite) {
				MyImage.overrideSprite = spriteState.highlightedSprite;
			}

			if(GamePadUIObjectController) {
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Highlighted);
			}
		}
		else if(state == SelectionState.Pressed) {
			if(TextLabel.color != GameSettings.Instance.FontColorPressed) {
				TextLabel.color = GameSettings.Instance.FontColorPressed;
			}

			if (MyImage.overrideSprite != spriteState.pressedSprite) {
				MyImage.overrideSprite = spriteState.pressedSprite;
			}

			if(GamePadUIObjectController) {
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Pressed);
			}
		}
	}

	/// <summary>
	/// Skips both the base transition and the recoloring when a highlight arrives while the stored
	/// pointer carries a press or drag begun on another object.
	/// </summary>
	protected override void DoStateTransition(SelectionState state, bool instant) {
		if (Application.isPlaying && GameSettings.Instance && interactable && state == SelectionState.Highlighted && MyPointerEventData != null && 
			(MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null) && MyPointerEventData.pointerPress != gameObject) {
			return;
		}

		base.DoStateTransition(state, instant);
		if (Application.isPlaying && TextLabel && GameSettings.Instance) {
			UpdateStateColor(state);
		}
	}

	private bool WasInteractable = true;
	/// <summary>
	/// Hides the base property with new, so only code holding a SideButton reference runs this
	/// setter.
	/// </summary>
	public new bool interactable {
		get {
			return base.interactable;
		}
		
		set {
			base.interactable = value;
			if(value) {
				DoStateTransition(SelectionState.Normal, true);
			}

			// Set after the transition, so that transition still sees the previous value.
			WasInteractable = value;
		}
	}

	public override void OnPointerEnter(PointerEventData eventData) {
		// Stored before the base call because DoStateTransition reads this field.
		MyPointerEventData = eventData;
		if (interactable) {
			// Same press-or-drag test as DoStateTransition: the sound plays for a plain hover or
			// when the press began on this button.
			if (!MyPointerEventData.eligibleForClick && MyPointerEventData.pointerDrag == null || MyPointerEventData.pointerPress == gameObject) {
				SoundManager.Instance.PlayMenuSound("ButtonHighlight");
			}
		}

		base.OnPointerEnter(eventData);
	}
}
