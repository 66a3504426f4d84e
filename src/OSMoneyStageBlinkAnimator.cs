/*
 * Plays random blinks over a set of sprites. Awake adds one OSSceneAnimator per SpriteRenderer
 * under BlinksContainer, inactive ones included, each using IdleClip. It hides each sprite and
 * makes it hide itself again when its clip finishes. From Start, PlayAnimation schedules a delayed
 * call that shows one random sprite, plays its clip once, and schedules the next call, forming a
 * chain. Update pauses and resumes that chain with the game pause.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class OSMoneyStageBlinkAnimator : MonoBehaviour 
{    
    public Transform BlinksContainer;
    public OSSceneAnimationClip IdleClip;

    public float MinDelay;
    public float MaxDelay;

    private List<SpriteRenderer> BlinkSpriteRenderers = new List<SpriteRenderer>();
    private List<OSSceneAnimator> Animators = new List<OSSceneAnimator>();

    void Awake() {

        // Passing true includes inactive children, so sprites already hidden in the scene still
        // get an animator.
        SpriteRenderer[] BlinkSpriteRenderersArray = BlinksContainer.GetComponentsInChildren<SpriteRenderer>(true);
        BlinkSpriteRenderers.AddRange(BlinkSpriteRenderersArray);
        foreach(SpriteRenderer blinkSpriteRenderer in BlinkSpriteRenderers) {
            OSSceneAnimator animator = gameObject.AddComponent<OSSceneAnimator>();
            animator.IdleClip = IdleClip;
            animator.SpriteToAnimate = blinkSpriteRenderer;
            // Captures this iteration's animator. Only a non-looping play reports finishing, so
            // the hide runs after PlayAnimation(true).
            animator.OnFinishAction = () => { animator.SpriteToAnimate.gameObject.SetActive(false); };
            blinkSpriteRenderer.gameObject.SetActive(false);
            Animators.Add(animator);
        }
    }

    void Start() {
        PlayAnimation();
    }

    private void PlayAnimation() {
        if(BlinkSpriteRenderers.Count > 0) {
            // Blinks need MaxDelay above zero and above MinDelay. Otherwise nothing is ever
            // scheduled.
            if(MaxDelay > 0.0f && MaxDelay > MinDelay) {
                LeanTween.delayedCall(gameObject, UnityEngine.Random.Range(MinDelay, MaxDelay), () => { 
                    // Unity's overloaded equality makes a destroyed object compare equal to null,
                    // which stops the chain after destruction.
                    if(gameObject != null && Animators.Count > 0) {
                        int index = UnityEngine.Random.Range(0, Animators.Count);
                        if(Animators[index]) {
                            Animators[index].SpriteToAnimate.gameObject.SetActive(true);
                            Animators[index].PlayAnimation(true);
                        }
                        // Rescheduling happens only inside the callback, so at most one call is
                        // pending. Because it is tied to gameObject, pausing that object holds the
                        // chain.
                        PlayAnimation();
                    }
                });
            }
        }
    }

    bool PrevPause = false;

    void Update() {
        if(PrevPause != GameSettings.Instance.IsGamePaused()) {
            if(GameSettings.Instance.IsGamePaused()) {
                LeanTween.pause(gameObject);
            } else {
                LeanTween.resume(gameObject);
            }
            PrevPause = GameSettings.Instance.IsGamePaused();
        }
    }
}
