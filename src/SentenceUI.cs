/*
 * Drives one speech bubble: a Text clipped by a Mask inside an Image, kept to at most two rendered
 * lines, with "..." marking text hidden at either end. Text added with AddText is typed one
 * character per step, shown red for a pause, then reported to an ITypingListener; while expanded,
 * a mouse drag or horizontal scroll slides the visible window through the sentence. Update runs
 * typing or sliding from one shared timer, TypingTimePassed. Fitting works by assigning candidate
 * text, forcing a canvas or layout rebuild and reading cachedTextGenerator line data. Expansion
 * and hits go through SentenceUIController, and text or hits that arrive while expanding wait
 * until OnExpanded.
 */
using UnityEngine;
using UnityEngine.UI;

public class SentenceUI : MonoBehaviour {
    /// <summary>
    /// Default delay in seconds between two steps, used both for typing one character and for
    /// sliding the window by one character.
    /// </summary>
    const float StandardTypingTimeThreshold = 0.025f;
    /// <summary>
    /// Starting value only; Awake overwrites it with the Text's anchored x position.
    /// </summary>
    private float DefaultTextUIPosX = 2.0f;
    /// <summary>
    /// Width bounds for UpdateImage: at or below MinWidth the bubble shows only a placeholder, at
    /// or above MaxWidth the fill factor is 1.
    /// </summary>
    public static float MinWidth = 40;
    public static float MaxWidth = 415;
    public static float Distance = 15;
    public static float SubMin = 10;
    /// <summary>
    /// Copied from the Text's cachedTextGenerator at the start of every Update.
    /// </summary>
    Text TextUI;
    int characterCount = 0;
    int characterCountVisible = 0;
    int lineCount = 0;
    int max4sentence = 0;
    Image ImageUI;
    Mask ClipperUI;
    /// <summary>
    /// Returned by GetMaxCharsInBubbleForCurrentSentence when the candidate text fits on one line,
    /// and used in typing as the look-back distance when choosing the first visible character.
    /// </summary>
    static int MaxCharsInLine = 160;
    [Multiline]
    string Text;
    bool Expanded;
    bool TypingText;
    /// <summary>
    /// Index in Text of the next character to type.
    /// </summary>
    int CurrentIndex;
    float TypingTimePassed;
    /// <summary>
    /// Elapsed time on TypingTimePassed at which the red highlight ends.
    /// </summary>
    float RedTextTimeThreshold;
    bool Highlighting;
    bool Sliding;
    /// <summary>
    /// Last slide target; a new mouse or scroll target equal to it is not sent again.
    /// </summary>
    int PreviousSlideToIndex = -1;
    int SlideToIndex;
    /// <summary>
    /// Largest allowed first visible index, -1 when unknown; set while typing and grown by
    /// UpdateTextUI for each character it drops.
    /// </summary>
    int MaxFirstLetterIndex = -1;
    /// <summary>
    /// Number of trailing characters hidden while sliding; -1 or 0 means no trimming.
    /// </summary>
    int TrimEndCount = -1;
    /// <summary>
    /// Index in Text of the first visible character.
    /// </summary>
    int FirstLetterIndex;
    /// <summary>
    /// FirstLetterIndex at the moment a drag or scroll began; slide targets are computed relative
    /// to it.
    /// </summary>
    int FirstLetterIndexForSliding;
    bool StartTextFromBeginning;
    bool IsSpeaking;

    bool SlidingByMouse;
    int PreviousFirstLetterIndex;
    /// <summary>
    /// Set by SetSpeaking when the pointer is already pressed or scrolling on an expanded bubble,
    /// so that input does not start a slide; cleared once input is released.
    /// </summary>
    bool IgnoreFirstSlideByMouse;

    public bool IsSlidingByMouse() { return SlidingByMouse; }
    bool Expanding;
    bool WaitingForExpand;
    /// <summary>
    /// Text and listener from an AddText call made while expanding, kept until OnExpanded replays
    /// them.
    /// </summary>
    string AddWhenExpanded;
    ITypingListener TypingListenerWhenExpanded;
    int LastMaxCharacters = MaxCharsInLine;

    /// <summary>
    /// While true, UpdateImage resizes only the bubble image and not the mask.
    /// </summary>
    public bool Hitting;
    bool HitWhenExpanded;
    private ITypingListener TypingListener;
    public PersonController GentelmanController;

    public ITypingListener typingListener {
        get {
            return TypingListener;
        }
        set {
            TypingListener = value;
        }
    }

    public ITypingListener typingListenerWhenExpanded {
        get {
            return TypingListenerWhenExpanded;
        }
        set {
            TypingListenerWhenExpanded = value;
        }
    }

    /// <summary>
    /// Horizontal pointer reference for dragging; put back to this starting value whenever the
    /// button is up and scroll is within 0.2.
    /// </summary>
    private float PrevPointerPos = -666;

    private float TypingTimeThreshold = StandardTypingTimeThreshold;
    private float SlidingTimeThreshold = StandardTypingTimeThreshold;

	/// <summary>
	/// Finds the child Image and Mask, then the Text under the mask, and records the Text's x
	/// position. Every other method reads these references, so Awake must run first.
	/// </summary>
	void Awake () {
        ImageUI = GetComponentInChildren<Image>();
        ClipperUI = GetComponentInChildren<Mask>();
        TextUI = ClipperUI.GetComponentInChildren<Text>();
        DefaultTextUIPosX = TextUI.rectTransform.anchoredPosition.x;
        ImageUI.color = Color.gray;
        Expanded = false;
        TypingText = false;
        SlidingByMouse = false;
        IgnoreFirstSlideByMouse = false;
        Expanding = false;
        WaitingForExpand = false;
        PreviousFirstLetterIndex = 0;
        Hitting = false;
        HitWhenExpanded = false;
    }

    /// <summary>
    /// Clamps the start to 0..Length-1 and the length to what is left, and logs an error when it
    /// has to correct either, so the call never throws for out-of-range arguments. Example: "ABCDE"
    /// with start 7 and length 3 gives start 4, length 1, result "E". A start equal to Length also
    /// becomes Length-1. An empty source is returned unchanged.
    /// </summary>
    string SafeSubstring(string sourceString, int startIndex, int lenght) {
        if(sourceString.Length <= 0) return sourceString;
        int newStartIndex = Mathf.Clamp(startIndex, 0, sourceString.Length - 1);
        int newLenght = Mathf.Clamp(lenght, 0, sourceString.Length - newStartIndex);
        if(newStartIndex != startIndex) Debug.LogError("SafeSubstring startIndex is wrong: " + startIndex + ". fixed to: " + newStartIndex);
        if(newLenght != lenght) Debug.LogError("SafeSubstring lenght is wrong: " + lenght + ". fixed to: " + newLenght);
        return sourceString.Substring(newStartIndex, newLenght);
    }

    /// <summary>
    /// Same start clamping as the overload above, returning everything from that start.
    /// </summary>
    string SafeSubstring(string sourceString, int startIndex) {
        if(sourceString.Length <= 0) return sourceString;
        int newStartIndex = Mathf.Clamp(startIndex, 0, sourceString.Length - 1);
        if(newStartIndex != startIndex) Debug.LogError("SafeSubstring startIndex is wrong: " + startIndex + ". fixed to: " + newStartIndex);
        return sourceString.Substring(newStartIndex);
    }

    /// <summary>
    /// Briefly assigns the candidate text, forces a canvas update, checks whether it wraps past two
    /// lines, then restores the old text. When the candidate already equals the shown text, nothing
    /// is swapped.
    /// </summary>
    bool IsTextTooBigForBubble(string newText) {
        string PreviousText = string.Empty;
        bool SetNewText = TextUI.text != newText;
        if(SetNewText) {
            PreviousText = TextUI.text;
            TextUI.text = newText;
        }
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
        Canvas.ForceUpdateCanvases();
        bool IsBig = TextUI.cachedTextGenerator.lineCount > 2;
        if(SetNewText) TextUI.text = PreviousText;
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("IsTextTooBigForBubble: " + IsBig);
        return IsBig;
    }

    /// <summary>
    /// Measures how many characters fit in two lines for this candidate. After a forced layout
    /// rebuild, a one-line result gives MaxCharsInLine; otherwise the result is the start of the
    /// second line plus 77 minus 1 (second line at 30 gives 106). The previous text is put back
    /// afterwards.
    /// </summary>
    int GetMaxCharsInBubbleForCurrentSentence(string newText) {
        int result = MaxCharsInLine;
        string PreviousText = string.Empty;
        bool SetNewText = TextUI.text != newText;
        if(SetNewText) {
            PreviousText = TextUI.text;
            TextUI.text = newText;
        }
        if(SetNewText) LayoutRebuilder.ForceRebuildLayoutImmediate(TextUI.rectTransform);
        if(TextUI.cachedTextGenerator.lineCount > 1) {
            result = TextUI.cachedTextGenerator.lines[1].startCharIdx + 77 - 1;
        }
        if(SetNewText) TextUI.text = PreviousText;
        return result;
    }

    /// <summary>
    /// Each frame runs either the typing path (while TypingText is set) or the idle path, which
    /// handles drag or scroll sliding, release, and stepped sliding.
    /// </summary>
    void Update() {
        characterCount = TextUI.cachedTextGenerator.characterCount;
        characterCountVisible = TextUI.cachedTextGenerator.characterCountVisible;
        lineCount = TextUI.cachedTextGenerator.lineCount;

        if(!Input.GetMouseButton(0)) {
            if(OSInputController.Instance != null) {
                if (Mathf.Abs(OSInputController.Instance.HorizontalScroll) <= 0.2f) {
                    PrevPointerPos = -666;
                }
            }
        }
        if (TypingText) {
            IsSpeaking = false;
            // Uses unscaled time when timeScale is 0, so typing keeps going while the game is
            // paused.
            TypingTimePassed += (Time.timeScale > 0.0f) ? Time.deltaTime : Time.unscaledDeltaTime;
            if (!Highlighting) {
                if (TypingTimePassed > TypingTimeThreshold) {
                    TypingTimePassed = 0;
                    MaxFirstLetterIndex = -1;
                    TrimEndCount = -1;
                    // The part of Text already typed, characters 0..CurrentIndex-1.
                    string PreviousText = Text.Remove(CurrentIndex);
                    // Looks back at most MaxCharsInLine characters: CurrentIndex 200 gives 40,
                    // CurrentIndex 50 gives 0.
                    FirstLetterIndex = Mathf.Clamp(CurrentIndex - MaxCharsInLine, 0, PreviousText.Length - 1);
                    string dots = CalculateDots(FirstLetterIndex);
                    int maxCharsInFreeSentence = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(PreviousText, FirstLetterIndex)) - dots.Length;
                    // Last character: show the tail from FirstLetterIndex. fixMaxFirstIndex makes
                    // UpdateTextUI add one to MaxFirstLetterIndex for every leading character it
                    // drops.
                    if (CurrentIndex + 1 >= Text.Length) {
                        string newString = dots + SafeSubstring(Text, FirstLetterIndex);
                        MaxFirstLetterIndex = FirstLetterIndex;
                        UpdateTextUI(newString, true);
                    } else if (CurrentIndex > maxCharsInFreeSentence) {
                        int maxCharsInExpandedSentence = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(PreviousText, FirstLetterIndex)) - dots.Length;
                        string newString = dots + SafeSubstring(PreviousText, FirstLetterIndex);
                        MaxFirstLetterIndex = FirstLetterIndex;
                        UpdateTextUI(newString, true);
                    } else {
                        FirstLetterIndex = 0;
                        UpdateTextUI(TextUI.text + Text[CurrentIndex]);
                    }
                    CurrentIndex++;
                }

                // After the final character, switch to highlighting: the text stays red for
                // PauseBetweenTurns more seconds on the same timer.
                if (CurrentIndex == Text.Length) {
                    RedTextTimeThreshold = TypingTimePassed + GameSettings.Instance.PauseBetweenTurns;
                    Highlighting = true;
                    TextUI.color = Color.red;
                }
            } else {
                // Highlight over: turn the text black, stop typing and notify the listener. If the
                // text wraps, MaxFirstLetterIndex is derived from the rendered character count,
                // removing 4 with leading dots or 1 without. Example: Text length 300, 120
                // characters with leading dots, gives 300 - 116 = 184.
                if (TypingTimePassed > RedTextTimeThreshold) {
                    TextUI.color = Color.black;
                    TypingText = false;
                    if(TypingListener != null) TypingListener.OnTypingFinished();
                    if(TextUI.cachedTextGenerator.lineCount > 1) {
                        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
                        Canvas.ForceUpdateCanvases();
                        if(TextUI.text.IndexOf("...") == 0) MaxFirstLetterIndex = Text.Length - (TextUI.cachedTextGenerator.characterCount - 4);
                        else MaxFirstLetterIndex = Text.Length - (TextUI.cachedTextGenerator.characterCount - 1);
                    }
                }
            }
        } else {
            // Sliding by input needs all of these: an OSInputController instance, a held button or
            // scroll beyond 0.2, an expanded bubble that is not ignoring this press, not typing,
            // not speaking, and no active test grammar container.
            if(OSInputController.Instance != null) {
                if (Input.GetMouseButton(0) || Mathf.Abs(OSInputController.Instance.HorizontalScroll) > 0.2f) {
                    if (Expanded) {
                        if (!IgnoreFirstSlideByMouse) {
                            if (!TypingText) {
                                if (!IsSpeaking) {
                                    if (GameBaseController.Instance == null || GameBaseController.Instance._TestGrammarAtomsContainer == null || !GameBaseController.Instance._TestGrammarAtomsContainer.gameObject.GetActive()) {
                                        string dots = CalculateDots(FirstLetterIndex);
                                        int maxCharsInExpandedSentence = GetMaxCharsInBubbleForCurrentSentence(dots + Text) - dots.Length;
                                        // Sliding only makes sense when the sentence is longer
                                        // than what fits.
                                        if(Text.Length > maxCharsInExpandedSentence) {
                                            float axis = Input.GetAxis("Mouse X");
                                            float addFactor = axis;
                                            bool startedSliding = false;
                                            // First frame of a slide: remember where the window
                                            // started and where the pointer was.
                                            if(!SlidingByMouse) {
                                                startedSliding = true;
                                                FirstLetterIndexForSliding = FirstLetterIndex;
                                                PreviousFirstLetterIndex = FirstLetterIndexForSliding;
                                                SlidingByMouse = true;
                                                PrevPointerPos = Input.mousePosition.x;
                                            }
                                            // dx is measured from PrevPointerPos, and the
                                            // reference is pulled along so |dx| never passes
                                            // deadZone, the text's width. With width 300 and the
                                            // pointer 150 to the right, addFactor is -0.5, so
                                            // dragging right moves toward the start.
                                            if(Input.GetMouseButton(0)) {
                                                float dx = Input.mousePosition.x - PrevPointerPos;
                                                float deadZone = TextUI.rectTransform.rect.width * 1;
                                                if (dx < -deadZone) PrevPointerPos = Input.mousePosition.x + deadZone;
                                                else if(dx > deadZone) PrevPointerPos = Input.mousePosition.x - deadZone;
                                                dx = Input.mousePosition.x - PrevPointerPos;
                                                addFactor = -Mathf.Clamp(dx / deadZone, -1, 1);
                                            } else {
                                                // A scroll uses its own value as the factor.
                                                addFactor = OSInputController.Instance.HorizontalScroll;
                                            }

                                            // Targets are recomputed only on the first frame, on
                                            // mouse movement, or on a scroll beyond 0.2.
                                            if(startedSliding || axis != 0 || Mathf.Abs(OSInputController.Instance.HorizontalScroll) > 0.2f) {
                                                dots = CalculateDots(FirstLetterIndex);
                                                int maxCharsInFreeSentence = GetMaxCharsInBubbleForCurrentSentence(dots + Text) - dots.Length;
                                                float mx = Mathf.Clamp(addFactor, -1, 1);
                                                // At or after the anchor, with text left past the
                                                // window, the factor scales the distance to the end
                                                // (anchor 100, length 300, factor 0.5 gives 200).
                                                // Otherwise it scales the distance back to the start
                                                // (anchor 100, factor -0.5 gives 50). The cast to
                                                // int truncates toward zero.
                                                if (FirstLetterIndex >= FirstLetterIndexForSliding && FirstLetterIndexForSliding + maxCharsInFreeSentence < Text.Length) {
                                                    float length = Text.Length - FirstLetterIndexForSliding;
                                                    float index = length * mx;
                                                    int addIndex = FirstLetterIndexForSliding + (int)index;
                                                    if(addIndex != PreviousSlideToIndex) SlideTextTo(addIndex, false, StandardTypingTimeThreshold);
                                                } else {
                                                    if(FirstLetterIndexForSliding > 0) {
                                                        float length = FirstLetterIndexForSliding;
                                                        float index = length * mx;
                                                        int addIndex = FirstLetterIndexForSliding + (int)index;
                                                        if(addIndex != PreviousSlideToIndex) SlideTextTo(addIndex, false, StandardTypingTimeThreshold);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // On release with no scroll, a mouse slide ends and the window heads back to the end;
            // SlideTextTo clamps Text.Length down to the largest valid index.
            if (!Input.GetMouseButton(0) && OSInputController.Instance != null) {
                if (Mathf.Abs(OSInputController.Instance.HorizontalScroll) <= 0.2f) {
                    IgnoreFirstSlideByMouse = false;
                    if (SlidingByMouse) {
                        if (Expanded) {
                            SlidingByMouse = false;
                            PreviousFirstLetterIndex = Text.Length;
                            SlideTextTo(PreviousFirstLetterIndex, true, StandardTypingTimeThreshold);
                        }
                    }
                }
            }

            // Stepped sliding: every SlidingTimeThreshold seconds FirstLetterIndex moves one
            // character toward SlideToIndex, or jumps straight to it during a mouse slide.
            if (Sliding) {
                TypingTimePassed += (Time.timeScale > 0.0f) ? Time.deltaTime : Time.unscaledDeltaTime;
                if (TypingTimePassed > SlidingTimeThreshold) {
                    TypingTimePassed = 0;
                    string newText = Text;
                    bool trim = false;
                    bool trimAroundJump = false;
                    // When GentelmanController.Index is 1 and no mouse slide is running, the
                    // hidden tail shrinks by one character per step.
                    if (TrimEndCount > 0 && GentelmanController.Index == 1 && !SlidingByMouse) TrimEndCount--;
                    // With trimming active, the last TrimEndCount characters are cut. When that
                    // count equals MaxFirstLetterIndex, one more is cut and the leading dots are
                    // left off.
                    if (MaxFirstLetterIndex > 0 && TrimEndCount > 0 && !IsSpeaking) {
                        newText = Text.Remove(Text.Length - TrimEndCount);
                        if(MaxFirstLetterIndex == TrimEndCount) {
                            newText = Text.Remove(Text.Length - (TrimEndCount + 1));
                            trimAroundJump = true;
                        }
                        trim = true;
                    }
                    // Moving toward the start. The index is clamped to the possibly trimmed text
                    // before it is rendered.
                    if (FirstLetterIndex > SlideToIndex) {
                        FirstLetterIndex--;
                        if (SlidingByMouse) FirstLetterIndex = SlideToIndex;
                        FirstLetterIndex = Mathf.Clamp(FirstLetterIndex, 0, newText.Length - 1);
                        string dots = CalculateDots(FirstLetterIndex);
                        int maxCharsInExpandedSentence = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(newText, FirstLetterIndex)) - dots.Length;
                        // CalculateBackDots gives "..." unless the window ends exactly at the
                        // text's end. Example: length 300, capacity 106 and index 194 give no
                        // trailing dots.
                        string backDots = CalculateBackDots(FirstLetterIndex, maxCharsInExpandedSentence);
                        if (trim) {
                            // Starts ten characters before FirstLetterIndex; SafeSubstring clamps
                            // a negative start to 0.
                            UpdateTextUI((trimAroundJump == false ? dots : string.Empty) + SafeSubstring(newText, FirstLetterIndex - 10) + backDots, false, FirstLetterIndex == 0);
                        } else {
                            // Capacity is measured again with both dot groups attached and the
                            // window is cut to it. While speaking, fixEnd makes UpdateTextUI trim
                            // at the end instead of the start.
                            int NewMaxChars = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(newText, FirstLetterIndex) + backDots) - dots.Length - backDots.Length;
                            UpdateTextUI(dots + SafeSubstring(newText, FirstLetterIndex, NewMaxChars) + backDots, false, IsSpeaking);
                        }
                    } else if (FirstLetterIndex < SlideToIndex) {
                        FirstLetterIndex++;
                        if (SlidingByMouse) FirstLetterIndex = SlideToIndex;
                        string dots = CalculateDots(FirstLetterIndex);
                        int maxCharsInExpandedSentence = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(newText, FirstLetterIndex)) - dots.Length;
                        // Moving toward the end: once the window reaches the end of the text or
                        // MaxFirstLetterIndex, the tail is shown without trailing dots and sliding
                        // stops.
                        if(FirstLetterIndex + maxCharsInExpandedSentence >= Text.Length || (MaxFirstLetterIndex > 0 && FirstLetterIndex >= MaxFirstLetterIndex)) {
                            UpdateTextUI((trimAroundJump == false ? dots : string.Empty) + SafeSubstring(Text, FirstLetterIndex), false, false);
                            Sliding = false;
                        } else {
                            string backDots = CalculateBackDots(FirstLetterIndex, maxCharsInExpandedSentence);
                            if (trim) {
                                UpdateTextUI((trimAroundJump == false ? dots : string.Empty) + SafeSubstring(newText, FirstLetterIndex - 10) + backDots, false, FirstLetterIndex == 0);
                            } else {
                                maxCharsInExpandedSentence = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(newText, FirstLetterIndex) + backDots) - dots.Length - backDots.Length;
                                UpdateTextUI(dots + SafeSubstring(newText, FirstLetterIndex, maxCharsInExpandedSentence) + backDots, false, IsSpeaking);
                            }
                        }
                    }
                    // Sliding stops when the target is reached.
                    if (FirstLetterIndex == SlideToIndex) Sliding = false;
                }
            }
        }
    }

    /// <summary>
    /// Cancels any typing or sliding. IsSpeaking becomes active only when isRealSpeaking and
    /// startTextFromBeginning are both set, and it is cleared when active is false. On entering
    /// real speaking from the beginning, FirstLetterIndex is set to -1 so SlideTextTo(0) does not
    /// return early on an equal index, and the window then steps to 0.
    /// </summary>
    public void SetSpeaking(bool active, bool startTextFromBeginning = false, bool slideAutomaticalyToRight = false, bool isRealSpeaking = false) {
        StartTextFromBeginning = startTextFromBeginning;
        SlidingByMouse = false;
        Sliding = false;
        TypingText = false;
        IgnoreFirstSlideByMouse = (Expanded && Input.GetMouseButton(0)) || (Expanded && Mathf.Abs(OSInputController.Instance.HorizontalScroll) > 0.2f);
        bool prevSpeaking = IsSpeaking;
        if (isRealSpeaking) if (startTextFromBeginning) IsSpeaking = active;
        if (!active) IsSpeaking = false;
        if (active) {
            if (isRealSpeaking) {
                if(!prevSpeaking) {
                    if (startTextFromBeginning) {
                        FirstLetterIndex = -1;
                        SlideTextTo(0);
                    }
                }
            }

            Expand(slideAutomaticalyToRight);
        }
    }

    /// <summary>
    /// Only an unexpanded bubble asks SentenceUIController to expand it; Expanding stays set until
    /// OnExpanded, OnMiddle or OnStartCollapsing changes it.
    /// </summary>
    public void Expand(bool slideAutomaticalyToRight = false) {
        if (!Expanded) {
            Expanding = true;
            SentenceUIController.Instance.Expand(this, slideAutomaticalyToRight);
        }
    }

    public void SetExpanding() {
        Expanding = true;
    }

    void Collapse() {
    }

    public void SetColor(Color color) {
        TextUI.color = color;
    }

    public Transform GetTransform() {
        return TextUI.transform;
    }

    /// <summary>
    /// A hit during expansion is stored in HitWhenExpanded and replayed by OnExpanded.
    /// </summary>
    public void Hit() {
        if(!Expanding) {
            Hitting = true;
            SentenceUIController.Instance.Hit(this);
        } else {
            HitWhenExpanded = true;
        }
    }

    public void OnBeingHit() {
        Hitting = true;
    }

    public void OnHitFinished() {
        Hitting = false;
    }

    /// <summary>
    /// Sets the bubble width and a mask 30 units narrower, both rounded to whole units, with none
    /// of UpdateImage's guards.
    /// </summary>
    public void LowLevelUpdateImage(float width) {
        ImageUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        ClipperUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width - 30f);
        ImageUI.rectTransform.sizeDelta = new Vector2(Mathf.Round(ImageUI.rectTransform.sizeDelta.x), ImageUI.rectTransform.sizeDelta.y);
        ClipperUI.rectTransform.sizeDelta = new Vector2(Mathf.Round(ClipperUI.rectTransform.sizeDelta.x), ClipperUI.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// While hitting, only the image width changes. While expanding, a request that shrinks it
    /// below MaxWidth is ignored; otherwise a request that grows it above MinWidth is ignored, so
    /// the width only moves in the current phase's direction. The width is then mapped to a factor:
    /// with bounds 40 and 415, width 227.5 gives 0.5.
    /// </summary>
    public void UpdateImage(float width) {
        if (!Hitting) {
            ClipperUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width - 30f);
            ClipperUI.rectTransform.sizeDelta = new Vector2(Mathf.Round(ClipperUI.rectTransform.sizeDelta.x), ClipperUI.rectTransform.sizeDelta.y);
        }
        if(Hitting) {
            ImageUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            ImageUI.rectTransform.sizeDelta = new Vector2(Mathf.Round(ImageUI.rectTransform.sizeDelta.x), ImageUI.rectTransform.sizeDelta.y);
            return;
        }
        if (Expanding) {
            if(width < ImageUI.rectTransform.sizeDelta.x && width < MaxWidth) return;
        } else if (!Hitting) {
            if(width > ImageUI.rectTransform.sizeDelta.x && width > MinWidth) return;
        }

        if (width == ImageUI.rectTransform.sizeDelta.x) return;
        ImageUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        ImageUI.rectTransform.sizeDelta = new Vector2(Mathf.Round(ImageUI.rectTransform.sizeDelta.x), ImageUI.rectTransform.sizeDelta.y);
        float factor;
        if(width >= MaxWidth) factor = 1;
        else if(width <= MinWidth) factor = 0;
        else factor = (width - MinWidth) / (MaxWidth - MinWidth);
        // Fully collapsed: show a placeholder picked from GentelmanController's continued or
        // passed state, or nothing when Text is empty.
        if(factor == 0) {
            UpdateTextUI(Text.Length != 0 ? (!GentelmanController.HasContinued() ? (!GentelmanController.HasPassed() ? "..." : "...!") : "(...)") : string.Empty);
            FirstLetterIndex = 0;
        } else {
            // Shows the first Length*factor characters, cut to capacity*factor with trailing dots
            // when that is smaller. Example: 200 characters at 0.5 gives 100 against 106*0.5=53,
            // so 53 characters and "...".
            if(StartTextFromBeginning) {
                int maxCharsInFreeSentence = (int)((Text.Length) * factor);
                int maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(SafeSubstring(Text, 0, maxCharsInFreeSentence));
                if(maxCharsInFreeSentence > (int)((float)maxCharsInExpandedSentense * factor)) {
                    UpdateTextUI(SafeSubstring(Text, 0, (int)((float)maxCharsInExpandedSentense * factor)) + CalculateBackDots(0, maxCharsInExpandedSentense));
                } else {
                    UpdateTextUI(SafeSubstring(Text, 0, maxCharsInFreeSentence));
                }
                FirstLetterIndex = 0;
            } else {
                // Same proportion but shows the end part: FirstLetterIndex moves forward by the
                // difference, and leading dots are added.
                int maxCharsInFreeSentence = (int)((Text.Length) * factor);
                int maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(SafeSubstring(Text, 0, maxCharsInFreeSentence));
                if(maxCharsInFreeSentence > (int)((float)maxCharsInExpandedSentense * factor)) {
                    string dots = CalculateDots(FirstLetterIndex);
                    maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(Text, FirstLetterIndex)) - dots.Length;
                    FirstLetterIndex = maxCharsInFreeSentence - (int)((float)maxCharsInExpandedSentense * factor);
                    FirstLetterIndex = Mathf.Clamp(FirstLetterIndex, 0, Text.Length - 1);
                    dots = CalculateDots(FirstLetterIndex);
                    UpdateTextUI(dots + SafeSubstring(Text, FirstLetterIndex, (int)((float)maxCharsInExpandedSentense * factor)));
                } else {
                    FirstLetterIndex = 0;
                    UpdateTextUI(SafeSubstring(Text, 0, maxCharsInFreeSentence));
                }
            }
        }
        
        // The bubble fades from gray to white as it widens.
        ImageUI.color = Color.Lerp(Color.gray, Color.white, factor);
    }

    /// <summary>
    /// Clears Expanding before replaying the deferred AddText and Hit, so neither is deferred
    /// again. It then optionally slides to the end at 0.25 seconds per step.
    /// </summary>
    public void OnExpanded(bool expandAndSlide) {
        Expanding = false;
        Expanded = true;
        if(WaitingForExpand) {
            AddText(AddWhenExpanded, TypingListenerWhenExpanded);
            WaitingForExpand = false;
            AddWhenExpanded = string.Empty;
            TypingListenerWhenExpanded = null;
        }
        if(expandAndSlide) SlideTextTo(Text.Length - 1, true, 0.25f);
        if(HitWhenExpanded) {
            HitWhenExpanded = false;
            Hit();
        }
    }

    public void OnStartCollapsing() {
        Expanded = false;
        Expanding = false;
    }

    public void OnMiddle(bool expanding) {
        Expanded = false;
        Expanding = expanding;
    }

    public bool IsExpanded() { return Expanded; }
    public bool IsExpanding() { return Expanding; }

    /// <summary>
    /// Stores the text uppercased but renders it now only when expanded or empty. Text that is too
    /// long shows its tail with leading dots: 200 characters with capacity 106 start at 94.
    /// </summary>
    public void SetText(string text) {
        Text = text.ToUpper();
        if(Expanded || Text.Length == 0) {
            int maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(Text);
            if(Text.Length > maxCharsInExpandedSentense) {
                string dots = CalculateDots(Text.Length - maxCharsInExpandedSentense);
                int IndexToEnd = Mathf.Clamp(Text.Length - maxCharsInExpandedSentense, 0, Text.Length - 1);
                IndexToEnd = Mathf.Clamp(IndexToEnd, 0, Text.Length - 1);
                maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(dots + SafeSubstring(Text, IndexToEnd)) - dots.Length;
                UpdateTextUI(dots + SafeSubstring(Text, IndexToEnd));
            } else {
                UpdateTextUI(Text);
            }
        }
    }

    /// <summary>
    /// Writes text and forces a canvas update only when it changed, then drops one character per
    /// pass until the text wraps to at most two lines. fixEnd cuts from the end and keeps a "..."
    /// suffix (also stripping any trailing periods first); otherwise "...ABCDEF" becomes
    /// "...BCDEF". The loop ends after 5000 passes or once only dots remain.
    /// </summary>
    public void UpdateTextUI(string text, bool fixMaxFirstIndex = false, bool fixEnd = false) {
        if (TextUI.text != text) {
            TextUI.text = text;
            Canvas.ForceUpdateCanvases();
        }
        //! Stabiluty workaround
        int whileIterator = 0;
        int whileIteratorMax = 5000;
        string dots = "...";
        while(TextUI.cachedTextGenerator.lineCount > 2) {
            whileIteratorMax--;
            if(whileIteratorMax < 0) {
                Debug.LogError("UpdateTextUI. while | maxRepats < 0");
                break;
            }
            string newString = TextUI.text;
            if(fixEnd) {
                newString = newString.TrimEnd('.');
                if(newString.Length > 0) newString = newString.Remove(newString.Length - 1, 1);
                newString += dots;
            } else {
                newString = dots + newString.TrimStart('.').Remove(0, 1);
            }
            TextUI.text = newString;
            // Keeps MaxFirstLetterIndex matching the number of leading characters dropped, unless
            // it is negative.
            if(fixMaxFirstIndex) if(MaxFirstLetterIndex >= 0) MaxFirstLetterIndex++;
            Canvas.ForceUpdateCanvases();
            if(newString.Length <= dots.Length) { Debug.LogError("UpdateTextUI. while | newString.Length <= dots.Length"); break; }
            whileIterator++;
        }
        // Visible length with every "..." removed.
        LastMaxCharacters = (string.Empty + TextUI.text).Replace("...", string.Empty).Length;
    }

    /// <summary>
    /// While expanding, only the latest text and listener are kept for OnExpanded. Otherwise
    /// non-empty text is appended and typing starts at the old end; empty text is ignored and no
    /// listener is called.
    /// </summary>
    public void AddText(string text, ITypingListener typingListener) {
        if(Expanding) {
            WaitingForExpand = true;
            AddWhenExpanded = text.ToUpper();
            TypingListenerWhenExpanded = typingListener;
        } else if(text.Length > 0) {
            TypingListener = typingListener;
            CurrentIndex = Text.Length;
            Text += text.ToUpper();
            TypingText = true;
            Highlighting = false;
            TypingTimePassed = 0;
        }
    }

    public string GetText() { return Text; }

    /// <summary>
    /// Does nothing when the whole sentence fits. The largest target is MaxFirstLetterIndex if
    /// positive, else length minus capacity: length 300 with capacity 106 clamps a request of 250
    /// to 194. A window already past that limit jumps there immediately. Outside a mouse slide, an
    /// equal target returns early. A mouse slide uses a near-zero threshold so it steps every
    /// frame.
    /// </summary>
    public void SlideTextTo(int index, bool forceSlide = false, float slidingTimeThreshold = StandardTypingTimeThreshold) {
        int maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(Text);
        if(Text.Length <= maxCharsInExpandedSentense) return;
        string dots = CalculateDots(FirstLetterIndex);
        int maxIndex = -1;
        if(MaxFirstLetterIndex > 0) {
            maxIndex = MaxFirstLetterIndex;
        } else {
            maxCharsInExpandedSentense = GetMaxCharsInBubbleForCurrentSentence(dots + Text) - dots.Length;
            maxIndex = Text.Length - maxCharsInExpandedSentense;
        }
        index = Mathf.Clamp(index, 0, maxIndex);
        if(MaxFirstLetterIndex > 0 && GentelmanController.Index == 1) {
            // TrimEndCount is set only during a mouse slide when GentelmanController.Index is 1,
            // and is reset to -1 whenever MaxFirstLetterIndex is not positive or the index
            // differs.
            if(SlidingByMouse) TrimEndCount = MaxFirstLetterIndex - index;
        } else {
            TrimEndCount = -1;
        }
        if(FirstLetterIndex > maxIndex) {
            FirstLetterIndex = index = maxIndex;
        } else if(!SlidingByMouse && FirstLetterIndex == index) return;
        PreviousSlideToIndex = SlideToIndex;
        Debug.Log("SlideTextTo: " + index + ", From: " + FirstLetterIndex);
        SlideToIndex = index;
        Sliding = true;
        TypingTimePassed = 0;
        if(SlidingByMouse) {
            SlidingTimeThreshold = 0.000001f;
        } else {
            SlidingTimeThreshold = slidingTimeThreshold;
        }
    }
    /// <summary>
    /// Returns "..." for any nonzero index, negative ones included.
    /// </summary>
    string CalculateDots(int index) {
        return index == 0 ? string.Empty : "...";
    }
    /// <summary>
    /// Gives trailing dots unless the window starting at index with maxChars characters ends
    /// exactly at the text's end.
    /// </summary>
    string CalculateBackDots(int index, int maxChars) {
        return CalculateDots(Text.Length - maxChars - index);
    }

    void OnGUI() {
    }

    public void SetColor(float factor) {
        ImageUI.color = Color.Lerp(Color.gray, Color.white, factor);
    }

    public float GetWidth() {
        return ImageUI.rectTransform.sizeDelta.x;
    }

    /// <summary>
    /// Clears speaking, colour and the visible text; Text and the index fields keep their values.
    /// </summary>
    public void Clear() {
        IsSpeaking = false;
        ImageUI.color = Color.gray;
        UpdateTextUI(string.Empty);
    }
}
