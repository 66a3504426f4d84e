/*
 * Animates two sentence panels, Left and Right, by driving their widths with animation curves
 * through a state machine that Update advances each frame unless the game is paused. Public calls
 * such as Expand, Hit, Middle and the Notify methods set the state, the start widths, the target
 * widths, the duration and the curves. UpdateExpanding or UpdateMovement then interpolates the
 * widths until the duration passes, and OnUpdateFinished picks the next state. Notification texts
 * wait in a queue that is drained one entry per hit cycle. A hit that arrives while another
 * animation runs is kept in HitWhenIdle and replayed when the controller returns to idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SentenceUIController : MonoBehaviour {

	/// <summary>
	/// Singleton reference assigned in Awake, so it is valid only once this component has awoken.
	/// </summary>
	public static SentenceUIController Instance;

	public SentenceUI Left;
	public SentenceUI Right;

	public Text LeftNotifier;
	public Text RightNotifier;

	/// <summary>
	/// Set only when an expansion finishes, and compared in OnHover so that hovering the already
	/// expanded panel does nothing.
	/// </summary>
	private SentenceUI Expanded;
	private SentenceUI ToExpand;
	private SentenceUI ToCollapse;
	private float ExpandingTime;
	private float CollapsingOffset;

	/// <summary>
	/// Durations in seconds. UpdateMovement divides elapsed time by the chosen one to get the curve
	/// input, so a curve's 0..1 span maps onto that duration.
	/// </summary>
	private float ExpandingThreshold = 1.0f;
    private float MiddleThreshold = 0.5f;
    private float MiddleHitThreshold = 0.25f;
    private float MiddleNotifyThreshold = 1.0f;

	private float HittingThreshold = 0.5f;
	private bool HitNotified;
	private float HittingTime;

	public AnimationCurve ExpandingCurve;
    public AnimationCurve MiddleCurve;
    public AnimationCurve MiddleNotifyCurve;
    public AnimationCurve MiddleHitCurve;
    public AnimationCurve HittingCurve;
    public AnimationCurve HitedCurve;
    public AnimationCurve NotifyCurve;

    public Text MiddleText;

    private bool ExpandAndSlide;

    //properties when notifyng
    private float CurrentThreshold;
    /// <summary>
    /// Index 0 holds the panel that grows or hits (Sentences[0]) and index 1 the other panel. Each
    /// movement state fills all four arrays before UpdateMovement reads them.
    /// </summary>
    private AnimationCurve[] CurrentCurve = new AnimationCurve[2];
	private float[] GotoWidth = new float[2];
    private float[] CurrentWidth = new float[2];
    private float[] CurrentOffset = new float[2];
    private Text CurrentNotifier;
    private Vector2 CurrentNotitierPosition;
    //properties when notifyng

    private float NotifyTextHorizontalPadding;

    /// <summary>
    /// Message and fade choice stored by Middle and applied later, when the MIDDLE_HIT phase ends
    /// and SetMiddleNotify runs.
    /// </summary>
    private string MiddleMessageToSet;
    private bool MiddleMessageFadeOut;
    private bool MiddleMessageNotifyFinished;
    
    /// <summary>
    /// Panels moved by UpdateMovement. A null slot is skipped, so only the other panel animates.
    /// </summary>
    SentenceUI[] Sentences = new SentenceUI[2];

    /// <summary>
    /// Half of the gap the middle animations leave between the panels around the centre width.
    /// </summary>
    float Offset = 10.0f;
    float PointsOffset = 30.0f;

    /// <summary>
    /// EXPANDING uses UpdateExpanding. MIDDLE chains to MIDDLE_HIT and then MIDDLE_NOTIFY. HITTING
    /// is followed by one of the three NOTIFY states while notifications are queued.
    /// </summary>
    enum SentenceState {
    	IDLE,
    	EXPANDING,
        HITTING,
        MIDDLE,
        MIDDLE_HIT,
        MIDDLE_NOTIFY,
        NOTIFY,
        NOTIFY_IMMEDIATE,
        NOTIFY_POINTS,
    }
    SentenceState State;

    /// <summary>
    /// FIFO queue of texts. Each notify state removes element 0 when it starts, and NotifyImmediate
    /// pushes to the front.
    /// </summary>
    List<string> Notifications = new List<string>();

    /// <summary>
    /// Set by NotifyImmediate so the next dequeue uses SetNotifyImmediate. Cleared when that
    /// animation finishes.
    /// </summary>
    bool NotifyImmediateFlag = false;

    /// <summary>
    /// While set, the last remaining queued entry is shown as the points notification. Cleared when
    /// NOTIFY_POINTS finishes.
    /// </summary>
    bool NotifyPointsFlag;

    IPointsInflictedListener PointsListener;
    int PointsToInflict;

    void Awake() {
    	Instance = this;
    	State = SentenceState.IDLE;
        MiddleText.enabled = false;
    }

	void Start () {	
        
	}

	void Update () {

        // Returning here freezes every animation mid-way. ExpandingTime is not advanced, so the
        // animation resumes where it stopped.
        if (GameBaseController.Instance == null || GameBaseController.Instance.Paused) {
            return;
        }

    	switch (State) {
    		case SentenceState.IDLE: break;
    		case SentenceState.EXPANDING: UpdateExpanding(); break;
            case SentenceState.HITTING:
            case SentenceState.MIDDLE:
            case SentenceState.MIDDLE_HIT:
            case SentenceState.NOTIFY:
            case SentenceState.NOTIFY_IMMEDIATE:
            case SentenceState.NOTIFY_POINTS:
                UpdateMovement();
                break;
            // Once the middle notification finishes, the state stays MIDDLE_NOTIFY but no longer
            // moves, which keeps the panels parked around the middle text.
            case SentenceState.MIDDLE_NOTIFY: 
                if (!MiddleMessageNotifyFinished) UpdateMovement(); 
                break;
    	}
	}

    //EXPANDING--------------------------------

    void UpdateExpanding() {

        // The expansion plays 20% faster during intro or outro. For example, a 1 s expansion then
        // takes about 0.83 s of real time.
        float deltaTime = Time.deltaTime;
        if (GameBaseController.Instance.IsDuringIntro() || GameBaseController.Instance.IsDuringOutro())
        {
            deltaTime *= 1.2f;
        }

    	ExpandingTime += deltaTime;
    	if (ToCollapse != null) {
    		
	    	// The collapsing panel's curve starts CollapsingOffset seconds later. It shrinks from
	    	// MaxWidth by the same curve factor that the expanding panel grows with from MinWidth.
	    	float time = Mathf.Clamp(ExpandingTime - CollapsingOffset, 0.0f, ExpandingThreshold + CollapsingOffset);

	    	float factor = ExpandingCurve.Evaluate(time);
	    	ToCollapse.UpdateImage(SentenceUI.MaxWidth - (SentenceUI.MaxWidth - SentenceUI.MinWidth) * factor);

	    }
    	if (ToExpand != null) {

    		float time = Mathf.Clamp(ExpandingTime, 0.0f, ExpandingThreshold + CollapsingOffset);

    		float factor = ExpandingCurve.Evaluate(time);
    		ToExpand.UpdateImage(SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) * factor);
    		
    	}

    	// Completion waits for both the expansion and the offset collapse to end.
    	if (ExpandingTime > ExpandingThreshold + CollapsingOffset) {
    		OnUpdateFinished();
            return;
    	}

    }

    /// <summary>
    /// First middle phase: both panels head to the centre width minus Offset. With Min 100 and Max
    /// 300 the target is 200 - 10 = 190.
    /// </summary>
    void SetMiddle()
    {
        GotoWidth[0] = GotoWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2.0f - Offset;
        State = SentenceState.MIDDLE;
        ExpandingTime = 0.0f;
        Sentences[0] = ToExpand;
        Sentences[1] = ToCollapse;
        CurrentOffset[0] = 0.0f;
        CurrentOffset[1] = CollapsingOffset;
        CurrentWidth[0] = Sentences[0].GetWidth();
        CurrentWidth[1] = Sentences[1].GetWidth();

        // The duration scales with the distance still to travel from the expanding panel's current
        // width. With the figures above, a width of 100 gives 0.5 s and a width of 145 gives 0.5 *
        // (1 - 45/90) = 0.25 s.
        if (CurrentWidth[0] < GotoWidth[0])
        {
            CurrentThreshold = MiddleThreshold * (1.0f - (CurrentWidth[0] - SentenceUI.MinWidth) / (GotoWidth[0] - SentenceUI.MinWidth));            
        }
        else
        {
            // Coming down from above, MaxWidth gives the full 0.5 s, and the duration falls to 0
            // as the width nears the target.
            CurrentThreshold = MiddleThreshold * (1.0f - (SentenceUI.MaxWidth - CurrentWidth[0]) / (SentenceUI.MaxWidth - GotoWidth[0]));
        }
        CurrentCurve[0] = CurrentCurve[1] = MiddleCurve;        
    }

    /// <summary>
    /// Second middle phase: both panels jump to centre - Offset and grow to centre + Offset, so
    /// they meet in a short bump.
    /// </summary>
    void SetMiddleHit()
    {   
        CurrentWidth[0] = CurrentWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2.0f - Offset;
        GotoWidth[0] = GotoWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2.0f + Offset;
        State = SentenceState.MIDDLE_HIT;
        ExpandingTime = 0.0f;
        CurrentOffset[0] = CurrentOffset[1] = 0.0f;
        CurrentThreshold = MiddleHitThreshold;
        CurrentCurve[0] = CurrentCurve[1] = MiddleHitCurve;        
        Sentences[0] = Left;
        Sentences[1] = Right;
    }

    /// <summary>
    /// Third middle phase: shows the stored message and pulls both panels back so the text fits
    /// between them.
    /// </summary>
    void SetMiddleNotify() {

        MiddleText.enabled = true;
        MiddleText.text = MiddleMessageToSet;
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
        // Rebuilds the canvas layout so the text's rect size reflects the new message before it is
        // used for the target width.
        Canvas.ForceUpdateCanvases();

        CurrentWidth[0] = CurrentWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2.0f - Offset;
        // Each panel gives up half the text width plus padding from the centre width.
        GotoWidth[0] = GotoWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2.0f - (MiddleText.rectTransform.sizeDelta.x / 2.0f + NotifyTextHorizontalPadding);

        CurrentOffset[0] = CurrentOffset[1] = 0.0f;
        CurrentThreshold = MiddleNotifyThreshold;
        CurrentCurve[0] = CurrentCurve[1] = MiddleNotifyCurve;
            
        State = SentenceState.MIDDLE_NOTIFY;
        ExpandingTime = 0.0f;

        Sentences[0] = Left;
        Sentences[1] = Right; 

        // One scale pulse of 0.1 s out and back, delayed to 30% of the phase duration.
        LeanTween.scale(MiddleText.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setLoopPingPong(1).setDelay(CurrentThreshold * 0.3f);
    }

    /// <summary>
    /// Dequeues the next text into the notifier beside the hit panel. The hitting panel shrinks
    /// from MaxWidth by the text width plus padding to make room, and the other panel stays at
    /// MinWidth for 1.5 s.
    /// </summary>
    void SetNotify() {

		State = SentenceState.NOTIFY;
		ExpandingTime = 0.0f;

        // Throws if the queue is empty. Every caller checks Count first.
        string message = Notifications[0].ToUpper();
        Notifications.RemoveAt(0);
        CurrentNotifier.text = message;
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
        Canvas.ForceUpdateCanvases();

        float diff = CurrentNotifier.rectTransform.sizeDelta.x + NotifyTextHorizontalPadding;
        CurrentWidth[0] = SentenceUI.MaxWidth;
        CurrentWidth[1] = SentenceUI.MinWidth;
        GotoWidth[0] = SentenceUI.MaxWidth - diff;
        GotoWidth[1] = SentenceUI.MinWidth;
        CurrentThreshold = 1.5f;
        CurrentCurve[0] = CurrentCurve[1] = NotifyCurve;

        SoundManager.Instance.PlayBigLetters();
	}

    /// <summary>
    /// Same layout as SetNotify. It enters NOTIFY_IMMEDIATE, whose completion returns to idle
    /// instead of hitting again.
    /// </summary>
    void SetNotifyImmediate()
    {
        State = SentenceState.NOTIFY_IMMEDIATE;
        ExpandingTime = 0.0f;

        string message = Notifications[0].ToUpper();
        Notifications.RemoveAt(0);
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("SetNotifyImmediate " + message);
        CurrentNotifier.text = message;
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
        Canvas.ForceUpdateCanvases();

        float diff = CurrentNotifier.rectTransform.sizeDelta.x + NotifyTextHorizontalPadding;
        CurrentWidth[0] = SentenceUI.MaxWidth;
        CurrentWidth[1] = SentenceUI.MinWidth;
        GotoWidth[0] = SentenceUI.MaxWidth - diff;
        GotoWidth[1] = SentenceUI.MinWidth;
        CurrentThreshold = 1.5f;
        CurrentCurve[0] = CurrentCurve[1] = NotifyCurve;

        SoundManager.Instance.PlayBigLetters();
    }

    /// <summary>
    /// Like SetNotify, but runs for 1 s with the points sound. OnUpdateMovement uses its halfway
    /// point to deliver the points to PointsListener.
    /// </summary>
    void SetNotifyPoints()
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("SetNotifyPoints");
        State = SentenceState.NOTIFY_POINTS;
        ExpandingTime = 0.0f;

        CurrentWidth[0] = SentenceUI.MaxWidth;
        CurrentWidth[1] = SentenceUI.MinWidth;

        string message = Notifications[0].ToUpper();
        Notifications.RemoveAt(0);
        CurrentNotifier.text = message;
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
        Canvas.ForceUpdateCanvases();

        float diff = CurrentNotifier.rectTransform.sizeDelta.x + NotifyTextHorizontalPadding;
        GotoWidth[0] = SentenceUI.MaxWidth - diff;
        GotoWidth[1] = SentenceUI.MinWidth;
        CurrentThreshold = 1.0f;
        CurrentCurve[0] = CurrentCurve[1] = NotifyCurve;

        SoundManager.Instance.PlayPoints();
    }

    /// <summary>
    /// Generic interpolation for every state except EXPANDING. Each panel's width is Current +
    /// (Goto - Current) * curve((t - offset) / duration).
    /// </summary>
    void UpdateMovement() {

        ExpandingTime += Time.deltaTime;

        if (Sentences[0] != null) {
            // Example: a duration of 0.5 s and 0.25 s elapsed with no offset evaluate the curve at
            // 0.5.
            float time = (ExpandingTime - CurrentOffset[0]) / CurrentThreshold;
            time = Mathf.Clamp(time, 0.0f, 1 + (CurrentThreshold + CurrentOffset[0]));

            float factor = CurrentCurve[0].Evaluate(time);
            Sentences[0].LowLevelUpdateImage(CurrentWidth[0] + (GotoWidth[0] - CurrentWidth[0]) * factor);
        }
        
        if (Sentences[1] != null) {
            float time = (ExpandingTime - CurrentOffset[1]) / CurrentThreshold;
            time = Mathf.Clamp(time, 0.0f, 1 + (CurrentThreshold + CurrentOffset[1]));

            float factor = CurrentCurve[1].Evaluate(time);
            Sentences[1].LowLevelUpdateImage(CurrentWidth[1] + (GotoWidth[1] - CurrentWidth[1]) * factor);
        }

        // Finishes only when both panels, each with its own offset, have run past the duration.
        if (ExpandingTime > CurrentThreshold + CurrentOffset[0] && ExpandingTime > CurrentThreshold + CurrentOffset[1]) {
            OnUpdateFinished();
            return;
        }

        // Per-state side effects such as fades receive the first curve's value at the unoffset
        // normalised time.
        OnUpdateMovement(CurrentCurve[0].Evaluate(ExpandingTime / CurrentThreshold));
    }

    /// <summary>
    /// Fades text or colour in step with the width curve, depending on the current state.
    /// </summary>
    void OnUpdateMovement(float factor)
    {
        switch(State)
        {
            case SentenceState.MIDDLE:                
                if (ToCollapse != null)
                {                    
                    ToCollapse.SetColor(1.0f - factor);
                }                
            break;

            case SentenceState.MIDDLE_NOTIFY:
                Color color = MiddleText.color;
            // Alpha grows linearly and reaches 1 at half the duration. With a 1 s threshold that
            // is after 0.5 s.
            color.a = (2.0f*ExpandingTime) / CurrentThreshold;
                MiddleText.color = color;
                break;
            case SentenceState.NOTIFY:
            case SentenceState.NOTIFY_IMMEDIATE:
                Color scolor = CurrentNotifier.color;
                scolor.a = factor;
                CurrentNotifier.color = scolor;
                break;

            case SentenceState.NOTIFY_POINTS:
                if (!HitNotified)
                {
                    Color scolorPoint = CurrentNotifier.color;
                    scolorPoint.a = factor;
                    CurrentNotifier.color = scolorPoint;

                    // At the halfway point the points text flies up 125 units and fades over 0.1
                    // s, and the listener receives PointsToInflict once. HitNotified blocks
                    // repeats until Hit resets it.
                    if (ExpandingTime > CurrentThreshold / 2.0f) {
                        HitNotified = true;
                        CurrentNotitierPosition = CurrentNotifier.rectTransform.anchoredPosition;
                        LeanTween.moveLocalY(CurrentNotifier.gameObject, 125.0f, 0.1f);
                        LeanTween.alphaText(CurrentNotifier.rectTransform, 0.0f, 0.1f);
                        PointsListener.OnInflicting(PointsToInflict);
                    }
                }                
                break;
        }
    }

    /// <summary>
    /// Runs when a state's animation ends. It resets the timer and chooses the follow-up state,
    /// which links hits, notifications and middle phases into chains.
    /// </summary>
    void OnUpdateFinished() {

    	ExpandingTime = 0.0f;

    	switch (State) {

    		case SentenceState.IDLE: break;
    		case SentenceState.EXPANDING:

	    		State = SentenceState.IDLE;

	    		if (ToExpand != null) {
    				ToExpand.OnExpanded(ExpandAndSlide);
                    Expanded = ToExpand;
    			}

                // Replays a hit that arrived during the expansion.
                if (HitWhenIdle != null)
                {
                    Hit(HitWhenIdle);
                    HitWhenIdle = null;
                }

    		break;
    		case SentenceState.HITTING:

    			State = SentenceState.IDLE;
    			
    			ToExpand.OnHitFinished();
    			ToCollapse.OnHitFinished();

                // The impact callback fires only when no notification follows the hit.
                if (Notifications.Count == 0)
                {
                    ToExpand.GentelmanController.OnHitImpact();
                }

                // Priority order: an immediate notification first, then points when exactly one
                // entry remains, otherwise a regular notification.
                if (Notifications.Count > 0)
                {
                    if (NotifyImmediateFlag) {
                        SetNotifyImmediate();
                    }
                    else if (NotifyPointsFlag && Notifications.Count == 1)
                    {
                        SetNotifyPoints();
                    }
                    else {
                        SetNotify();
                    }
                }

    		break;
    		// After a regular notification the same panel hits again unless its
    		// GentelmanController reports that it has continued. The queue is drained this way,
    		// one hit per entry.
    		case SentenceState.NOTIFY:

    			var scolor = CurrentNotifier.color;
	    		scolor.a = 0.0f;
	    		CurrentNotifier.color = scolor;

                // Hit accepts the NOTIFY state, so this re-hit starts at once and is not deferred.
                if (!ToExpand.GentelmanController.HasContinued())
                {
                    Hit(ToExpand);
                }
                else
                {
                    State = SentenceState.IDLE;
                    ToExpand.GentelmanController.OnHitFinished();
                }

                break;
            
            // An immediate notification ends in idle. A pending hit takes precedence over
            // continuing the queue.
            case SentenceState.NOTIFY_IMMEDIATE:
                
                NotifyImmediateFlag = false;

                var scolorSentence = CurrentNotifier.color;
                scolorSentence.a = 0.0f;
                CurrentNotifier.color = scolorSentence;
                State = SentenceState.IDLE;

                if (HitWhenIdle != null)
                {
                    Hit(HitWhenIdle);
                    HitWhenIdle = null;
                }
                else
                {
                    ToExpand.GentelmanController.OnNotifyImmediateFinished();
                    if (Notifications.Count > 0)
                    {
                        if (NotifyImmediateFlag)
                        {
                            SetNotifyImmediate();
                        }
                        else if (NotifyPointsFlag && Notifications.Count == 1)
                        {
                            SetNotifyPoints();
                        }
                        else
                        {
                            SetNotify();
                        }
                    }
                }

                break;
            // Puts the notifier back at the position saved before the fly-up tween moved it.
            case SentenceState.NOTIFY_POINTS:

                State = SentenceState.IDLE;
                CurrentNotifier.rectTransform.anchoredPosition = CurrentNotitierPosition;                
                NotifyPointsFlag = false;
                ToExpand.GentelmanController.OnHitFinished();

                break;

            case SentenceState.MIDDLE:                
                SetMiddleHit();
                break;
                

            case SentenceState.MIDDLE_HIT:

                State = SentenceState.IDLE; // means, that another animation can take place                
                SetMiddleNotify();

                break;                

            // Stays in MIDDLE_NOTIFY after finishing. Expand handles this state, and Hit treats it
            // as busy.
            case SentenceState.MIDDLE_NOTIFY:

                MiddleMessageNotifyFinished = true;
                var col = MiddleText.color;
                col.a = 0.0f;
                // Fades the text out over 0.25 s after a 0.5 s delay, then disables it. Without
                // the fade the message stays visible.
                if (MiddleMessageFadeOut)
                {
                    LeanTween.colorText(MiddleText.rectTransform, col, 0.25f).setDelay(0.5f).setOnComplete(
                        () =>
                        {
                            MiddleText.enabled = false;
                        });
                }
                GameBaseController.Instance.OnMiddleNotificationFinished();
    			break;
    	}
    }

    //EXTERNAL CALLS----------------------------
	public void Expand(SentenceUI sentence, bool expandAndSlide = false) {

        ExpandAndSlide = expandAndSlide;

        // Moves the panel last among its siblings, so the UI draws it over the other one.
        sentence.gameObject.transform.SetAsLastSibling();

        // Reversal during an expansion: the panel that was growing now collapses, and re-selecting
        // the same panel changes nothing.
        if (State == SentenceState.EXPANDING && ToExpand != null) {

    		if (sentence != ToExpand) {
    			
    			ToCollapse = ToExpand;
    			ToExpand = sentence;

    			// Mirrors the elapsed time. With a 1 s threshold and no offset, 0.3 s elapsed
    			// becomes 0.7 s, so the reversed animation has only 0.3 s left.
    			ExpandingTime = ExpandingThreshold + CollapsingOffset - ExpandingTime;
                ToCollapse.OnStartCollapsing();
    		}



    	}
    	else {

            // From the middle layout both panels are off their normal widths, so the chosen one
            // always expands and the other always collapses.
            if (State == SentenceState.MIDDLE_NOTIFY)
            {
                ToExpand = sentence;
                ToCollapse = (sentence == Left) ? Right : Left;
            }
            else if (Left == sentence)
            {
    			// Only an unexpanded panel expands and only an expanded one collapses. A null slot
    			// is skipped by UpdateExpanding.
    			ToExpand = !Left.IsExpanded() ? Left : null;
    			ToCollapse = !Right.IsExpanded() ? null : Right;
    		}
    		else {
    			ToExpand = !Right.IsExpanded() ? Right : null;
    			ToCollapse = !Left.IsExpanded() ? null : Left;		    			
    		}

	    	State = SentenceState.EXPANDING;
	    	
	    	ExpandingTime = 0.0f;

            if (ToCollapse != null)
            {
                ToCollapse.OnStartCollapsing();
            }            
    	}    	

    }

    /// <summary>
    /// Hover expands a panel only when no animation is running and that panel is not the last
    /// expanded one.
    /// </summary>
    public void OnHover(SentenceUI sentence)
    {

        if (Expanded != sentence && State == SentenceState.IDLE)
        {
            Expand(sentence, true);
        }

    }

    public void OnHoverExit(SentenceUI sentence)
    {
        
    }

    /// <summary>
    /// Single slot, so a later deferred hit replaces an earlier one.
    /// </summary>
    SentenceUI HitWhenIdle = null;

	/// <summary>
	/// Starts the punch: the hitter grows past MaxWidth by Distance while the other shrinks below
	/// MinWidth by SubMin, each with its own curve. The notifier beside the hit panel is selected
	/// for any following notification.
	/// </summary>
	public void Hit(SentenceUI hitting) {

        if (State != SentenceState.IDLE && State != SentenceState.NOTIFY) // we don't want to show, that we cannot hit
        {
            Debug.Log("Hit State = " + State);
            HitWhenIdle = hitting;
            return;
        }

        HittingTime = 0.0f;

		State = SentenceState.HITTING;
		HitNotified = false;
		ToExpand = hitting;

		CurrentWidth[0] = SentenceUI.MaxWidth;
		CurrentWidth[1] = SentenceUI.MinWidth;

		GotoWidth[0] = SentenceUI.MaxWidth + SentenceUI.Distance;
		GotoWidth[1] = SentenceUI.MinWidth - SentenceUI.SubMin;
		CurrentOffset[0] = CurrentOffset[1] = 0.0f;
		CurrentThreshold = HittingThreshold;
		CurrentCurve[0] = HittingCurve;
		CurrentCurve[1] = HitedCurve;		
		ExpandingTime = 0.0f;
		
		ToCollapse = (hitting == Left) ? Right : Left;
		
		ToCollapse.OnBeingHit();
        CurrentNotifier = (hitting == Left) ? RightNotifier : LeftNotifier;

        Sentences[0] = ToExpand;
        Sentences[1] = ToCollapse;

        // The fist sound plays halfway through the hit. Its strength depends on PointsToInflict
        // only when the pending entry is the points notification. For example, with a critical
        // threshold of 40, a value of 50 plays the critical sound. Comparisons are strictly
        // greater-than.
        if (Notifications.Count == 1 && NotifyPointsFlag)
        {
            if (PointsToInflict > GameSettings.Instance.CriticalHitThreshold)
            {
                LeanTween.delayedCall(HittingThreshold / 2.0f, () => SoundManager.Instance.PlayFistHitCritical());
            }
            else if (PointsToInflict > GameSettings.Instance.MediumHitThreshold)
            {
                LeanTween.delayedCall(HittingThreshold / 2.0f, () => SoundManager.Instance.PlayFistHitNormal());
            }
            else
            {
                LeanTween.delayedCall(HittingThreshold / 2.0f, () => SoundManager.Instance.PlayFistHitLow());
            }
        }
        else {
            LeanTween.delayedCall(HittingThreshold / 2.0f, () => SoundManager.Instance.PlayFistHitLow());
        }        
	}

    /// <summary>
    /// Starts or redirects the middle sequence with the message stored for its last phase.
    /// </summary>
    public void Middle(string message, bool messageFadeOut = true) {

        MiddleMessageNotifyFinished = false;        

        MiddleMessageToSet = message.ToUpper();
        MiddleMessageFadeOut = messageFadeOut;         

        // The target is the expanded panel, and Right when Left is not expanded.
        var sentence = !Left.IsExpanded() ? Right : Left;
        sentence.gameObject.transform.SetAsLastSibling();

        // Already in MIDDLE: the roles swap and time is mirrored, as in Expand. The targets and
        // duration from SetMiddle stay unchanged.
        if (State == SentenceState.MIDDLE) {
            
            if (sentence != ToExpand) {
                
                ToCollapse = ToExpand;
                ToExpand = sentence;

                ExpandingTime = ExpandingThreshold + CollapsingOffset - ExpandingTime;
            }
        }
        else {
            ToExpand = Left;
            ToCollapse = Right;
            SetMiddle();
        }

        ToExpand.OnMiddle(true);
        ToCollapse.OnMiddle(false);
    }

    /// <summary>
    /// Queues text as given. Notify looks up a localised string for the key instead. Neither starts
    /// an animation.
    /// </summary>
    public void NotifyNotLocalized(string message)
    {
        Notifications.Add(message);
    }

	public void Notify(string key) {
		Notifications.Add(I2.Loc.ScriptLocalization.Get(key));
	}

    /// <summary>
    /// Puts the text ahead of the queue and hits at once, or defers the hit if an animation is
    /// running.
    /// </summary>
    public void NotifyImmediate(string key, SentenceUI sentence)
    {        
        Notifications.Insert(0, I2.Loc.ScriptLocalization.Get(key));
        NotifyImmediateFlag = true;
        Hit(sentence);
    }

    /// <summary>
    /// The points text joins the end of the queue. It is shown by the hit chain once it is the last
    /// entry.
    /// </summary>
    public void NotifyPoints(int points, SentenceUI sentence, IPointsInflictedListener listener)
    {
        Notifications.Add(points.ToString());
        NotifyPointsFlag = true;
        PointsToInflict = points;
        PointsListener = listener;
    }

    /// <summary>
    /// Returns a world position beside the player's notifier, offset outward by 1.25 times the
    /// rect's measured width. It leaves the points text in the notifier.
    /// </summary>
    public Vector3 GetPointsPositions(int points, int playerIndex)
    {
        var sentence = playerIndex == 0 ? LeftNotifier : RightNotifier;
        sentence.text = "" + points;
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceUpdateCanvases()");
        Canvas.ForceUpdateCanvases();
        Vector3 pos1, pos2;
        // Projects screen point zero and the point equal to the rect's size onto the rect's plane.
        // The horizontal distance between the two serves as the width in world units.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(sentence.rectTransform, Vector2.zero, GameBaseController.Instance.CameraController.Camera, out pos1);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(sentence.rectTransform, sentence.rectTransform.sizeDelta, GameBaseController.Instance.CameraController.Camera, out pos2);

        var res = sentence.rectTransform.position;
        // Player 0's position moves right of the notifier and player 1's moves left.
        if (playerIndex == 0)
        {
            res.x += Mathf.Abs(pos1.x - pos2.x) * 1.25f;
        }
        else {
            res.x -= Mathf.Abs(pos1.x - pos2.x) * 1.25f;
        }

        return res;
    }

    /// <summary>
    /// Clears both panels and leaves the state machine untouched.
    /// </summary>
    public void ClearSentences() {
        Left.Clear();
        Right.Clear();
    }
}
