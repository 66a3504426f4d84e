/*
 * Button whose cover sprite comes from CanvasController and whose label color comes from
 * GameSettings, set per state, with a used mode that shows UsedSprite and disables the button
 * until Refresh restores the defaults captured in Awake. DoStateTransition skips highlighting
 * while a press or drag that began elsewhere is in progress. The interactable wrapper replays a
 * pointer exit when the button is re-enabled, so a stale hover is dropped. Selecting the button
 * points its left and right navigation at Cloud's first active button, and an object named "Hand"
 * ignores pointer down and up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GentelmanButton : Button
{
	private Image ButtonCoverUI;

	private Text TextLabel;

	/// <summary>
	/// Built in Awake from UsedSprite for the disabled, highlighted and pressed states; the normal
	/// look comes from image.sprite in OnUsed.
	/// </summary>
	private SpriteState UsedSpriteState = default(SpriteState);

	private bool Hand;

	public Sprite UsedSprite;

	public bool Used;

	/// <summary>
	/// Captured once in Awake; Refresh restores this sprite state and the sprite below.
	/// </summary>
	private SpriteState DefaultSpriteState;

	private Sprite DefaultSprite;

	/// <summary>
	/// The latest pointer event from enter or up, read by DoStateTransition and by the interactable
	/// setter.
	/// </summary>
	protected PointerEventData MyPointerEventData;

	private OSGamePadUIObjectController GamePadUIObjectController;

	protected override void Awake()
	{
		base.Awake();
		ButtonCoverUI = GetComponent<Image>();
		TextLabel = GetComponentInChildren<Text>();
		Hand = (base.gameObject.name.Equals("Hand"));
		// UsedSprite is read here only once, so changing it later does not change UsedSpriteState,
		// although OnUsed still assigns the current UsedSprite to the image.
		UsedSpriteState.disabledSprite = UsedSprite;
		UsedSpriteState.highlightedSprite = UsedSprite;
		UsedSpriteState.pressedSprite = UsedSprite;
		DefaultSpriteState = base.spriteState;
		if (base.image)
		{
			DefaultSprite = base.image.sprite;
		}
		GamePadUIObjectController = GetComponentInChildren<OSGamePadUIObjectController>(true);
	}

	/// <summary>
	/// Declared with new, so only code holding a GentelmanButton reference goes through this
	/// setter; setting interactable through a Selectable or Button reference skips the pointer-exit
	/// replay.
	/// </summary>
	public new bool interactable
	{
		get
		{
			return base.interactable;
		}
		set
		{
			bool needsPointerExitManually = false;
			// Only for a false-to-true change, and only if a pointer event has been seen.
			if (value && !base.interactable && MyPointerEventData != null)
			{
				needsPointerExitManually = true;
			}
			base.interactable = value;
			if (needsPointerExitManually)
			{
				// Clears the stored event's selection and used flag, then sends it as an exit so
				// the base drops its hover state.
				MyPointerEventData.selectedObject = null;
				MyPointerEventData.Reset();
				OnPointerExit(MyPointerEventData);
			}
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		// Example: a press starts on button A and is dragged over this one. pointerPress is A, so
		// the Highlighted transition is skipped and this button keeps its previous look.
		if (Application.isPlaying && GameSettings.Instance && interactable && state == SelectionState.Highlighted && MyPointerEventData != null && (MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null) && MyPointerEventData.pointerPress != base.gameObject)
		{
			return;
		}
		base.DoStateTransition(state, instant);
		// Cover and label are restyled only in play mode with GameSettings present.
		if (Application.isPlaying && GameSettings.Instance)
		{
			if (state == SelectionState.Disabled)
			{
				if (ButtonCoverUI && CanvasController.Instance && ButtonCoverUI.sprite != CanvasController.Instance.GentelmanButtonDisabled)
				{
					ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButtonDisabled;
				}
				if (TextLabel && TextLabel.color != GameSettings.Instance.FontColorDisabled)
				{
					TextLabel.color = GameSettings.Instance.FontColorDisabled;
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Disabled);
				}
			}
			else if (state == SelectionState.Normal)
			{
				if (ButtonCoverUI && CanvasController.Instance && ButtonCoverUI.sprite != CanvasController.Instance.GentelmanButton)
				{
					ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButton;
				}
				if (TextLabel && TextLabel.color != GameSettings.Instance.FontColorNormal)
				{
					TextLabel.color = GameSettings.Instance.FontColorNormal;
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Normal);
				}
			}
			else if (state == SelectionState.Highlighted)
			{
				if (ButtonCoverUI && CanvasController.Instance && ButtonCoverUI.sprite != CanvasController.Instance.GentelmanButtonHighlighted)
				{
					ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButtonHighlighted;
				}
				if (TextLabel && TextLabel.color != GameSettings.Instance.FontColorHighlighted)
				{
					TextLabel.color = GameSettings.Instance.FontColorHighlighted;
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Highlighted);
				}
			}
			else if (state == SelectionState.Pressed)
			{
				if (ButtonCoverUI && CanvasController.Instance && ButtonCoverUI.sprite != CanvasController.Instance.GentelmanButtonPressed)
				{
					ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButtonPressed;
				}
				if (TextLabel && TextLabel.color != GameSettings.Instance.FontColorPressed)
				{
					TextLabel.color = GameSettings.Instance.FontColorPressed;
				}
				if (GamePadUIObjectController)
				{
					GamePadUIObjectController.UpdateState(OSGamePadUIObjectController.SelectionState.Pressed);
				}
			}
		}
	}

	/// <summary>
	/// Does not change interactable; the caller has to re-enable the button.
	/// </summary>
	public void Refresh()
	{
		base.spriteState = DefaultSpriteState;
		if (base.image)
		{
			base.image.sprite = DefaultSprite;
		}
		Used = false;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (!interactable)
		{
			SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
		}
		else
		{
			base.OnPointerClick(eventData);
		}
	}

	public override void OnSelect(BaseEventData eventData)
	{
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("OnSelect");
		}
		SoundManager.Instance.PlayMenuSound("ButtonHighlight");
		base.OnSelect(eventData);
		// Navigation is a struct, so it is copied, edited and assigned back; editing it in place
		// would be lost. Both sides are recomputed on every select.
		Navigation navigation = this.navigation;
		Selectable firstActiveButton = Cloud.Instance.GetFirstActiveButton();
		navigation.selectOnRight = firstActiveButton;
		navigation.selectOnLeft = firstActiveButton;
		this.navigation = navigation;
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("OnDeselect");
		}
		base.OnDeselect(eventData);
	}

	/// <summary>
	/// A Hand button never enters the pressed state from the pointer, but OnPointerClick still
	/// handles its clicks.
	/// </summary>
	public override void OnPointerDown(PointerEventData eventData)
	{
		if (!Hand)
		{
			base.OnPointerDown(eventData);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		// The event is stored even for Hand, so the highlight suppression still sees it.
		MyPointerEventData = eventData;
		if (!Hand)
		{
			base.OnPointerUp(eventData);
		}
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		MyPointerEventData = eventData;
		// Same hover-sound rule as GenericButton, but with no option to turn it off.
		if (interactable && ((!MyPointerEventData.eligibleForClick && MyPointerEventData.pointerDrag == null) || MyPointerEventData.pointerPress == base.gameObject))
		{
			SoundManager.Instance.PlayMenuSound("ButtonHighlight");
		}
		base.OnPointerEnter(eventData);
	}

	/// <summary>
	/// Setting interactable to false here skips the exit replay. Refresh clears Used again.
	/// </summary>
	public void OnUsed()
	{
		Used = true;
		interactable = false;
		base.spriteState = UsedSpriteState;
		if (base.image)
		{
			base.image.sprite = UsedSprite;
		}
	}
}
