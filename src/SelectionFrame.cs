/*
 * Drives a Unity UI selection frame: two hand images that flex around the selected item, an info
 * button that slides in and out, and a green or blue frame variant. Awake must run first, because
 * it publishes the static Instance and records the default hand width, frame size and info button
 * position that every other method returns to. OnSelect picks a hand, pulses its width through
 * LeanTween, and rebinds the info button to the element SelectionWheeler reports as selected.
 * Update adds an idle pulse while selection comes from the input controller, until OnApprove sets
 * IsApproved; OnFallDownFinished clears it and restores sprites, positions and frame size.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectionFrame : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it holds the instance that awoke last.
    /// </summary>
    public static SelectionFrame Instance;

    public Image LeftHand;
    public Image RightHand;
    public Button LeftButton;
    public Button RightButton;
    public Button InfoButton;
    public AnimationCurve InfoButtonRiseUpCurve;
    public Image BehindInfoButton;
    private Vector2 DefaultInfoButtonAnchoredPosition;
    private RectTransform ToResize;
    private bool IsFirstSelect = true;
    private RectTransform ThisFrameRectTransform;
    public RectTransform GreenFrame;
    public RectTransform BlueFrame;
    public Vector2 DefaultFrameSize;
    public Sprite HandPointing;
    public Sprite HandOK;

    private float HandAnimationTime;
    /// <summary>
    /// Width the pulsed hand grows toward, and the upper bound used by the idle pulse in Update.
    /// </summary>
    private float SelectSize = 65;
    [HideInInspector]
    public bool IsSelectedByInputController = false;

    private bool WasResetSize;
    private float TimeToAnimate;
    private bool IsApproved = false;
    private float ShowTime = 0.3f;

    private float DefaultSize;

    private float CurrentSize;
    public FrameSprites[] Frames;
    private int FrameIndex;

    /// <summary>
    /// Index must be within Frames or the array access throws; index 0 shows the green frame and
    /// any other value shows the blue one. Both hands are reset to the pointing sprite, so this
    /// also replaces the OK sprites set by OnApprove.
    /// </summary>
    public void SetFrameIndex(int index)
    {
        FrameIndex = index;
        HandPointing = Frames[FrameIndex].HandPointing;
        HandOK = Frames[FrameIndex].HandOK;

        if (FrameIndex == 0)
        {
            GreenFrame.gameObject.SetActive(true);
            BlueFrame.gameObject.SetActive(false);
        }
        else 
        {
            GreenFrame.gameObject.SetActive(false);
            BlueFrame.gameObject.SetActive(true);
        }

        LeftHand.sprite = HandPointing;
        RightHand.sprite = HandPointing;
    }

    [System.Serializable]
    public class FrameSprites
    {
        public Sprite Frame;
        public Sprite HandPointing;
        public Sprite HandOK;
    }

    void Awake () {
        Instance = this;
        // The hand width doubles as the hands' outward x offset, which ShowHands later tweens to
        // 0.
        DefaultSize = LeftHand.rectTransform.sizeDelta.x;
        ThisFrameRectTransform = GetComponent<RectTransform>();
        DefaultFrameSize = ThisFrameRectTransform.rect.size;
        ThisFrameRectTransform.anchoredPosition = new Vector2(0, -300f);
        Vector2 anchoredPos = LeftHand.rectTransform.anchoredPosition;
        anchoredPos.x = DefaultSize;
        LeftHand.rectTransform.anchoredPosition = anchoredPos;
        RightHand.rectTransform.anchoredPosition = anchoredPos;
        DefaultInfoButtonAnchoredPosition = InfoButton.transform.GetComponent<RectTransform>().anchoredPosition;
        // The button starts 200 units below its rest position, and its backing image turns
        // transparent at once (duration 0).
        InfoButton.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(InfoButton.transform.GetComponent<RectTransform>().anchoredPosition.x, DefaultInfoButtonAnchoredPosition.y - 200f);
        BehindInfoButton.CrossFadeAlpha(0, 0, false);
	}
	
    void LateUpdate()
    {
    }

    public void UpdateInfoButton(bool hideBefore= false)
    {
        // The selected element is dereferenced without a check, so a selection must exist when
        // this runs.
        SelectionElement se = SelectionWheeler.Instance.GetSelected();
        // Old listeners are removed so a click only reaches the element selected now.
        InfoButton.onClick.RemoveAllListeners();
        InfoButton.onClick.AddListener(() =>
        {
            se.OnClick();
        });
        InfoButton.interactable = !se.IsLocked() && se.AsGentelman;
        if (se.AsGentelman)
        {
            if (hideBefore)
            {
                // Dips the button only 4 units, then raises it again, giving a short bounce on
                // each new selection.
                HideInfoButton(() =>
                {
                    ShowInfoButton();
                    // Reapplied because HideInfoButton set interactable to false before this
                    // callback ran.
                    InfoButton.interactable = !se.IsLocked() && se.AsGentelman;
                }, -4f);
            }
            else
            {
                ShowInfoButton();
            }
           
        }
        else
        {
            HideInfoButton(null, -200f);
        }
    }

    public void ShowInfoButton()
    {
        // Only moves and fades; interactable is left as the caller set it.
        LeanTween.moveY(InfoButton.transform.GetComponent<RectTransform>(), DefaultInfoButtonAnchoredPosition.y, 0.15f).setEase(InfoButtonRiseUpCurve);
        BehindInfoButton.CrossFadeAlpha(1, 0.15f, false);
    }

    public void HideInfoButton(System.Action actionOnFinish = null, float offset=-200f)
    {
        InfoButton.interactable = false;
        // The callback runs after the 0.15 second move completes, not at once.
        LeanTween.moveY(InfoButton.transform.GetComponent<RectTransform>(), DefaultInfoButtonAnchoredPosition.y + offset, 0.15f).setOnComplete(() =>
        {
            if (actionOnFinish != null)
            {
                actionOnFinish.Invoke();
            }
        });
        BehindInfoButton.CrossFadeAlpha(0, 0.15f, false);
    }

    public void OnSelect(int index)
    {
        // Pointer selections, and the very first selection, reset both hands to the default width
        // before one is pulsed.
        if (!IsSelectedByInputController || IsFirstSelect)
        {
            IsFirstSelect = false;
            LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);
            RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);
        }
        HandAnimationTime = 0;
        TimeToAnimate = 0;
        // A non-negative index pulses the right hand and a negative one the left.
        ToResize = index >= 0 ? RightHand.rectTransform : LeftHand.rectTransform;
        if (IsSelectedByInputController)
            ToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);

        CurrentSize = ToResize.sizeDelta.x;
        // Tweens 0 to 1 and back once over 0.1 seconds each way; with CurrentSize 40 and
        // SelectSize 65, factor 0.5 gives width 52.5.
        LeanTween.value(gameObject, OnUpdate, 0,1, 0.1f).setLoopPingPong(1);
        UpdateInfoButton(hideBefore: true);
    }

    /// <summary>
    /// Relies on ToResize, which only OnSelect assigns.
    /// </summary>
    void OnUpdate(float factor)
    {
        ToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentSize+(SelectSize- CurrentSize) * factor);
    }

    /// <summary>
    /// Zeroed in OnSelect, TimeToAnimate delays the idle pulse by 0.6 seconds after each selection.
    /// </summary>
    void Update () {
        if (LeftHand && RightHand)
        {
            if (IsSelectedByInputController && !IsApproved)
            {
                TimeToAnimate += Time.deltaTime;
                if (TimeToAnimate >= 0.6f)
                {
                    // Advancing twice per second gives the sine a one second period; with
                    // DefaultSize 40 the target swings between 40 and 52.5, and the Lerp by
                    // deltaTime times 5 eases each hand toward it.
                    HandAnimationTime += Time.deltaTime * 2;
                    LeftHand.rectTransform.
                        SetSizeWithCurrentAnchors(
                            RectTransform.Axis.Horizontal,
                            Mathf.Lerp(
                                 LeftHand.rectTransform.sizeDelta.x,
                                 DefaultSize + (SelectSize - DefaultSize) * (0.25f + 0.25f * Mathf.Sin(Mathf.PI * HandAnimationTime)),
                                 Time.deltaTime * 5));
                    RightHand.rectTransform.
                        SetSizeWithCurrentAnchors(
                            RectTransform.Axis.Horizontal,
                            Mathf.Lerp(
                                RightHand.rectTransform.sizeDelta.x,
                                DefaultSize + (SelectSize-DefaultSize)*(0.25f + 0.25f * Mathf.Sin(Mathf.PI * HandAnimationTime)),
                                Time.deltaTime*5));
                    WasResetSize = false;
                }
            }
            else
            if (!WasResetSize)
            {
                WasResetSize = true;
            }
        }
	}

    /// <summary>
    /// Shrinks both hands from CurrentSize, the start width of the last pulsed hand, to the default
    /// width in 0.1 seconds, and slides both out to x equal to DefaultSize over ShowTime.
    /// </summary>
    public void HideHands()
    {
        if (gameObject)
        {
            LeanTween.value(gameObject, (float factor)=>
            {
                LeftHand.rectTransform.
                    SetSizeWithCurrentAnchors(
                        RectTransform.Axis.Horizontal, Mathf.Lerp(
                            CurrentSize,
                            DefaultSize,
                            factor));
                RightHand.rectTransform.
                    SetSizeWithCurrentAnchors(
                        RectTransform.Axis.Horizontal, Mathf.Lerp(
                            CurrentSize,
                            DefaultSize,
                            factor));
            }, 0, 1, 0.1f);
            LeanTween.moveX(LeftHand.rectTransform, DefaultSize, ShowTime);
            LeanTween.moveX(RightHand.rectTransform, DefaultSize, ShowTime);
        }
    }

    public void ShowHands()
    {
        // Inverse of the slide in HideHands: both hands move in to x 0.
        LeanTween.moveX(LeftHand.rectTransform, 0, ShowTime);
        LeanTween.moveX(RightHand.rectTransform, 0, ShowTime);
    }

    public void OnApprove()
    {
        // Stops the idle pulse in Update until OnFallDownFinished clears the flag.
        IsApproved = true;
        LeftHand.sprite = HandOK;
        RightHand.sprite = HandOK;
        HideInfoButton(null, -200f);
    }

    public void OnFallDownFinished()
    {
        // Only x is reset; the frame keeps its current y.
        Vector2 anchoredPosition = ThisFrameRectTransform.anchoredPosition;
        anchoredPosition.x = 0;
        ThisFrameRectTransform.anchoredPosition = anchoredPosition;
        LeftHand.sprite = HandPointing;
        RightHand.sprite = HandPointing;
        IsApproved = false;

        anchoredPosition = LeftHand.rectTransform.anchoredPosition;
        anchoredPosition.x = DefaultSize;
        LeftHand.rectTransform.anchoredPosition = anchoredPosition;
        RightHand.rectTransform.anchoredPosition = anchoredPosition;
        // Restores the frame size recorded in Awake.
        ThisFrameRectTransform.sizeDelta = DefaultFrameSize;
    }

    public void EnableHandButtons(bool enabled)
    {
        // Both hand buttons are always switched together.
        LeftButton.interactable = enabled;
        RightButton.interactable = enabled;
    }
}
