/*
 * Plays frame-by-frame sprite clips on either a SpriteRenderer or a UI Image. Play or PlayLoop
 * selects a clip by name and shows frame 0 at once. UpdateAnimation then counts down a per-frame
 * delay scaled by AnimationSpeed and advances one frame each time it runs out. On each advance it
 * notifies Controller and sends any message registered for that frame to Context. At the clip's
 * end it either wraps around or stops and reports completion. Individual frames can be randomly
 * replaced by an alternate sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OSAnimator {
    public Sprite Portrait;
    public Sprite Shadow;
    /// <summary>
    /// Dictionary.Add throws on a duplicate name, and PlayClip throws for a name that was never
    /// added.
    /// </summary>
    public Dictionary<string, OSAnimationClip> Clips = new Dictionary<string, OSAnimationClip>();
    private OSAnimationClip CurrentClip;
    private int CurrentFrame;
    private float DelayBetweenFrames = 1.0f;
    private float DelayBetweenFramesCounter = 0f;
    private float AnimationSpeed = 1.0f;
    private bool Looping;
    private bool Playing;

    public GameObject Context;

    /// <summary>
    /// Selects which target gets the frames. Whichever of SetSpriteRenderer and SetImage was called
    /// last wins.
    /// </summary>
    private bool AnimateSprite;
    private SpriteRenderer SpriteRendererToAnimate;
    private Image ImageToAnimate;

    public OSIAnimationController Controller;

    public OSAnimationClip GetCurrentClip() {
        return CurrentClip;
    }

    public void SetSpriteRenderer(SpriteRenderer spriteRenderer) {
        AnimateSprite = true;
        SpriteRendererToAnimate = spriteRenderer;
    }

    public void SetImage(Image image) {
        AnimateSprite = false;
        ImageToAnimate = image;
    }

    public void AddClip(string name, OSAnimationClip clip) {
        Clips.Add(name, clip);
    }

    public void UpdateAnimation() {
        // CurrentClip is used without a null check here, so a clip must have been played before
        // the first update.
        if(!CurrentClip.HasFrames() || !Playing) {
            return;
        }

        DelayBetweenFramesCounter -= Time.deltaTime * AnimationSpeed;
        if(DelayBetweenFramesCounter <= 0) {
            CurrentFrame++;

            if(Controller != null && CurrentClip != null) {
                Controller.OnFrameChange(CurrentClip.GetName());
            }

            // Evaluated before CheckEvent, so an event keyed at Frames.Length still fires at the
            // end. With 4 frames, the counter reaches 4 after frame 3, the key-4 message is sent,
            // and then a looping clip resets to 0. Frame 0's event is sent only by PlayClip, not
            // on wrap.
            bool clipEnded = CurrentFrame == CurrentClip.Frames.Length;
            CheckEvent();

            if(clipEnded) {
                if(Looping) {
                    CurrentFrame = 0;
                } else {
                    // Returns before drawing, so the last frame stays on screen.
                    Playing = false;    
                    if(Controller != null && CurrentClip != null) {
                        Controller.OnAnimationFinished(CurrentClip.GetName());
                    }
                    return;
                }
                
            }

            if(AnimateSprite) {
                if(SpriteRendererToAnimate) {
                    SpriteRendererToAnimate.sprite = GetCurrentFrame(CurrentFrame);
                }
            } else {
                if(ImageToAnimate) {
                    ImageToAnimate.sprite = GetCurrentFrame(CurrentFrame);
                    ImageToAnimate.SetNativeSize();
                }
            }

            // Adds rather than assigns, so leftover time carries into the next frame. Even so, at
            // most one frame advances per call.
            DelayBetweenFramesCounter += DelayBetweenFrames;

        }
    }

    private void CheckEvent() {
        if(CurrentClip.ToInvoke.ContainsKey(CurrentFrame)) {
            if(GameSettings.Instance.ShowOtherLogs) {
                Debug.Log("invoking " + CurrentClip.ToInvoke[CurrentFrame]);
            }
            if(Context) {
                Context.SendMessage(CurrentClip.ToInvoke[CurrentFrame], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private Sprite GetCurrentFrame(int frame) {
        if(CurrentClip.ToReplace.ContainsKey(frame)) {
            OSAnimationClip.RandomFrame random = CurrentClip.ToReplace[frame];
            // Chance is in tenths, because Range(0, 10) yields 0–9. Chance 3 swaps the sprite 30%
            // of the time, and 10 or more always swaps it.
            int spriteNumber = Random.Range(0, 10);
            if(spriteNumber < random.Chance) {
                return random.Sprite;
            }
        }
        return CurrentClip.Frames[frame];
    }

    public void Play(string animationName) {
        PlayClip(animationName, false);
    }

    public void PlayLoop(string animationName) {
        PlayClip(animationName, true);
    }

    private void PlayClip(string animationName, bool looping) {
        Looping = looping;
        CurrentClip = Clips[animationName];
        CurrentFrame = 0;
        // A frame rate of 24 gives about 0.0417 s per frame. The first advance comes one full
        // delay after frame 0 is shown.
        DelayBetweenFrames = 1.0f / CurrentClip.GetFrameRate();
        DelayBetweenFramesCounter = DelayBetweenFrames;
        
        if(AnimateSprite) {
            // Unlike the Image branch, the SpriteRenderer branch has no null check, so a renderer
            // must be set.
            SpriteRendererToAnimate.sprite = GetCurrentFrame(0);
        } else {
            if(ImageToAnimate) {
                ImageToAnimate.sprite = GetCurrentFrame(0);
                ImageToAnimate.SetNativeSize();
            }
        }

        CheckEvent();
        Playing = true;
    }

    public void Pause() {
        Playing = false;
    }

    public void Resume() {
        if(CurrentClip != null) {
            Playing = true;
        }
    }

    private void StartAnimatorCoroutine() {
    }

    /// <summary>
    /// Leaves a stopped state with zero delay while keeping CurrentClip and CurrentFrame, so Resume
    /// can restart from there.
    /// </summary>
    private void StopAnimatorCoroutine() {
        Playing = false;
        Looping = false;
        DelayBetweenFrames = 0.0f;
        DelayBetweenFramesCounter = 0.0f;
    }
}
