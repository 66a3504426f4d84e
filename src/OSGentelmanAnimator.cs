/*
 * Drives a player character's animations. It creates an OSAnimator through OSAnimationManager,
 * registers itself as the animator's controller, and picks the looping clip from its flags.
 * OnTalk, OnThinking, their stop counterparts and Resetup update the flags and call OnStateUpdate.
 * OnStateUpdate prefers think, then a talk clip chosen by state and force, then an idle clip.
 * One-shot clips such as tea or hits return to that choice once OnAnimationFinished fires. OnWin,
 * OnLoose and OnNearLoose only change flags, so their clip appears at the next state update. Pause
 * and Resume remove and re-add the same animator node in the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//Mono class for currently animated gentleman
//Different classes for each animated scene object
public class OSGentelmanAnimator : MonoBehaviour, OSIAnimationController {

    public enum PersonState {
        GAME, WIN, LOOSE
    };

    public enum SentenceForce {
        LOW, MEDIUM, CRITICAL
    };

    private PersonState State;
    
    private SentenceForce Force;
    public bool Talking;
    private bool Thinking;
    private bool NearLoose;

    public bool Enabled;

    public SentenceForce GetSentenceForce() {
        return Force;
    }

    public PersonState GetPersonState() {
        return State;
    }

    private OSAnimator animator;

    private LinkedListNode<OSAnimator> AnimatorNode;

    public OSAnimator GetAnimator() {
        return animator;
    }

    /// <summary>
    /// The target is set before FinalizeInitilize because OnStateUpdate draws frame 0 immediately.
    /// For a SpriteRenderer, PlayClip writes to it without a null check.
    /// </summary>
    public void Initialize(string animationScheme, GentelmanSpritesheet spritesheet, SpriteRenderer renderer, bool enable=true) {
        Initialize(animationScheme, spritesheet);
        animator.SetSpriteRenderer(renderer);
        FinalizeInitilize(enable);
    }

    public void Initialize(string animationScheme, GentelmanSpritesheet spritesheet, Image image, bool enable=true) {
        Initialize(animationScheme, spritesheet);
        animator.SetImage(image);
        FinalizeInitilize(enable);
    }

    private void Initialize(string animationScheme, GentelmanSpritesheet spritesheet) {
        // Context is this object, so frame events in the clips are sent as messages to this
        // object's components.
        animator = OSAnimationManager.Instance.CreateAnimator(animationScheme, spritesheet);
        animator.Controller = this;
        animator.Context = gameObject;

        // Resets every flag so the first clip is plain idle.
        State = PersonState.GAME;
        Talking = false;
        Thinking = false;
        NearLoose = false;
    }

    private void FinalizeInitilize(bool enable) {
        OnStateUpdate();

        // One node is kept for the object's lifetime, so Pause and Resume add and remove the same
        // node. Enabled prevents adding it twice.
        AnimatorNode = new LinkedListNode<OSAnimator>(animator);

        // With enable false, the first frame is drawn but the animator is not registered with the
        // manager until Resume.
        if(enable) {
            OSAnimationManager.Instance.AddSpriteAnimator(AnimatorNode);
            Enabled = true;
        }
    }

    /// <summary>
    /// Rebuilds the animator in place and keeps the current flags, then replays the clip for the
    /// current state.
    /// </summary>
    public void ResetupAnimator(string animationScheme, GentelmanSpritesheet spritesheet) {
        OSAnimationManager.Instance.ResetupAnimator(animator, animationScheme, spritesheet);
        Resetup();
    }

    public void Resetup() {
        OnStateUpdate();
    }

    public Sprite GetShadow() {
        return animator.Shadow;
    }

    public Sprite GetPortrait() {
        return animator.Portrait;
    }

    public void RemoveAnimator() {
        OSAnimationManager.Instance.RemoveSpriteAnimator(AnimatorNode);
        Enabled = false;
    }

    public void Pause() {
        if(Enabled) {
            OSAnimationManager.Instance.RemoveSpriteAnimator(AnimatorNode);
            Enabled = false;
        }
    }

    public void Resume() {
        if(!Enabled) {
            OSAnimationManager.Instance.AddSpriteAnimator(AnimatorNode);
            Enabled = true;
        }
    }

    /// <summary>
    /// Clears Thinking, because OnStateUpdate would otherwise keep showing think over talk.
    /// </summary>
    public void OnTalk(SentenceForce force) {
        Talking = true;
        Thinking = false;
        Force = force;
        OnStateUpdate();
    }

    public void OnStopTalking() {
        Talking = false;
        OnStateUpdate();
    }

    public void OnThinking() {
        Thinking = true;
        Talking = false;
        OnStateUpdate();
    }

    public void OnStopThinking() {
        Thinking = false;
        OnStateUpdate();
    }

    /// <summary>
    /// Plays once. When it finishes, OnAnimationFinished restores the state clip. The hit clips
    /// below work the same way.
    /// </summary>
    public void OnTea() {
        animator.Play("tea");
    }

    /// <summary>
    /// These loop, and looping clips never report finishing. The clip therefore stays until another
    /// call changes it.
    /// </summary>
    public void OnComebackObject(Atom.ComebackStrengthType strenghtType) {
        switch(strenghtType) {
            case Atom.ComebackStrengthType.WEAK:
                animator.PlayLoop("comebackobjectweak");
                break;
            case Atom.ComebackStrengthType.MEDIOCRE:
                animator.PlayLoop("comebackobjectmediocre");
                break;
            case Atom.ComebackStrengthType.STRONG:
                animator.PlayLoop("comebackobjectstrong");
                break;
            default:
                Debug.LogError("Wrong strenghtType! " + strenghtType);
                break;
        }
    }

    /// <summary>
    /// Nothing plays for a winning hit.
    /// </summary>
    public void OnWinHit() {
    }

    public void OnLooseHit(SentenceForce hitType) {
        switch(hitType) {
            case SentenceForce.LOW:
                animator.Play("hitlow");
                break;
            case SentenceForce.MEDIUM:
                animator.Play("hitmedium");
                break;
            case SentenceForce.CRITICAL:
                animator.Play("hitcritical");
                break;
        }
    }

    /// <summary>
    /// Does not call OnStateUpdate, so the win clips appear only at the next talk, stop, finish or
    /// Resetup.
    /// </summary>
    public void OnWin() {
        State = PersonState.WIN;
    }

    public void OnLoose() {
        State = PersonState.LOOSE;
    }

    /// <summary>
    /// Affects only the GAME idle clip. Only Initialize clears it again.
    /// </summary>
    public void OnNearLoose() {
        NearLoose = true;
    }

    /// <summary>
    /// Any non-looping clip ending lands here. The name is ignored and the state clip is chosen
    /// again.
    /// </summary>
    public void OnAnimationFinished(string animationName) {
        OnStateUpdate();
    }

    public void OnFrameChange(string animationName) {
        
    }

    /// <summary>
    /// Priority is Thinking, then Talking, then idle. Talking in WIN gives wintalk whatever the
    /// Force is. Every call restarts the chosen clip from frame 0, even if it is the same clip.
    /// </summary>
    private void OnStateUpdate() {
        if(Thinking) {
            animator.PlayLoop("think");
            return;
        }

        if(Talking) {
            switch(State) {
                case PersonState.GAME:
                    switch(Force) {
                        case SentenceForce.LOW:
                            animator.PlayLoop("talklow");
                            break;
                        case SentenceForce.MEDIUM:
                            animator.PlayLoop("talkmedium");
                            break;
                        case SentenceForce.CRITICAL:
                            animator.PlayLoop("talkcritical");
                            break;
                    }
                    break;
                case PersonState.WIN:
                    animator.PlayLoop("wintalk");
                    break;
                case PersonState.LOOSE:
                    animator.PlayLoop("loosetalk");
                    break;
            }
            return;
        }

        switch(State) {
            case PersonState.GAME:
                if(NearLoose) {
                    animator.PlayLoop("nearlooseidle");
                } else {
                    animator.PlayLoop("idle");
                }
                break;
            case PersonState.WIN:
                animator.PlayLoop("winidle");
                break;
            case PersonState.LOOSE:
                animator.PlayLoop("looseidle");
                break;
        }
    }

    /// <summary>
    /// Loops until the next state update replaces it.
    /// </summary>
    public void OnSelectAndApprove() {
        animator.PlayLoop("select");
    }

    public void OnIdle() {
        animator.PlayLoop("idle");
    }
}
