/*
 * A UI button that shows an atom's text and reacts to pointer and touch input, mostly from
 * LateUpdate rather than from Unity's click events. Pointer-enter stores the pointer event data
 * and the current player index. While the button is the EventSystem's selection, LateUpdate
 * enlarges a hover-area image and outlines the label. After a drag, it also pulls the label toward
 * the pointer. When a release is detected over the button, it calls OnPointerUp, which clears the
 * stored data, and then selects and clicks the button recorded in Cloud.Instance.Selected, which
 * OnSelect writes. A static flag shared by every instance keeps hover areas enlarged while any
 * drag continues.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CloudButton : AtomButton
{
    public GameObject UnderLine;
    public Image HoverAreaImage;

    /// <summary>
    /// Player index captured in OnPointerEnter, or -1 when none is held; LateUpdate drops EventData
    /// once this no longer equals the current player index.
    /// </summary>
    int EventDataPlayerAction = -1;

    /// <summary>
    /// Number of active touches seen in the previous LateUpdate; a drop from above zero to zero is
    /// treated as a touch release.
    /// </summary>
    int PrevTouchCount;

    /// <summary>
    /// These anchors stretch the hover area 20% past each parent edge, e.g. a 100-unit-wide parent
    /// gives a hover area from -20 to 120.
    /// </summary>
    Vector2 HoverAreaImageHighlightedAnchorMin = new Vector2(-0.2f, -0.2f);
    Vector2 HoverAreaImageHighlightedAnchorMax = new Vector2(1.2f, 1.2f);

    Vector2 HoverAreaImageNormalAnchorMin = new Vector2(0, 0);
    Vector2 HoverAreaImageNormalAnchorMax = new Vector2(1, 1);

    Outline LabelOutline;

    /// <summary>
    /// Set in OnPointerEnter and cleared by OnPointerUp or by a player change; while it is null, no
    /// drag tracking or release detection happens.
    /// </summary>
    public PointerEventData EventData;

    /// <summary>
    /// Interactable value after the last transition, used to spot the transition in which the
    /// button has just become interactable.
    /// </summary>
    bool PrevInteractable = true;

    /// <summary>
    /// WasDrag belongs to this button, while WasSomeDrag is static and is therefore seen and
    /// cleared by all CloudButtons.
    /// </summary>
    bool WasDrag;
    static bool WasSomeDrag;

    protected override void Awake()
    {
        base.Awake();
        // Every instance's Awake resets the shared drag flag.
        WasSomeDrag = false;
        if (Application.isPlaying && LabelText && GameSettings.Instance)
        {
            // The label starts in the disabled colour until SetAtom sets the colour for the
            // current interactable state.
            LabelText.color = GameSettings.Instance.FontColorDisabled;
        }
    }

    protected override void Start()
    {
        base.Start();       

        // Captures the label's pixel size before its anchors collapse to the centre; with min and
        // max anchors equal, sizeDelta is the full size, so the label keeps its dimensions.
        Vector2 size_delta = LabelText.rectTransform.rect.size;

        LabelText.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        LabelText.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        LabelText.rectTransform.sizeDelta = size_delta;

        if (Application.isPlaying)
        {
            if (!LabelOutline)
            {
                LabelOutline = LabelText.GetComponent<Outline>();
            }
        }

        // Runs one transition for the current state so the underline and PrevInteractable match
        // the button from the start.
        DoStateTransition(currentSelectionState, false);
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // In the transition where the button has just turned interactable, highlighted, pressed or
        // selected states are shown as Normal instead.
        if (Application.isPlaying && interactable && !PrevInteractable && state != SelectionState.Normal && state != SelectionState.Disabled)
        {
            state = SelectionState.Normal;
        }
        base.DoStateTransition(state, instant);

        if (Application.isPlaying && UnderLine)
        {
            // The underline shows only for a button that is not Used, is interactable, and is
            // highlighted or pressed; every other case hides it. SetActive is called only when the
            // current state differs.
            if (!Used && LabelText && GameSettings.Instance)
            {
                if (interactable && (state == SelectionState.Highlighted || state == SelectionState.Pressed))
                {
                    if (!UnderLine.GetActive())
                    {
                        UnderLine.SetActive(true);
                    }
                }
                else if (UnderLine.GetActive())
                {
                    UnderLine.SetActive(false);
                }
            }
            else if (UnderLine.GetActive())
            {
                UnderLine.SetActive(false);
            }
        }
        if (Application.isPlaying)
        {
            // Recorded after the transition so the next call can compare against it.
            PrevInteractable = interactable;
        }
    }

    private void LateUpdate()
    {
        // Counts only touches that have not ended or been cancelled.
        int FingerCount = 0;
        if (Input.touches != null)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    FingerCount++;
                }
            }
        }

        if (HoverAreaImage)
        {
            // Stays true unless the highlighted branch below runs; when it stays true, the reset
            // branch eases everything back.
            bool NotSelected = true;
            // Hover effects need this object to be the EventSystem's current selection and digital
            // navigation to be off or absent.
            if (!Used && interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject == gameObject && (!OSInputController.Instance || !OSInputController.Instance.IsDigitalNavigationActive))
            {
                if (currentSelectionState == SelectionState.Highlighted || currentSelectionState == SelectionState.Pressed)
                {
                    // Reuses the stored outline, or fetches one, or adds one if none exists, then
                    // makes it enabled and opaque black.
                    if (!LabelOutline)
                    {
                        LabelOutline = LabelText.GetComponent<Outline>();
                    }
                    if (!LabelOutline)
                    {
                        LabelOutline = LabelText.gameObject.AddComponent<Outline>();
                    }
                    if (LabelOutline)
                    {
                        if (!LabelOutline.enabled)
                        {
                            LabelOutline.enabled = true;
                        }
                        Color outlineColor = new Color(0, 0, 0, 1);
                        if (LabelOutline.effectColor != outlineColor)
                        {
                            LabelOutline.effectColor = outlineColor;
                        }
                    }
                    // Eases toward AtomHoverRescale with t = deltaTime*5. At 60 fps t is about
                    // 0.083, so each frame closes about 8% of the remaining gap, and the scale
                    // snaps once it is within 0.01.
                    if (HoverAreaImage.rectTransform.localScale != GameSettings.Instance.AtomHoverRescale)
                    {
                        Vector3 delta = HoverAreaImage.rectTransform.localScale - GameSettings.Instance.AtomHoverRescale;
                        if (delta.magnitude <= 0.01f)
                        {
                            HoverAreaImage.rectTransform.localScale = GameSettings.Instance.AtomHoverRescale;
                        }
                        else
                        {
                            HoverAreaImage.rectTransform.localScale = Vector3.Lerp(HoverAreaImage.rectTransform.localScale, GameSettings.Instance.AtomHoverRescale, Time.deltaTime * 5f);
                        }
                    }



                    if (HoverAreaImage.rectTransform.anchorMin != HoverAreaImageHighlightedAnchorMin)
                    {
                        HoverAreaImage.rectTransform.anchorMin = HoverAreaImageHighlightedAnchorMin;
                    }
                    if (HoverAreaImage.rectTransform.anchorMin != HoverAreaImageHighlightedAnchorMax)
                    {
                        HoverAreaImage.rectTransform.anchorMax = HoverAreaImageHighlightedAnchorMax;
                    }

                    NotSelected = false;

                    if (EventData != null)
                    {
                        // Pointer travel since the press; more than 4 pixels marks a drag for this
                        // button and for the shared flag.
                        Vector2 DeltaDrag = EventData.pressPosition - EventData.position;

                        if (DeltaDrag.magnitude > 4f)
                        {
                            WasDrag = true;
                            WasSomeDrag = true;
                        }

                        if (WasDrag)
                        {
                            // Offset from the pointer to a point one label-height below the
                            // button's screen position, scaled by 0.175 horizontally and 0.15
                            // vertically.
                            Vector3 screen_pos = Camera.main.WorldToScreenPoint(transform.position);
                            Vector3 mouse_delta = screen_pos + new Vector3(0, -LabelText.rectTransform.sizeDelta.y * 1f, 0) - new Vector3(EventData.position.x, EventData.position.y, 0);
                            mouse_delta.x *= 0.175f;
                            mouse_delta.y *= 0.15f;
                            // A positive x gives 35 minus x, clamped to 10..25. For example, 100
                            // px gives 17.5, then 35-17.5 = 17.5, while 20 px gives 3.5, then
                            // 31.5, clamped to 25. A zero or negative x mirrors this into
                            // -25..-10, and y is not clamped.
                            if (mouse_delta.x > 0)
                            {
                                mouse_delta.x = Mathf.Clamp(35f - mouse_delta.x, 10f, 25f);
                            }
                            else
                            {
                                mouse_delta.x = Mathf.Clamp(-35f - mouse_delta.x, -25f, -10f);
                            }
                            // The target is raised by 10% of the label height.
                            Vector2 TargetAnchoredPosition = mouse_delta + new Vector3(0, LabelText.rectTransform.sizeDelta.y * 0.1f, 0);
                            if (LabelText.rectTransform.anchoredPosition != TargetAnchoredPosition)
                            {
                                Vector2 delta = LabelText.rectTransform.anchoredPosition - TargetAnchoredPosition;
                                if (delta.magnitude <= 0.01f)
                                {
                                    LabelText.rectTransform.anchoredPosition = TargetAnchoredPosition;
                                }
                                else
                                {
                                    // Moves the label at the same rate and snap threshold as the
                                    // hover scale.
                                    LabelText.rectTransform.anchoredPosition = Vector2.Lerp(LabelText.rectTransform.anchoredPosition, TargetAnchoredPosition, Time.deltaTime * 5f);
                                }
                            }
                        }
                    }

                    // Moves this button to the end of its sibling list, so it draws above its
                    // siblings.
                    transform.SetAsLastSibling();
                }
            }

            if (NotSelected)
            {
                // Clears only this button's drag; the shared flag has its own release condition
                // below.
                WasDrag = false;

                if (HoverAreaImage.rectTransform.localScale != Vector3.one)
                {
                    Vector3 delta = HoverAreaImage.rectTransform.localScale - Vector3.one;
                    if (delta.magnitude <= 0.01f)
                    {
                        HoverAreaImage.rectTransform.localScale = Vector3.one;
                    }
                    else
                    {
                        // Shrinks back at rate 8, faster than it grows.
                        HoverAreaImage.rectTransform.localScale = Vector3.Lerp(HoverAreaImage.rectTransform.localScale, Vector3.one, Time.deltaTime * 8f);
                    }
                }
                if (LabelOutline)
                {
                    if ((HoverAreaImage.rectTransform.localScale - Vector3.one).magnitude < 0.01f)
                    {
                        // The outline is destroyed only once the scale is within 0.01 of one, so
                        // it stays visible while the hover area shrinks.
                        DestroyImmediate(LabelOutline);
                        LabelOutline = null;
                    }
                }

                // The shared drag flag is cleared only when no touches remain and there is no
                // mouse or its left button is not held.
                if (WasSomeDrag && FingerCount <= 0)
                {
                    if (!Input.mousePresent || !Input.GetMouseButton(0))
                    {
                        WasSomeDrag = false;
                    }
                }

                // While any button's drag is still active, this unselected button keeps the
                // enlarged anchors.
                if (WasSomeDrag)
                {
                    if (HoverAreaImage.rectTransform.anchorMin != HoverAreaImageHighlightedAnchorMin)
                    {
                        HoverAreaImage.rectTransform.anchorMin = HoverAreaImageHighlightedAnchorMin;
                    }
                    if (HoverAreaImage.rectTransform.anchorMin != HoverAreaImageHighlightedAnchorMax)
                    {
                        HoverAreaImage.rectTransform.anchorMax = HoverAreaImageHighlightedAnchorMax;
                    }
                }
                else
                {
                    if (HoverAreaImage.rectTransform.anchorMin != HoverAreaImageNormalAnchorMin)
                    {
                        HoverAreaImage.rectTransform.anchorMin = HoverAreaImageNormalAnchorMin;
                    }
                    if (HoverAreaImage.rectTransform.anchorMin != HoverAreaImageNormalAnchorMax)
                    {
                        HoverAreaImage.rectTransform.anchorMax = HoverAreaImageNormalAnchorMax;
                    }
                }

                // The label eases back to the centre with the same snap rule.
                if (LabelText.rectTransform.anchoredPosition != Vector2.zero)
                {
                    Vector2 delta = LabelText.rectTransform.anchoredPosition - Vector2.zero;
                    if (delta.magnitude <= 0.01f)
                    {
                        LabelText.rectTransform.anchoredPosition = Vector2.zero;
                    }
                    else
                    {
                        LabelText.rectTransform.anchoredPosition = Vector2.Lerp(LabelText.rectTransform.anchoredPosition, Vector2.zero, Time.deltaTime * 8f);
                    }
                }
            }
        }

        // Release detection runs only for the player whose turn it was at pointer enter, and only
        // on an interactable button that is not Used.
        if (!Used && interactable && EventData != null && GameBaseController.Instance && EventDataPlayerAction == GameBaseController.Instance.GetCurrentPlayerIndex())
        {
            // The pointer counts as on the button if the button is the EventSystem's selection.
            // Failing that, it counts if the event data's selected object or current raycast hit
            // is the button or its hover image.
            bool IsPointerOnButton = EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject == gameObject;
            if (!IsPointerOnButton)
            {
                IsPointerOnButton = EventData.selectedObject == gameObject || EventData.pointerCurrentRaycast.gameObject == gameObject || (HoverAreaImage && (EventData.selectedObject == HoverAreaImage.gameObject || EventData.pointerCurrentRaycast.gameObject == HoverAreaImage.gameObject));
            }
            // A release is the touch count dropping from above zero to zero in this frame, or
            // mouse button 0 being released in this frame.
            if (IsPointerOnButton && ((PrevTouchCount > 0 && FingerCount <= 0) || Input.GetMouseButtonUp(0)))
            {
                // OnPointerUp clears EventData and the player index, so this block fires at most
                // once per pointer enter.
                EventData.selectedObject = gameObject;
                if (GameSettings.Instance.ShowOtherLogs)
                {
                    Debug.Log("Update.OnPointerUp: " + EventData);
                }
                OnPointerUp(EventData);
                // Cloud.Instance.Selected is the last CloudButton to receive OnSelect, which can
                // be a different button from this one. Its click is invoked only while digital
                // navigation is off.
                if (Cloud.Instance.Selected != null && !Cloud.Instance.Selected.Used && Cloud.Instance.Selected.interactable)
                {
                    if (GameSettings.Instance.ShowOtherLogs)
                    {
                        Debug.Log(" Cloud.Instance.Selected: " + Cloud.Instance.Selected);
                    }
                    Cloud.Instance.Selected.Select();
                    if (!OSInputController.Instance || !OSInputController.Instance.IsDigitalNavigationActive)
                    {
                        Cloud.Instance.Selected.onClick.Invoke();
                    }
                }
            }
        }

        if (EventData != null)
        {
            // Stored event data is discarded when there is no game controller or the current
            // player has changed.
            if (!GameBaseController.Instance || EventDataPlayerAction != GameBaseController.Instance.GetCurrentPlayerIndex())
            {
                EventData = null;
            }
        }

        // Diagnostic logging on the frame a touch release is seen.
        if (PrevTouchCount > 0 && FingerCount <= 0 && GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log("EventData: " + EventData);
            if (EventData != null)
            {
                Debug.Log("EventData.pointerCurrentRaycast.gameObject: " + EventData.pointerCurrentRaycast.gameObject);
                Debug.Log("EventData.selectedObject: " + EventData.selectedObject);
                Debug.Log("EventData.hovered.Contains(HoverAreaImage.gameObject): " + EventData.hovered.Contains(HoverAreaImage.gameObject));
            }
            Debug.Log("currentSelectionState: " + currentSelectionState);
            if (EventSystem.current)
            {
                Debug.Log("EventSystem.current.currentSelectedGameObject: " + EventSystem.current.currentSelectedGameObject);
            }
            Debug.Log("PrevTouchCount: " + PrevTouchCount);
            Debug.Log("fingerCount: " + FingerCount);
        }
        // Must come last so the release checks above compare this frame against the previous one.
        PrevTouchCount = FingerCount;
    }

    /// <summary>
    /// Stores the atom, colours the label by interactable state and sets its text, appending "..."
    /// to connectors when AndCarryOn is on. It resets Used to false so the hover, underline and
    /// release handling apply again.
    /// </summary>
    public void SetAtom(Atom atom)
    {
        AtomHolder.Atom = atom;
        if (interactable)
        {
            LabelText.color = GameSettings.Instance.FontColorNormal;
        }
        else
        {
            LabelText.color = GameSettings.Instance.FontColorDisabled;
        }
        if (atom.IsConnector())
        {
            LabelText.text = atom.Text + (!GameSettings.Instance.AndCarryOn ? string.Empty : "...");
        }
        else
        {
            LabelText.text = atom.Text;
        }
        Used = false;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log("OnPointerUp " + EventSystem.current.currentSelectedGameObject);
        }

        base.OnPointerUp(eventData);
        // Clearing both values stops LateUpdate from treating the same pointer as released again.
        EventData = null;
        EventDataPlayerAction = -1;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Deselects only when this button is currently the selected object.
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject == gameObject)
        {
            OnDeselect(eventData);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // The event data and player index are stored before base handling so LateUpdate can track
        // this pointer.
        EventData = eventData;

        if (GameBaseController.Instance)
        {
            EventDataPlayerAction = GameBaseController.Instance.GetCurrentPlayerIndex();
        }

        base.OnPointerEnter(eventData);
        if (!Used && interactable && EventSystem.current)
        {
            // Selection happens on mobile platforms or while the left mouse button is held, so a
            // plain mouse hover does not select and gets no hover effects.
            if (Application.isMobilePlatform || Input.GetMouseButton(0))
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        // Publishes this button as the shared selection that LateUpdate clicks on release.
        Cloud.Instance.Selected = this;
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
    }
}
