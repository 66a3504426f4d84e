/*
 * A Unity UI button that animates the width of a hand image on hover, select and click, and
 * recolors its label, icon and extra images for each selection state. Pointer and select handlers
 * record the hand's current width and a target width. OnUpdateLeanTweanValue then runs a 0→1 tween
 * through OnUpdate and schedules TryOnHit. Only OnClick sets BeforeHit, so only a click goes on to
 * OnHit, and OnHit's tween ends in OnHitFinished. Awake must run first, since it caches the label,
 * image, sprites and sprite state that the other methods read.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SelectionBottomButton : Button
{
    public UnityEngine.UI.Image Hand;
	public Sprite HandPointing;
	public Sprite HandFist;
	public Sprite LockedSprite;

    /// <summary>
    /// Update compares this with the transform's position each frame to tell whether the button
    /// moved.
    /// </summary>
    private Vector3 PrevPos = Vector3.zero;
    public bool CallOnSelect;

	private RectTransform ButtonRectTransform;
	private float CurrentWidth;
	private float WidthToSet;
	private float ButtonWidth;
    /// <summary>
    /// Hand widths: DefaultWidth at rest, SelectedWidth on hover or select, HitWidth while a click
    /// plays.
    /// </summary>
    private float DefaultWidth = 50f;
    private float SelectedWidth = 100f;
    private float HitWidth = 140f;
	public float HitCurveDuration = 0.25f;
	public float OnHitDelay = 0.125f;
	public AnimationCurve HitCurve;
	public AnimationCurve ShakeCurve;
	public AnimationCurve ShrinkCurve;
	/// <summary>
	/// OnClick sets BeforeHit and OnHit clears it. Every tween schedules TryOnHit, but the call
	/// does nothing unless a click happened.
	/// </summary>
	private bool BeforeHit;
	public Action OnClickAction;
	public Action OnHitFinishedAction;
	/// <summary>
	/// True from a click until OnHitFinished. OnClick returns early while it is set, so clicks
	/// during the hit animation are dropped.
	/// </summary>
	private bool Hitting;
	private Text ButtonLabel;
	private Color ActiveColor;
	private Color DisabledColor;
	private SpriteState DefaultSpriteState;
	private Sprite DefaultSprite;
	/// <summary>
	/// Awake fills this with LockedSprite for the disabled, highlighted and pressed states, for
	/// SetLocked to swap in.
	/// </summary>
	private SpriteState LockedSpriteState = new SpriteState ();

	private Image ButtonImage;
	public Image ButtonIconImage;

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
    /// For each entry, DoStateTransition swaps the image's sprite to match the state and hides the
    /// image when that sprite is null.
    /// </summary>
    public List<TargetImageSet> TargetImageSets = new List<TargetImageSet>();

	private OSGamePadUIObjectController GamePadUIObjectController;

    public bool CanOnClick = true;

    public Text GetLabel()
    {
        return ButtonLabel;
    }

	protected override void Awake ()
	{
		ButtonRectTransform = GetComponent<RectTransform> ();
		ButtonLabel = GetComponentInChildren <Text > ();
		ButtonWidth = ButtonRectTransform.sizeDelta.x;
		onClick.AddListener (OnClick);
		Hitting = false;
		// Color is a struct, so DisabledColor gets its own copy of the label color, and setting
		// its alpha to 0.5 leaves ActiveColor unchanged.
		DisabledColor = ActiveColor = ButtonLabel.color;
		DisabledColor.a = 0.5f;
		this.LockedSpriteState.disabledSprite = this.LockedSprite;
		this.LockedSpriteState.highlightedSprite = this.LockedSprite;
		this.LockedSpriteState.pressedSprite = this.LockedSprite;
		// The starting sprite state and sprite are kept so that SetLocked(false) can restore them.
		this.DefaultSpriteState = spriteState;
		ButtonImage = GetComponent<Image> ();
		DefaultSprite = ButtonImage.sprite;

		// If a parent CanvasGroup is fully transparent at Awake, navigation is turned off and the
		// timings are cut to a tenth, e.g. 0.25 s becomes 0.025 s and 0.125 s becomes 0.0125 s.
		var cg = GetComponentInParent<CanvasGroup> ();
		if (cg && cg.alpha <= 0f)
		{
			var nav = navigation;
			nav.mode = UnityEngine.UI.Navigation.Mode.None;
			navigation = nav;
			HitCurveDuration *= 0.1f;
			OnHitDelay *= 0.1f;
		}

		// The true argument lets the search also find the controller on inactive children.
		GamePadUIObjectController = GetComponentInChildren<OSGamePadUIObjectController> (true);
	}
    private void Update()
    {

        // CanOnClick is false on any frame the position changed since the last frame, and true
        // once it holds still. OnPointerClick and OnClick both check it, so a moving button
        // ignores clicks.
        if (PrevPos != this.transform.position)
        {

            
            CanOnClick = false;
            PrevPos = this.transform.position;
        }
        else
        {
            CanOnClick = true;
        }

    }
    public override void OnPointerEnter(PointerEventData eventData)
    {

        // The event data is kept for the interactable setter and DoStateTransition to use later.
        MyPointerEventData = eventData;
        base.OnPointerEnter (eventData);
		if (!interactable)
			return;

		// Ignore entry while a press or drag that began on some other object is still in progress.
		if ((MyPointerEventData.eligibleForClick || (MyPointerEventData.pointerDrag != null)) && (MyPointerEventData.pointerPress != gameObject))
			return;

		SoundManager.Instance.PlayMenuSound ("ButtonHighlight");

		CurrentWidth = Hand.rectTransform.sizeDelta.x;
		WidthToSet = SelectedWidth;
		OnUpdateLeanTweanValue (HitCurveDuration, OnHitDelay);

		// With digital navigation selecting this button, the label takes the pressed color. While
		// something is selected and the left mouse is held, the color is left as it is. Otherwise
		// it takes the highlighted color.
		if (OSInputController.Instance && OSInputController.Instance.IsDigitalNavigationActive && EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject == this.gameObject)
			ButtonLabel.color = GameSettings.Instance.FontColorPressed;
		else if ((EventSystem.current && EventSystem.current.currentSelectedGameObject && eventData.selectedObject && Input.GetMouseButton(0)))
			;
		else
			ButtonLabel.color = GameSettings.Instance.FontColorHighlighted;
	}

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit (eventData);

		if (!interactable)
			return;

		// The hand tweens back from its current width to DefaultWidth.
		CurrentWidth = Hand.rectTransform.sizeDelta.x;
		WidthToSet = DefaultWidth;
		OnUpdateLeanTweanValue(HitCurveDuration, OnHitDelay);

    }

	/// <summary>
	/// Same grow animation as hover, but without the pointer checks, so it can be called directly.
	/// </summary>
	public void ShowHandIfCan ()
	{
		if (!gameObject.GetActive () || !interactable)
			return;

		SoundManager.Instance.PlayMenuSound ("ButtonHighlight");

		CurrentWidth = Hand.rectTransform.sizeDelta.x;
		WidthToSet = SelectedWidth;
		OnUpdateLeanTweanValue (HitCurveDuration, OnHitDelay);

	}
    public override void OnPointerClick (PointerEventData eventData)
    {
        // While the button moves, the click is swallowed. When it is not interactable, the
        // disabled sound plays and base.OnPointerClick, which would invoke onClick and so OnClick,
        // is skipped.
        if (CanOnClick)
        {
            if (!interactable)
            {
                SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
                return;
            }
            base.OnPointerClick (eventData);
        }
        
    }

    public override void OnDeselect (BaseEventData eventData)
    {
		base.OnDeselect (eventData);

		// Deselect shrinks the hand faster than pointer exit does, with 0.1 s instead of
		// HitCurveDuration.
		CurrentWidth = Hand.rectTransform.sizeDelta.x;
		WidthToSet = DefaultWidth;
		OnUpdateLeanTweanValue(0.1f, 0.1f);

		// Clear the EventSystem's selection if it still points at this button, but not while the
		// EventSystem is already changing its selection.
		if (EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current && EventSystem.current.currentSelectedGameObject == this.gameObject && !EventSystem.current.alreadySelecting)
			EventSystem.current.SetSelectedGameObject (null);

    }

    public override void OnSelect (BaseEventData eventData)
    {
		base.OnSelect(eventData);

		CurrentWidth = Hand.rectTransform.sizeDelta.x;
		WidthToSet = SelectedWidth;

		OnUpdateLeanTweanValue (0.25f, 0.25f);
    }
	/// <summary>
	/// Linear interpolation from CurrentWidth toward WidthToSet, e.g. 50 → 100 at factor 0.4 gives
	/// 50 + 50 × 0.4 = 70.
	/// </summary>
	private void OnUpdate(float factor)
	{
		Hand.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, CurrentWidth + ((WidthToSet - CurrentWidth) * factor));
	}

	private void TryOnHit()
	{
		if (BeforeHit)
			OnHit ();
	}
	/// <summary>
	/// Added as an onClick listener in Awake. OnClickAction fires before the IgnoreHit checks, so
	/// it runs even when the hit is then refused and Hitting stays false.
	/// </summary>
	public void OnClick()
	{
        if (CanOnClick)
        {
            if (Hitting)
                return;

            if (OnClickAction != null)
                OnClickAction();

            if (NewSelectionController.Instance)
            {
                if (NewSelectionController.Instance.IgnoreHit)
                {

                    SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
                    return;
                }
            }
            if (WorkshopSelectionController.Instance)
            {
                if (WorkshopSelectionController.Instance.IgnoreHit)
                {

                    SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
                    return;
                }
            }
            SoundManager.Instance.PlayMenuSound("ButtonClick");

            // The ghost splash appears only when digital navigation is active.
            if (ButtonImage && OSInputController.Instance.IsDigitalNavigationActive)
                MenuLayout.SpawnGhostSplash(ButtonImage.gameObject, ButtonImage.transform, GameSettings.Instance.ButtonFrameOnClickSprite, 10f, 0.2f, false, true);

            // The flags are set before the tween so that the delayed TryOnHit, after OnHitDelay,
            // reaches OnHit.
            BeforeHit = true;
            Hitting = true;
            Hand.sprite = HandFist;

            CurrentWidth = Hand.rectTransform.sizeDelta.x;
            WidthToSet = HitWidth;

            OnUpdateLeanTweanValue(HitCurveDuration, OnHitDelay, HitCurve);
        }

    }
	/// <summary>
	/// Starts the delayed TryOnHit and a 0→1 value tween on this object together. A curve, when
	/// given, sets the easing.
	/// </summary>
	private void OnUpdateLeanTweanValue(float duration, float onHitDelay, AnimationCurve curve = null)
	{
		LeanTween.delayedCall(this.gameObject, onHitDelay, TryOnHit);

		if (curve != null)
			LeanTween.value(this.gameObject, OnUpdate, 0f, 1f, duration).setEase(curve);
		else
			LeanTween.value(this.gameObject, OnUpdate, 0f, 1f, duration);
	}

	/// <summary>
	/// Clearing BeforeHit first makes later delayed TryOnHit calls do nothing. The 0.25 s tween,
	/// eased by ShrinkCurve, calls OnHitFinished when it completes.
	/// </summary>
	private void OnHit()
	{
		BeforeHit = false;
		LeanTween.value(this.gameObject, OnShrinkButton, 0f, 1f, 0.25f).setEase(ShrinkCurve).setOnComplete(OnHitFinished);
	}
	private void OnShrinkButton(float factor)
	{
	}
	/// <summary>
	/// Re-enables clicks, fires the callback, then snaps the hand back to the pointing sprite at
	/// DefaultWidth.
	/// </summary>
	private void OnHitFinished()
	{
		Hitting = false;

		if (OnHitFinishedAction != null)
			OnHitFinishedAction();

		Hand.sprite = HandPointing;
		Hand.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, DefaultWidth);
	}

	/// <summary>
	/// Locking puts LockedSprite on every transition state and on the image, and grays the label
	/// and icon. Unlocking restores the sprites cached in Awake and picks the normal or disabled
	/// color from interactable.
	/// </summary>
	public void SetLocked (bool locked)
	{
		if (locked)
		{
			ButtonLabel.color = GameSettings.Instance.FontColorDisabled;
			this.spriteState = this.LockedSpriteState;
			this.ButtonImage.sprite = this.LockedSprite;
			if (this.ButtonIconImage)
				ButtonIconImage.color = GameSettings.Instance.FontColorDisabled;
		}
		else
		{
			if (interactable)
			{
				if (this.ButtonIconImage)
					ButtonIconImage.color = GameSettings.Instance.FontColorNormal;
				ButtonLabel.color = GameSettings.Instance.FontColorNormal;
			}
			else
			{
				ButtonLabel.color = GameSettings.Instance.FontColorDisabled;

				if (this.ButtonIconImage)
					ButtonIconImage.color = GameSettings.Instance.FontColorDisabled;
			}
			this.spriteState = this.DefaultSpriteState;
			this.ButtonImage.sprite = this.DefaultSprite;
		}
	}


	/// <summary>
	/// Hides the base property, so only calls made through this type reach the setter. When a
	/// button that earlier saw a pointer enter is re-enabled, the setter resets the stored event
	/// data and runs OnPointerExit so the hand returns to DefaultWidth.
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
			if ((value == true) && (base.interactable == false) && MyPointerEventData != null)
				needsPointerExitManually = true;

			base.interactable = value;

			if (needsPointerExitManually)
			{
				this.MyPointerEventData.selectedObject = null;
				this.MyPointerEventData.Reset ();
				this.OnPointerExit (MyPointerEventData);
			}
		}
	}
	private PointerEventData MyPointerEventData;
	protected override void DoStateTransition (UnityEngine.UI.Selectable.SelectionState state, bool instant)
	{
		// Suppress Highlighted while a press or drag from another object is in progress, using the
		// same test as OnPointerEnter. Otherwise the base transition runs, and then images, label,
		// icon and gamepad controller are updated, each written only when its value differs.
		if (Application.isPlaying && GameSettings.Instance && interactable && state == SelectionState.Highlighted && MyPointerEventData != null && (MyPointerEventData.eligibleForClick || (MyPointerEventData.pointerDrag != null)) && (MyPointerEventData.pointerPress != gameObject))
		{
			return;
		}
		base.DoStateTransition (state, instant);

		if (GameSettings.Instance) {
			if (this.TargetImageSets.Count > 0)
			{
				for (int i = 0; i < this.TargetImageSets.Count; i++) {
					if (!TargetImageSets [i].TargetImage)
						continue;
					// Checking the disabled case first means a non-interactable button always gets
					// DisableSprite. Any state matched by no branch keeps its current sprite.
					if (!this.interactable || state == SelectionState.Disabled)
					{
						if (TargetImageSets[i].TargetImage.sprite != TargetImageSets[i].DisableSprite)
							TargetImageSets[i].TargetImage.sprite = TargetImageSets[i].DisableSprite;
					}
					else if (state == SelectionState.Normal )
					{
						if (TargetImageSets[i].TargetImage.sprite != TargetImageSets[i].DefaultSprite)
							TargetImageSets[i].TargetImage.sprite = TargetImageSets[i].DefaultSprite;
					}
					else if (this.interactable && state == SelectionState.Highlighted )
					{
						if (TargetImageSets[i].TargetImage.sprite != TargetImageSets[i].HighlightedSprite)
							TargetImageSets[i].TargetImage.sprite = TargetImageSets[i].HighlightedSprite;
					}
					else if (this.interactable && state == SelectionState.Pressed)
					{
						if (TargetImageSets[i].TargetImage.sprite != TargetImageSets[i].PressedSprite)
							TargetImageSets[i].TargetImage.sprite = TargetImageSets[i].PressedSprite;
					}


					TargetImageSets[i].TargetImage.enabled = (TargetImageSets[i].TargetImage.sprite != null);
				}
			}

			// The same state branches apply to the label and icon colors and to the gamepad
			// controller's state.
			if (!this.interactable || state == SelectionState.Disabled )
			{
				if (this.ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorDisabled)
					this.ButtonLabel.color = GameSettings.Instance.FontColorDisabled;
				if (this.ButtonIconImage && ButtonIconImage.color != GameSettings.Instance.FontColorDisabled)
					this.ButtonIconImage.color = GameSettings.Instance.FontColorDisabled;
				if (this.GamePadUIObjectController)
					this.GamePadUIObjectController.UpdateState (OSGamePadUIObjectController.SelectionState.Disabled);
			}
			else if (state == SelectionState.Normal)
			{
				if (this.ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorNormal)
					this.ButtonLabel.color = GameSettings.Instance.FontColorNormal;
				if (this.ButtonIconImage && ButtonIconImage.color != GameSettings.Instance.FontColorNormal)
					this.ButtonIconImage.color = GameSettings.Instance.FontColorNormal;
				if (this.GamePadUIObjectController)
					this.GamePadUIObjectController.UpdateState (OSGamePadUIObjectController.SelectionState.Normal);
			}
			else if (this.interactable && state == SelectionState.Highlighted)
			{
				if (this.ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorHighlighted)
					this.ButtonLabel.color = GameSettings.Instance.FontColorHighlighted;
				if (this.ButtonIconImage && ButtonIconImage.color != GameSettings.Instance.FontColorHighlighted)
					this.ButtonIconImage.color = GameSettings.Instance.FontColorHighlighted;
				if (this.GamePadUIObjectController)
					this.GamePadUIObjectController.UpdateState (OSGamePadUIObjectController.SelectionState.Highlighted);
			}
			else if (this.interactable && state == SelectionState.Pressed)
			{
				if (this.ButtonLabel && ButtonLabel.color != GameSettings.Instance.FontColorPressed)
					this.ButtonLabel.color = GameSettings.Instance.FontColorPressed;
				if (this.ButtonIconImage && ButtonIconImage.color != GameSettings.Instance.FontColorPressed)
					this.ButtonIconImage.color = GameSettings.Instance.FontColorPressed;
				if (this.GamePadUIObjectController)
					this.GamePadUIObjectController.UpdateState (OSGamePadUIObjectController.SelectionState.Pressed);
			}
		}
	}

	public void SetText (string newText)
	{
		ButtonLabel.text = newText;
	}

	public override void OnPointerUp (PointerEventData eventData)
	{
		base.OnPointerUp (eventData);

		if (!interactable)
			return;

		// On release over another object, this button deselects, which shrinks its hand. If the
		// object under the pointer has an AtomButton, that button gets a pointer enter with
		// selectedObject cleared.
		var go = eventData.pointerCurrentRaycast.gameObject;

		if (go != this.gameObject)
			OnDeselect (eventData);

		if (go)
		{
			var b = go.GetComponent<AtomButton> ();
			if (b)
			{
				eventData.selectedObject = null;
				b.OnPointerEnter (eventData);
			}
		}
	}
}
