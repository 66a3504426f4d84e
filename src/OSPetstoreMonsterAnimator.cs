/*
 * Plays a smile clip at random intervals, then returns to the looping idle clip after each smile
 * and schedules the next.
 */
using UnityEngine;

public class OSPetstoreMonsterAnimator : OSSceneAnimator, OSIAnimationController
{
    public OSSceneAnimationClip SmileClip;

    protected override void Initialize()
    {
        base.Initialize();
        Animator.Controller = this;
        Animator.AddClip(SmileClip.name, SmileClip.GetClip());
        SetRandomSmile();
    }

    void SetRandomSmile()
    {
        // The integer overload excludes the upper bound, so the waits are 5 to 9 whole seconds.
        LeanTween.delayedCall(gameObject, Random.Range(5, 10), () =>
        {
            Animator.Play(SmileClip.name);
        });
    }

    public void OnAnimationFinished(string animationName)
    {
        if (animationName == SmileClip.name)
        {
            Animator.PlayLoop(IdleClip.name);
            SetRandomSmile();
        }
    }
}
