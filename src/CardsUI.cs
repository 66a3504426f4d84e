/*
 * Drives one player's side panel; the left and right instances register themselves in static
 * fields. It slides the Comeback, Pass and HandAndTea groups with LeanTween and decides which
 * GentelmanButtons and hand buttons are interactable as turns, tea and hand use happen. Awake
 * resolves the buttons from the assigned RectTransforms, so other calls depend on it having run;
 * the right-side instance also mirrors its label and gamepad icons. OnTurn is the main per-turn
 * entry, and OnDrinkTea, OnHandUsed and the Enable methods adjust the state afterward. OnSpeak
 * slides the whole panel off-screen and back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardsUI : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake according to IsLeft; a later instance with the same side overwrites the earlier
    /// one.
    /// </summary>
    public static CardsUI Left;
    public static CardsUI Right;

    public RectTransform Comeback;
    public RectTransform Pass;
    public RectTransform Tea;
    public RectTransform Hand;
    public RectTransform HandAndTea;
    public Button[] HandButtons;

    [HideInInspector]
    public ComebackPanel MyComebackPanel;
    [HideInInspector]
    public GentelmanButton PassButton;
    private GentelmanButton TeaButton;
    private GentelmanButton HandButton;

    public bool IsLeft = false;

    private bool WasSpeak = false;

    // Когда выключена кнопка Finish - Comeback должна двигаться
    private float DisabledXOffset = -5F;
    // Если когда выкл выключена кнопка Tea - должны уехать обе
    private float DisabledXLongOffset = -248F;
    /// <summary>
    /// The X target for Comeback, Pass and HandAndTea when it is this player's turn.
    /// </summary>
    private float EnabledXOffset = +4F;

    // Номер панели таков, что реплика с левого экрана выедает кнопку чая справа
    // поэтому в этом случеа кнопки два еъезжают левее вместе
    private float EnabledNotMyTurnXOffset = -246F;

    /// <summary>
    /// These flags are ANDed into every interactable assignment for Pass and Tea, so false keeps
    /// that button disabled whatever the turn state.
    /// </summary>
    public bool PassButtonPermanentlyEnabled = true;
    public bool TeaButtonPermanentlyEnabled = true;
    public bool HandButtonPermanentlyEnabled = true;

    private Vector2 AnchoredPosition = new Vector2(0F, 0F);
    private float SlideTime = 0.5F;

    void Awake()
    {
        MyComebackPanel = Comeback.GetComponent<ComebackPanel>();
        PassButton = Pass.GetComponent<GentelmanButton>();
        TeaButton = Tea.GetComponent<GentelmanButton>();
        HandButton = Hand.GetComponent<GentelmanButton>();

        // Needs GameBaseController.Instance and its Players, because the tea check reads them.
        SetInteractable(false);

        if (IsLeft)
        {
            Left = this;
        }
        else
        {
            Right = this;
            
            // Flip the images
            if (this.PassButton && this.PassButton.GetComponentInChildren<Text>())
            {
                // An X scale of -1 mirrors the pass label horizontally.
                this.PassButton.GetComponentInChildren<Text>().transform.localScale = new Vector3(-1F, this.PassButton.transform.localScale.y, this.PassButton.transform.localScale.z);
            }

            // true includes inactive children, so hidden gamepad icons are mirrored as well.
            var osUIObjects = GetComponentsInChildren<OSGamePadUIObjectController>(true);
            foreach (var obj in osUIObjects)
            {
                if (obj.IconImage)
                {
                    obj.IconImage.transform.localScale = new Vector3(-1F, obj.IconImage.transform.localScale.y, obj.IconImage.transform.localScale.z);
                }
            }

            // поменять местами иконки кнопок
            var btn1 = HandButtons[0].GetComponentInChildren<OSGamePadUIObjectController>();
            // The right side needs at least two HandButtons. The sprites are swapped only when
            // both have an icon image.
            var btn2 = HandButtons[1].GetComponentInChildren<OSGamePadUIObjectController>();

            if (btn1 && btn1.IconImage && btn2 && btn2.IconImage)
            {
                var btn1Sprite = btn1.IconImage.sprite;
                var btn2Sprite = btn2.IconImage.sprite;
                
                btn1.IconImage.sprite = btn2Sprite;
                btn2.IconImage.sprite = btn1Sprite;
            }
        }
        // Starts Comeback at X -2, the same place OnTurn uses when it is not this player's turn.
        LeanTween.moveX(Comeback, -2F, SlideTime);
    }

    public void SetInteractable(bool interactable)
    {
        MyComebackPanel.SetInteractable(interactable);
        PassButton.interactable = interactable && this.PassButtonPermanentlyEnabled;
        // Tea is also blocked once this side's player HasDrunkTea; the left panel uses player 0
        // and the right uses player 1.
        TeaButton.interactable = interactable && this.TeaButtonPermanentlyEnabled && !GameBaseController.Instance.Players[this.IsLeft?0:1].HasDrunkTea();
        // The main hand button is never made interactable here or in OnTurn; only Refresh and
        // OnUsed act on it.
        this.HandButton.interactable = false; // hand будет жить отдельно
        for (int i = 0; i < HandButtons.Length; i++)
        {
            HandButtons[i].interactable = interactable;
        }
    }

    public void SetHandInteractable(bool interactable)
    {
        for (int i = 0; i < HandButtons.Length; i++)
        {
            HandButtons[i].interactable = interactable;
        }
    }

    public void OnRound()
    {
        PassButton.Refresh();
        TeaButton.Refresh();
        this.HandButton.Refresh();
    }

    /// <summary>
    /// Edge-triggered through WasSpeak: repeated calls with the same value do not restart the slide
    /// tweens.
    /// </summary>
    public void OnSpeak(bool value)
    {
        if (value)
        {
            if (!WasSpeak)
            {
                WasSpeak = true;
                HideUI();
            }
        }
        else
        {
            if (WasSpeak)
            {
                WasSpeak = false;
                ShowUI();
            }
        }
    }

    public void HideUI()
    {
        RectTransform r = transform as RectTransform;
        // Slides the panel by its own width, to negative X on the left and to positive X on the
        // right.
        LeanTween.moveX(r, this.IsLeft ?  -r.rect.width : r.rect.width, SlideTime);

    }

    public void ShowUI()
    {
        RectTransform r = transform as RectTransform;
        LeanTween.moveX(r, 0F, SlideTime);
    }

    public void OnTurn(bool myTurn, bool imLocal = true, bool usedTee = false, bool handUsed = false, bool comebackUsed = false)
    {
        if (myTurn)
        {
            // When it becomes this player's turn, the panel is forced back on screen.
            OnSpeak(false);
        }

        LeanTween.moveX(Comeback, myTurn?EnabledXOffset:-2F, SlideTime);

        // Pass is moved only while it is a direct child of this panel.
        if (Pass.parent && Pass.parent.gameObject == this.gameObject)
        {
            LeanTween.moveX(Pass, myTurn?EnabledXOffset:DisabledXOffset, SlideTime);
        }
        // Examples of the HandAndTea target: my turn and local with tea unused gives 4; my turn
        // but not local gives -246; my turn after both tea and hand are used gives -246; not my
        // turn gives -248.
        LeanTween.moveX(HandAndTea, myTurn?(!imLocal ? EnabledNotMyTurnXOffset : ((usedTee && handUsed) ? EnabledNotMyTurnXOffset : EnabledXOffset)) : DisabledXLongOffset, SlideTime);

        MyComebackPanel.SetInteractable(myTurn && imLocal);
        PassButton.interactable = PassButtonPermanentlyEnabled && (myTurn && imLocal);
        // Tea here depends on the usedTee argument, not on HasDrunkTea as in SetInteractable.
        TeaButton.interactable = TeaButtonPermanentlyEnabled && (myTurn && imLocal && !usedTee);
        
        this.HandButton.interactable = false; // hand будет жить отдельно

        for (int i = 0; i < HandButtons.Length; i++)
        {
            HandButtons[i].interactable = myTurn && imLocal;
        }
    }

    public void OnDrinkTea(bool imLocal = true)
    {
        Debug.Log("OnDrinkTea - imLocal: " + imLocal);

        // Disables every control, including the tea check through HasDrunkTea.
        SetInteractable(false);
        this.HandButton.Refresh();
        if (imLocal)
        {
            // про то что СЕЙЧАС НЕ МОЙ ХОД сказать можно только после СВОЕГО Tea, т.к. до него подвинуть окошко нельзя
            // Двигать нужно тут, т.к. чай всегда должен выезжать на СВОЙ ход, включая BringYourOwn например - кс таким раскладом СВОЙ ход - это не отвобождение Чашки
            LeanTween.moveX(HandAndTea, imLocal? EnabledXOffset : EnabledNotMyTurnXOffset, SlideTime);
        }
    }

    /// <summary>
    /// Marks the hand button used. If tea is also used, HandAndTea slides to -246, the same
    /// position OnTurn gives when both are used.
    /// </summary>
    public void OnHandUsed(bool usedTee = true)
    {
        HandButton.OnUsed();
        if (usedTee)
        {
            LeanTween.moveX(HandAndTea, EnabledNotMyTurnXOffset, SlideTime);
        }
    }

    /// <summary>
    /// Finish toggles the comeback panel and the pass button together; pass still respects
    /// PassButtonPermanentlyEnabled.
    /// </summary>
    public void EnableFinish(bool enable = true)
    {
        MyComebackPanel.SetInteractable(enable);
        PassButton.interactable = PassButtonPermanentlyEnabled && enable;
    }

    public void EnableTea(bool enable = true)
    {
        Debug.Log("EnableTea: " + enable);
        TeaButton.interactable = TeaButtonPermanentlyEnabled && enable;
    }

    public void EnableComeback(bool enable = true)
    {
        Debug.Log("EnableComeback: " + enable);
        MyComebackPanel.SetInteractable(enable);
    }
}
