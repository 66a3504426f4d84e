/*
 * Plays one scene clip on a SpriteRenderer through its own OSAnimator, registered with
 * OSAnimationManager in Start. When MaxDelay is above zero and above MinDelay, PlayAnimation plays
 * the clip once and reschedules itself after the clip's length plus a random delay. Otherwise it
 * loops or plays once. Sound plays either once per PlayAnimation after a random delay or on every
 * frame change. Update mirrors the game pause onto tweens and the audio source, and can pause the
 * animation while a chosen player is the active one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class OSSceneAnimator : MonoBehaviour, OSIAnimationController {
    public string AudioClipName = string.Empty;
    /// <summary>
    /// -1 turns off player-based pausing.
    /// </summary>
    public int PauseWhenPlayerIndexIsActivated = -1;

    public SpriteRenderer SpriteToAnimate;
    public OSSceneAnimationClip IdleClip;

    private float AudioClipDelay;
    public float MinDelay;
    public float MaxDelay;
    public float MinAudioClipDelay;
    public float MaxAudioClipDelay;
    public bool AudioClipEveryFrame;

    public AudioSource TargetAudioSource;
    public float AudioSourceEnableDelay;

    protected OSAnimator Animator;

    private LinkedListNode<OSAnimator> AnimatorNode;

    public System.Action OnFinishAction;
    public System.Action OnFrameChangeAction;

    private void Start() {
        Initialize();
    }

    protected virtual void Initialize() {
        Animator = new OSAnimator();
        Animator.Controller = this;
        Animator.SetSpriteRenderer(SpriteToAnimate);
        // The key is IdleClip.name, which for a component is its GameObject's name. That is the
        // same name OSSceneAnimationClip gives the clip, and PlayAnimation uses the same key.
        Animator.AddClip(IdleClip.name, IdleClip.GetClip());

        AnimatorNode = new LinkedListNode<OSAnimator>(Animator);
        OSAnimationManager.Instance.AddSpriteAnimator(AnimatorNode);

        PlayAnimation();

        // The audio source is enabled only after a positive delay. Otherwise it is left as it is.
        if(AudioSourceEnableDelay > 0.0f && TargetAudioSource != null) {
            LeanTween.delayedCall(gameObject, AudioSourceEnableDelay, () => { TargetAudioSource.enabled = true; });
        }
    }

    public void PlayAnimation(bool once = false) {
        if(MaxDelay > 0.0f && MaxDelay > MinDelay) {
            if(Animator == null || IdleClip == null) {
                return;
            }
            // Cancels pending calls on the sprite's object so repeated calls do not stack
            // schedules. With 6 frames at 12 fps the duration is 0.5 s, so with MinDelay 2 and
            // MaxDelay 4 the next play starts 2.5–4.5 s later.
            LeanTween.cancel(SpriteToAnimate.gameObject);
            float duration = 0.0f;
            if(IdleClip && IdleClip.Frames.Length > 0 && IdleClip.FrameRate > 0.0f) {
                duration = (1.0f / IdleClip.FrameRate) * IdleClip.Frames.Length;
            }
            LeanTween.delayedCall(SpriteToAnimate.gameObject, Random.Range(MinDelay, MaxDelay) + duration, () => { if(Animator != null) { PlayAnimation(); } });
            Animator.Play(IdleClip.name);
        } else {
            // With once, the clip stops at its end and OnFinishAction runs. A looping clip never
            // reports finishing.
            if(!once) {
                Animator.PlayLoop(IdleClip.name);
            } else {
                Animator.Play(IdleClip.name);
            }
        }
        PlayAudio();
    }

    public void PlayAudio() {
        // A delay is drawn even when no sound is scheduled.
        AudioClipDelay = Random.Range(MinAudioClipDelay, MaxAudioClipDelay);
        if(AudioClipName.Length > 0 && !AudioClipEveryFrame) {
            // Queued on this gameObject, so it is paused with it. Each PlayAnimation queues a new
            // call.
            LeanTween.delayedCall(gameObject, AudioClipDelay, () => { SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, AudioClipName); });
        }
    }

    public void OnAnimationFinished(string animationName) {
        if(OnFinishAction != null) {
            OnFinishAction();
        }
    }

    public void OnFrameChange(string animationName) {
        if(AudioClipName.Length > 0 && AudioClipEveryFrame) {
            SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, AudioClipName);
        }
        if(OnFrameChangeAction != null) {
            OnFrameChangeAction();
        }
    }

    bool PrevPause = false;

    public void Update() {
        if(PrevPause != GameSettings.Instance.IsGamePaused()) {
            if(GameSettings.Instance.IsGamePaused()) {
                LeanTween.pause(gameObject);
                LeanTween.pause(SpriteToAnimate.gameObject);
                if(TargetAudioSource) {
                    TargetAudioSource.Pause();
                }
            } else {
                LeanTween.resume(gameObject);
                LeanTween.resume(SpriteToAnimate.gameObject);
                if(TargetAudioSource) {
                    TargetAudioSource.UnPause();
                }
            }
            PrevPause = GameSettings.Instance.IsGamePaused();
        }

        // Tracks the active player: the current player during a round, the speaker during end
        // round, and the last played role during intro or outro. In any other phase it is -1 and
        // the animation is resumed.
        if(PauseWhenPlayerIndexIsActivated >= 0 && GameBaseController.Instance) {
            int currentPlayerIndex = LastActivePlayer;
            if(GameBaseController.Instance.IsDuringRound()) {
                currentPlayerIndex = GameBaseController.Instance.GetCurrentPlayerIndex();
            } else if(GameBaseController.Instance.IsDuringEndRound()) {
                currentPlayerIndex = PersonController.CurrentGameSentenceSpeakPlayerIndex;
            } else if(GameBaseController.Instance.IsDuringOutro() || GameBaseController.Instance.IsDuringIntro()) {
                currentPlayerIndex = Sentence.LastPlayedRoleIndex;
            } else {
                Animator.Resume();
                currentPlayerIndex = -1;
            }

            // Pauses or resumes only when the active player changes. With the setting at 1, a
            // change from 0 to 1 pauses and a change from 1 to 0 resumes.
            if(LastActivePlayer != currentPlayerIndex) {
                if(PauseWhenPlayerIndexIsActivated == currentPlayerIndex) {
                    Animator.Pause();
                } else {
                    Animator.Resume();
                }
                LastActivePlayer = currentPlayerIndex;   
            }
        }
    }
    
    /// <summary>
    /// Starts at -1, so a first frame with no active player changes nothing.
    /// </summary>
    private int LastActivePlayer = -1;
}
