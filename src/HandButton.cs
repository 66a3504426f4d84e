/*
 * AtomButton for a card in hand. SetAtom fills the label from an Atom according to its kind, and
 * state transitions are passed to a child gamepad controller. LateUpdate watches interactable and
 * forces a Normal transition when the button is re-enabled. Highlighting is skipped while a press
 * or drag that began on another object is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandButton : AtomButton
{
	private OSGamePadUIObjectController GamePadUIObjectController;

	private bool PrevInteractable;

	/// <summary>
	/// IsHandButton is set before base.Awake, so the base setup already sees it.
	/// </summary>
	private void Awake()
	{
		GamePadUIObjectController = GetComponentInChildren<OSGamePadUIObjectController>(true);
		IsHandButton = true;
		base.Awake();
	}

	/// <summary>
	/// Cards of a non-local player get empty text. Ending atoms use FinisherAlternative when
	/// requested, connectors get "..." appended when AndCarryOn is on, and other atoms may use the
	/// plural text. The color and Used are reset each time.
	/// </summary>
	public void SetAtom(Atom atom, bool LocalPlayer = true, bool usePluralForm = false, bool useAlternative = false)
	{
		AtomHolder.Atom = atom;
		if (!LocalPlayer)
		{
			LabelText.text = string.Empty;
		}
		else if (atom.IsEndingAtom())
		{
			LabelText.text = ((!useAlternative) ? atom.Text : atom.FinisherAlternative);
		}
		else if (atom.IsConnector())
		{
			LabelText.text = atom.Text + ((!GameSettings.Instance.AndCarryOn) ? string.Empty : "...");
		}
		else
		{
			LabelText.text = ((!usePluralForm) ? atom.Text : atom.TextPlural);
		}
		LabelText.color = GameSettings.Instance.FontColorNormal;
		Used = false;
	}

	private void LateUpdate()
	{
		// Catches interactable changes made during the frame. PrevInteractable is updated only
		// after the forced Normal transition, so DoStateTransition still sees the change.
		if (PrevInteractable != base.interactable)
		{
			if (base.interactable)
			{
				DoStateTransition(SelectionState.Normal, false);
			}
			PrevInteractable = base.interactable;
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		// The first transition after re-enabling is forced to Normal, whatever was requested.
		if (PrevInteractable != base.interactable && base.interactable)
		{
			state = SelectionState.Normal;
		}
		if (Application.isPlaying && GameSettings.Instance && base.interactable && state == SelectionState.Highlighted && MyPointerEventData != null && (MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null) && MyPointerEventData.pointerPress != base.gameObject)
		{
			return;
		}
		base.DoStateTransition(state, instant);
		if (!base.interactable || state == SelectionState.Disabled)
		{
			if (GamePadUIObjectController)
			{
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Disabled);
			}
		}
		else if (state == SelectionState.Normal)
		{
			if (GamePadUIObjectController)
			{
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Normal);
			}
		}
		else if (state == SelectionState.Highlighted)
		{
			if (GamePadUIObjectController)
			{
				GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Highlighted);
			}
		}
		else if (state == SelectionState.Pressed && GamePadUIObjectController)
		{
			GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Pressed);
		}
	}
}
