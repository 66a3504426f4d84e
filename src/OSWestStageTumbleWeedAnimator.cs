/*
 * Rolls a tumbleweed across the scene using two tweens. One bounces the sprite up and down while
 * its shadow fades in step; the other moves the target horizontally at a speed tied to the bounce
 * height. After each crossing it waits 17 to 47 seconds and restarts. Update pauses all three
 * tweened objects with the game.
 */
using UnityEngine;

public class OSWestStageTumbleWeedAnimator : OSSceneAnimator, OSIAnimationController
{
    public GameObject TargetObject;
    public SpriteRenderer TargetShadow;

    protected override void Initialize()
    {
        base.Initialize();
        Animator.Controller = this;
        PlayAnimation();
    }

    void PlayAnimation()
    {
        // Cancelling both tweens first keeps the endless ping-pong bounce from stacking when the
        // cycle restarts.
        LeanTween.cancel(TargetObject);
        LeanTween.cancel(SpriteToAnimate.gameObject);
        Vector3 pos = TargetObject.transform.localPosition;
        pos.x = -10;
        TargetObject.transform.localPosition = pos;

        LeanTween.value(SpriteToAnimate.gameObject, (value) =>
        {
            if (SpriteToAnimate)
            {
                Vector3 spritePos = SpriteToAnimate.gameObject.transform.localPosition;
                spritePos.y = value;
                SpriteToAnimate.gameObject.transform.localPosition = spritePos;
                Color color = TargetShadow.color;
                // The shadow is darker on the ground: y 0 gives alpha 0.6 and y 0.5 gives 0.4.
                color.a = 0.2f + (1 - value) * 0.4f;
                TargetShadow.color = color;
            }
        }, 0, 0.5f, 1.0f).setEase(LeanTweenType.easeInBounce).setLoopPingPong();
        LeanTween.value(TargetObject, (value) =>
        {
            if (TargetObject)
            {
                Vector3 targetFinalPos = TargetObject.transform.localPosition;
                targetFinalPos.x = value;
                // Eases toward the tweened x instead of jumping to it, and moves faster while
                // airborne. At y 0.5 and a 0.016 s frame, t is 0.016 × 7 ≈ 0.11.
                TargetObject.transform.localPosition = Vector3.Lerp(TargetObject.gameObject.transform.localPosition, targetFinalPos, Time.deltaTime * (4.0f + 6.0f * SpriteToAnimate.gameObject.transform.localPosition.y));
            }
        }, -10, 10, Random.Range(10, 14)).setOnComplete(()=> {
            LeanTween.delayedCall(this.gameObject, Random.Range(17, 48), PlayAnimation);
        });
    }

    public void OnAnimationFinished(string animationName)
    {
    }

    bool ThisPrevPause = false;
    /// <summary>
    /// Also pauses this.gameObject, which holds the restart delay timer.
    /// </summary>
    public new void Update()
    {
        base.Update();
        if (ThisPrevPause != GameSettings.Instance.IsGamePaused())
        {
            if (GameSettings.Instance.IsGamePaused())
            {
                LeanTween.pause(this.gameObject);
                LeanTween.pause(TargetObject);
                LeanTween.pause(SpriteToAnimate.gameObject);
            }
            else
            {
                LeanTween.resume(this.gameObject);
                LeanTween.resume(TargetObject);
                LeanTween.resume(SpriteToAnimate.gameObject);
            }
            ThisPrevPause = GameSettings.Instance.IsGamePaused();
        }
    }
}
