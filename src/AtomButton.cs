/*
 * Keeps the child Text label of a Unity UI Button in step with the button's state. It colors the
 * label for hover, press, select and disabled using font colors from GameSettings.Instance, and it
 * enlarges and tints the label once the button has been used. Awake caches the sibling and child
 * components and records the label's starting scale and the button's ColorBlock. OnUsed locks the
 * button and tweens the label; OnHide fades the label and then calls Resetup, which restores
 * scale, color and ColorBlock and deactivates used buttons. While an enabled Animator is present,
 * the pointer and selection handlers leave the label color alone. Update ties the shadow alpha to
 * the label alpha and restores the default color when hinting is off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AtomButton : Button {

    public AtomHolder AtomHolder;
    public Button Button;
    public Text LabelText;
    public bool Used = false;
    public bool IsHandButton = false;

    private ColorBlock NormalColorBlock;
    private ColorBlock JustUsedColorBlock;

    private Animator _Animator = null;
    private bool DefaultAnimatorEnabled = false;
    
    private Vector3 NormalScale;
    private Vector3 JustUsedScale;

    private Color DefaultColor = Color.white;
    protected PointerEventData MyPointerEventData;

    // Выделение букв тенью с отдельным регулируемым цветом, для разных яркостей футболок
    private Shadow TextShadow;

    private bool WasInteractable;

    /// <summary>
    /// Sets the label's resting scale and derives the enlarged scale that OnUsed tweens to, 10%
    /// larger on every axis; for example, (1,1,1) gives (1.1,1.1,1.1).
    /// </summary>
    public void DefineScale(Vector3 newScale)
    {
        NormalScale = newScale;
        JustUsedScale = NormalScale * 1.1F;
    }

    protected override void Awake()
    {
        base.Awake();
        // A child Text is required, because DefineScale below reads LabelText.rectTransform.
        AtomHolder = gameObject.GetComponent<AtomHolder>();
        this.Button = this.GetComponent<Button>();
        this.LabelText = this.GetComponentInChildren<Text>();
        this.TextShadow = this.GetComponentInChildren<Shadow>();

        this.Used = false;
        this.DefaultColor = Color.white;
        // ColorBlock is a struct, so both fields are independent copies; making the used block red
        // leaves NormalColorBlock intact for Resetup.
        NormalColorBlock = Button.colors;
        JustUsedColorBlock = Button.colors;
        JustUsedColorBlock.disabledColor = Color.red;
        JustUsedColorBlock.normalColor = Color.red;
        DefineScale(LabelText.rectTransform.localScale);
        _Animator = GetComponent<Animator>();
        if (_Animator)
        {
            // Remembers the Animator's starting enabled state, so Resetup can give it back after
            // OnUsed switches the Animator off.
            DefaultAnimatorEnabled = _Animator.enabled;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Start runs after Awake, so the configured normal font color replaces the white set there
        // whenever GameSettings exists.
        if (GameSettings.Instance)
        {
            SetDefaultAtomColor(GameSettings.Instance.FontColorNormal);
        }
    }
 
    override protected void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
        
        // Used buttons are skipped so that the good or wrong color set by OnUsed survives later
        // state changes.
        if (Application.isPlaying)
        {
            if (!this.Used)
            {
                if (this.LabelText && GameSettings.Instance)
                {
                    // The disabled test comes first, so a non-interactable button shows the
                    // disabled color whatever state is passed; a state matching none of the
                    // branches leaves the label color unchanged.
                    if (!this.interactable || state == SelectionState.Disabled)
                    {
                        if (this.LabelText.color != GameSettings.Instance.FontColorDisabled)
                        {
                            this.LabelText.color = GameSettings.Instance.FontColorDisabled;
                        }
                    }
                    else if (state == SelectionState.Normal)
                    {
                        if (this.LabelText.color != this.DefaultColor)
                        {
                            this.LabelText.color = this.DefaultColor;
                        }
                    }
                    else if (this.interactable && state == SelectionState.Highlighted)
                    {
                        if (this.LabelText.color != GameSettings.Instance.FontColorHighlighted)
                        {
                            this.LabelText.color = GameSettings.Instance.FontColorHighlighted;
                        }
                    }
                    else if (this.interactable && state == SelectionState.Pressed)
                    {
                        if (this.LabelText.color != GameSettings.Instance.FontColorPressed)
                        {
                            this.LabelText.color = GameSettings.Instance.FontColorPressed;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The stored color is the one that Normal state, ClearText, Resetup, OnDeselect and
    /// OnPointerExit return the label to.
    /// </summary>
    public void SetDefaultAtomColor(Color newColor)
    {
        this.DefaultColor = newColor;
        LabelText.color = newColor;
    }

    public void Update()
    {
        // Устанавливать эффект тени в зависимости от альфы текста
        if (TextShadow && LabelText)
        {
            // Only the alpha is changed, so the shadow keeps its own RGB. A fully opaque label
            // gets a 0.5 shadow and anything below 1 gets 0.15, so the shadow weakens while OnHide
            // fades the text.
            Color shadowColor = TextShadow.effectColor;
            if (LabelText.color.a >= 1F)
            {
                shadowColor.a = 0.5F;
            }
            else
            {
                shadowColor.a = 0.15F;
            }

            TextShadow.effectColor = shadowColor;
        }

        // With hinting off, any default color other than FontColorNormal is reset on every frame,
        // so a different color passed to SetDefaultAtomColor lasts only while ButtonsHinting is
        // true.
        if (GameSettings.Instance && !GameSettings.Instance.ButtonsHinting)
        {
            if (DefaultColor != GameSettings.Instance.FontColorNormal)
            {
                SetDefaultAtomColor(GameSettings.Instance.FontColorNormal);
            }
        }
    }

    public void ClearText()
    {
        LabelText.text = string.Empty;
        LabelText.color = this.DefaultColor;
    }

    /// <summary>
    /// Expects GameSettings.Instance to exist. Setting Used makes DoStateTransition and every
    /// pointer and selection handler stop recoloring this label.
    /// </summary>
    public void OnUsed(bool correct)
    {
        if (_Animator)
        {
            // The Animator is switched off first so it cannot drive the button's visuals while the
            // used state is shown.
            _Animator.enabled = false;
        }
        this.interactable = false;
        this.Used = true;
        LabelText.color = correct?GameSettings.Instance.FontColorChosedGood:GameSettings.Instance.FontColorChosedWrong;
        // Applies the block whose normal and disabled colors are red.
        this.Button.colors = this.JustUsedColorBlock;
        if (correct)
        {
            // Если все верно, только масштабировать надпись
            LeanTween.scale(LabelText.rectTransform, this.JustUsedScale, 0.2F);
        }
        else
        {
            // A wrong choice first scales the label over 0.2 s, then rotates it 10 degrees about Z
            // over 0.4 s, shaped by ShakeCurve.
            LeanTween.scale(LabelText.rectTransform, this.JustUsedScale, 0.2F).setOnComplete(() =>
            {
                // Шевелим надпись
                LeanTween.rotateZ(LabelText.gameObject, 10F, 0.4F).setEase(GameSettings.Instance.ShakeCurve);
            });
        }
    }

    public void OnHide()
    {
        // Fades the label to alpha 0 over 0.1 s, then resets everything through Resetup.
        LeanTween.textAlpha(LabelText.rectTransform, 0F, 0.1F).setOnComplete(Resetup);
    }

    /// <summary>
    /// Used buttons are deactivated, yet their scale, color and ColorBlock are still restored, so
    /// they look normal if shown again. Used itself stays true.
    /// </summary>
    public void Resetup()
    {
        if (this.Used)
        {
            this.gameObject.SetActive(false);
        }
        LabelText.rectTransform.localScale = this.NormalScale;
        LabelText.color = this.DefaultColor;
        Button.colors = NormalColorBlock;

        // With hinting on, the Animator stays off and the button switches to sprite-swap
        // transitions on its own Image.
        if (GameSettings.Instance && GameSettings.Instance.ButtonsHinting)
        {
            if (_Animator)
            {
                _Animator.enabled = false;
            }
            transition = Transition.SpriteSwap; // Выключаю анимацию при OnHideHints. т.к. иначе кнопка евт. может остаться темной
            targetGraphic = GetComponent<Image>();
        }
        else
        {
            if (_Animator)
            {
                _Animator.enabled = DefaultAnimatorEnabled;
            }
        }
    }


    public override void OnPointerEnter(PointerEventData eventData)
    {
        MyPointerEventData = eventData;
        if (interactable)
        {
            // Because && binds tighter than ||, the sound plays when the pointer is neither
            // eligible for a click nor dragging, or when this object is the one being pressed.
            if (!MyPointerEventData.eligibleForClick && MyPointerEventData.pointerDrag == null || MyPointerEventData.pointerPress == gameObject)
            {
                SoundManager.Instance.PlayMenuSound("ButtonHighlight");
            }
        }

        base.OnPointerEnter(eventData);

        // Hand buttons still get the base Selectable behavior but return before any label
        // recoloring.
        if (!_Animator || !_Animator.enabled)
        {
            if (!this.Used && this.interactable)
            {
                if (IsHandButton)
                {
                    return;
                }

                // If gamepad navigation has this button selected, it shows the pressed color. If
                // the mouse is held while something is selected, the color is left as is.
                // Otherwise the label shows the highlighted color.
                if (OSInputController.Instance && OSInputController.Instance.IsDigitalNavigationActive && 
                    EventSystem.current && EventSystem.current.currentSelectedGameObject &&
                    EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    this.LabelText.color = GameSettings.Instance.FontColorPressed;
                }
                else if (EventSystem.current && EventSystem.current.currentSelectedGameObject &&
                        eventData.selectedObject &&
                        Input.GetMouseButton(0))
                {   // pressed, not highlighted
                }
                else
                {
                    this.LabelText.color = GameSettings.Instance.FontColorHighlighted;
                }
            }
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        MyPointerEventData = eventData;
        base.OnPointerExit(eventData);

        if (!_Animator || !_Animator.enabled)
        {
            if (!this.Used && this.interactable)
            {
                if (IsHandButton)
                {
                    return;
                }

                // Mirrors OnPointerEnter: a gamepad-selected button drops back to the highlighted
                // color rather than to the default color.
                if (OSInputController.Instance && OSInputController.Instance.IsDigitalNavigationActive &&
                    EventSystem.current && EventSystem.current.currentSelectedGameObject &&
                    EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    this.LabelText.color = GameSettings.Instance.FontColorHighlighted;
                }
                else if (eventData.selectedObject && eventData.selectedObject == this.gameObject)
                {
                    if (eventData.pointerDrag == this.gameObject)
                    {
                        // Если отпустили кнопку, но не за пределами кнопки - надо на всякий случай перерисовать спрайт
                        // тем самым чиним отсутствие красной кнопки
                        image.overrideSprite = spriteState.pressedSprite;
                    }
                }
                else
                {
                    this.LabelText.color = this.DefaultColor;
                }
            }
        }
    }

    /// <summary>
    /// On release away from this button, OnDeselect resets this label and clears the selection. If
    /// the release lands on another AtomButton, clearing selectedObject makes that button's
    /// OnPointerEnter skip its mouse-held branch, so it shows the highlighted color.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        MyPointerEventData = eventData;
        base.OnPointerUp(eventData);

        if (!_Animator || !_Animator.enabled)
        {
            if (!this.Used && this.interactable)
            {
                var other = eventData.pointerCurrentRaycast.gameObject;
                if (other != gameObject)
                {
                    // Если с кнопки "курсор" сместился - вызвать такую-же последовательность при соскакивании с кнопки, что делалось бы при наезде на другую кнопку
                    OnDeselect(eventData);
                }
                
                if (other)
                {
                    AtomButton otherButton = other.GetComponent<AtomButton>();
                    if (otherButton)
                    {
                        eventData.selectedObject = null;
                        otherButton.OnPointerEnter(eventData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A gamepad selection shows the highlighted color. Any other selection comes from a press, so
    /// it shows the pressed color.
    /// </summary>
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (!_Animator || !_Animator.enabled)
        {
            if (!this.Used && this.interactable)
            {
                SoundManager.Instance.PlayMenuSound("ButtonHighlight"); 

                // радиобатоны в интерфейсе Твича нажимаются мышью, а навигируются клавой, а тут конфликт: чем точно навигировать - в зависимости от ИНПУТА
                if (OSInputController.Instance && OSInputController.Instance.IsDigitalNavigationActive)
                {
                    this.LabelText.color = GameSettings.Instance.FontColorHighlighted;
                }
                else
                {
                    this.LabelText.color = GameSettings.Instance.FontColorPressed;
                }
            }
        }
    }

    /// <summary>
    /// Restores the default or disabled color, then clears the EventSystem selection if it still
    /// points here. The alreadySelecting check avoids calling SetSelectedGameObject while the
    /// EventSystem is already changing its selection.
    /// </summary>
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (!_Animator || !_Animator.enabled)
        {
            if (!this.Used)
            {
                if (interactable)
                {
                    this.LabelText.color = this.DefaultColor;
                }
                else
                {
                    this.LabelText.color = GameSettings.Instance.FontColorDisabled;
                }

                if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
                {
                    if (EventSystem.current)
                    {
                        if (EventSystem.current.currentSelectedGameObject == this.gameObject)
                        {
                            if (!EventSystem.current.alreadySelecting)
                            {
                                EventSystem.current.SetSelectedGameObject(null);
                            }
                        }
                    }
                }
            }
        }
    }
}
