/*
 * A singleton panel of CloudButtons that slides vertically on and off screen and sends button
 * choices to GameBaseController. Instance creates a bare object only if no Cloud has run Awake;
 * Awake claims the singleton, remembers the designed Y and parks the panel one screen height
 * below. SetInteractable and RefreshCloudToMatch slide it in, OnSpeak slides it out, and WasSpeak
 * records whether it is hidden. LimitCloudTo and ChooseFromCloud use a list of atom IDs to narrow
 * the choice or force one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cloud : MonoBehaviour {

    private static Cloud _Instance;
    public static Cloud Instance
    {
        get
        {
            if (_Instance == null)
            {
                // Created with a RectTransform so that the cast in Awake succeeds, and kept across
                // scene loads.
                _Instance = new GameObject("Cloud", typeof(RectTransform)).AddComponent<Cloud>();
                DontDestroyOnLoad(_Instance);
            }

            return _Instance;
        }
    }

    public CloudButton[] CloudButtons;
    public CloudButton Selected;

    private RectTransform MyRect;
    float DefaultYPos = 0F;
    /// <summary>
    /// Starts true, meaning hidden, which matches the off-screen position set in Awake; the first
    /// SetInteractable(true) slides the panel in.
    /// </summary>
    private bool WasSpeak = true;
    public AnimationCurve SlideCurve;
    public float SlideTime = 1.5F;
    public bool ShowOnStart = false;

    void Awake()
    {
        _Instance = this;
        MyRect = this.transform as RectTransform;
        DefaultYPos = MyRect.anchoredPosition.y;
        // Parks the panel one full screen height below, in anchored units.
        MyRect.anchoredPosition = new Vector2(MyRect.anchoredPosition.x, -Screen.height);
    }

    void Start()
    {
        if (ShowOnStart)
        {
            // Slides in without clearing WasSpeak, so a later SetInteractable(true) tweens to the
            // same Y again.
            LeanTween.moveY(MyRect, DefaultYPos, SlideTime).animationCurve = SlideCurve;
        }

        // Скрыть чёрточку снизу в последней кнопке
        if (CloudButtons.Length > 0 && CloudButtons[CloudButtons.Length - 1] && CloudButtons[CloudButtons.Length - 1].UnderLine)
        {
            var lineUp = CloudButtons[CloudButtons.Length - 1].UnderLine.GetComponent<Image>();
            if (lineUp)
            {
                lineUp.enabled = false;
            }
        }
    }

    public void OnSpeak()
    {
        if (!WasSpeak)
        {
            WasSpeak = true;
            LeanTween.moveY(MyRect, -Screen.height, SlideTime).animationCurve = SlideCurve;
        }
    }

    public void OnCloudButton(int index)
    {
        // GameBaseController decides whether the choice is correct. index must be a valid position
        // in CloudButtons.
        bool correct = GameBaseController.Instance.OnCloudButton(index);
        CloudButtons[index].OnUsed(correct);
    }

    public void SetInteractable(bool interactable)
    {
        if (interactable && WasSpeak)
        {
            WasSpeak = false;
            LeanTween.moveY(MyRect, DefaultYPos, SlideTime).animationCurve = SlideCurve;
        }
        // Used buttons keep their state. With gamepad navigation active, only the first unused
        // button is selected; a remembered cloud button that is still usable then takes the
        // selection. OSInputController.Instance is expected to exist.
        bool first = false;
        for (int i = 0; i < CloudButtons.Length; i++)
        {
            if (!CloudButtons[i].Used)
            {
                CloudButtons[i].Button.interactable = interactable;
                if (!first)
                {
                    if (interactable && OSInputController.Instance.GamePadsEnabled && OSInputController.Instance.IsDigitalNavigationActive)
                    {
                        CloudButtons[i].Button.Select();
                        first = true;
                    }
                }
            }
        }

        // если есть запомненная кнопка облака - выбрать ее
        if (OSInputController.Instance.IsDigitalNavigationActive &&
            OSInputController.Instance.LastSelectedCloudButton &&
            OSInputController.Instance.LastSelectedCloudButton.interactable &&
            !OSInputController.Instance.LastSelectedCloudButton.Used)
        {
            OSInputController.Instance.LastSelectedCloudButton.Select();
        }
    }

    public CloudButton GetFirstActiveButton()
    {
        // IsActive is true only while the component is enabled and its object is active. Selected
        // is not assigned anywhere in this class.
        if (Selected != null && Selected.IsActive())
        {
            return Selected;
        }

        // Falls back to the first interactable button in array order, or null if there is none.
        for (int i = 0; i < CloudButtons.Length; i++)
        {
            if (CloudButtons[i].Button.interactable)
            {
                return CloudButtons[i];
            }
        }

        return null;
    }

    // FINISHERS (merge_usage / vary_finish)
    public void RefreshCloudToMatch(bool plural, bool alternative)
    {
        // Slides the panel in if hidden, then swaps label text on active buttons. plural picks
        // TextPlural for verb phrases and predicates, alternative picks FinisherAlternative for
        // ending atoms, and other atoms are left untouched.
        if (WasSpeak)
        {
            WasSpeak = false;
            LeanTween.moveY(MyRect, DefaultYPos, SlideTime).animationCurve = SlideCurve;
        }
        for (int i = 0; i < CloudButtons.Length; i++)
        {
            var button = CloudButtons[i];
            if (button && button.gameObject.activeInHierarchy)
            {
                var atomHolder = button.AtomHolder;
                if (atomHolder && atomHolder.Atom)
                {
                    // меняем текст глагаола (его может не быть для finish'а)
                    Text buttonLabel = button.LabelText;
                    if (buttonLabel)
                    {
                        if (atomHolder.Atom.IsVerbphrase() || atomHolder.Atom.IsPredicate())
                        {
                            buttonLabel.text = plural ? atomHolder.Atom.TextPlural : atomHolder.Atom.Text;
                        }
                        else if (atomHolder.Atom.IsEndingAtom())
                        {
                            buttonLabel.text = alternative ? atomHolder.Atom.FinisherAlternative : atomHolder.Atom.Text;
                        }
                    }
                }
            }
        }
    }

    // Returns last of the buttons to assign a key to it
    public CloudButton LimitCloudTo(List<string> atoms)
    {
        // Unused buttons whose atom ID is in the list are enabled and the rest are disabled; used
        // buttons are untouched. For example, with IDs matching buttons 1 and 3, button 3 is
        // returned, and null is returned when nothing matches.
        CloudButton lastButton = null;

        for (int i = 0; i < CloudButtons.Length; i++)
        {
            if (!CloudButtons[i].Used)
            {
                if (atoms.Contains(CloudButtons[i].AtomHolder.Atom.ID))
                {
                    CloudButtons[i].Button.interactable = true;
                    lastButton = CloudButtons[i];
                }
                else
                {
                    CloudButtons[i].Button.interactable = false;
                }
            }
        }

        return lastButton;
    }

    // Используем совместно с LimitCloudTo - принудительный выбор из предварительно ограниченного облака
    public void ChooseFromCloud(List<string> atoms)
    {
        // The first unused button in array order whose ID matches is chosen through OnCloudButton.
        // If none matches, only an error is logged.
        for (int i = 0; i < CloudButtons.Length; i++)
        {
            if (!CloudButtons[i].Used && atoms.Contains(CloudButtons[i].AtomHolder.Atom.ID))
            {
                OnCloudButton(i);
                return;
            }
        }
        Debug.LogError("Cloud.ChooseFromCloud: corresponding atom not found!");
    }
}
