/*
 * Slides the train sprite from x -10 to 10 over RideTime, restarts from -10 and plays its audio at
 * the end of every lap. Update pauses and resumes that tween with the game.
 */
using UnityEngine;

public class OSWestStageTrainAnimator : OSSceneAnimator, OSIAnimationController
{
    public float RideTime = 40;

    protected override void Initialize()
    {
        base.Initialize();
        Animator.Controller = this;

        // setOnCompleteOnRepeat makes the completion callback fire on every loop, and setLoopClamp
        // jumps back to the start value instead of reversing.
        LeanTween.value(SpriteToAnimate.gameObject, (value) =>
        {
            if (SpriteToAnimate)
            {
                Vector3 pos = SpriteToAnimate.gameObject.transform.localPosition;
                pos.x = value;
                SpriteToAnimate.gameObject.transform.localPosition = pos;
            }
        }, -10, 10, RideTime).setOnComplete(()=>{
            PlayAudio();
        }).setOnCompleteOnRepeat(true).setLoopClamp();
    }
    /// <summary>
    /// This class's own copy of the last pause state, used only by this Update.
    /// </summary>
    bool ThisPrevPause = false;
    public void OnAnimationFinished(string animationName)
    {
        base.OnAnimationFinished(animationName);
    }

    public new void Update()
    {
        base.Update();
        if (ThisPrevPause != GameSettings.Instance.IsGamePaused())
        {
            if (GameSettings.Instance.IsGamePaused())
            {
                LeanTween.pause(SpriteToAnimate.gameObject);
            }
            else
            {
                LeanTween.resume(SpriteToAnimate.gameObject);
            }
            ThisPrevPause = GameSettings.Instance.IsGamePaused();
        }
    }
}
