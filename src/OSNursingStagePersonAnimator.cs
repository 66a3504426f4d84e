/*
 * Walks a character sprite between two points with a small vertical bounce, after a random delay
 * each time. Sometimes it also sends a second object along a two-stage path before the next walk.
 * PlayAnimation chains these LeanTween steps through completion callbacks. Replay then swaps the
 * end points and mirrors the sprite before starting again, so the cycle keeps repeating. Update
 * pauses and resumes both objects' tweens when the game's pause state changes.
 */
using UnityEngine;

public class OSNursingStagePersonAnimator : MonoBehaviour
{
    public GameObject GameObjectToControll;
    public Vector3 StartPos;
    public Vector3 EndPos;
    public float StartDelayOffset;
    public GameObject DieGameObjectToControll;
    public Vector3 DieStartLPos;
    public Vector3 DieStartRPos;
    public Vector3 DieMiddlePos;
    public Vector3 DieEndPos;
    public Vector3 DieRandomOffsetPosSpread;
    /// <summary>
    /// Chosen once per die run, within plus or minus the spread on x and y, so both stages of that
    /// run share the same offset.
    /// </summary>
    Vector3 DieRandomOffsetPos;
    public bool RevertPos = true;
    public bool Flip = true;
    public float MinDelay = 5;
    public float MaxDelay = 10;
    public float BounceFactor = 0.1f;
    public float BounceSpeed = 2;
    public float MinMoveTime = 6;
    public float MaxMoveTime = 8;
    public float DieSpeedStart = 1;
    public float DieSpeedEnd = 3;
    public float DiePropability = 0.2f;
    bool PrevPause = false;

    // Use this for initialization
    void Start()
    {
        // The offset applies only to the first run. setDelay reads MinDelay and MaxDelay inside
        // PlayAnimation, and both are restored right after the call.
        MinDelay += StartDelayOffset;
        MaxDelay += StartDelayOffset;
        PlayAnimation();
        MinDelay -= StartDelayOffset;
        MaxDelay -= StartDelayOffset;
    }

    private void PlayAnimation()
    {
        // Drops any tween still running on the walker so that restarts do not stack; the die
        // object is also reset to its left start.
        LeanTween.cancel(GameObjectToControll);
        if (DieGameObjectToControll)
            DieGameObjectToControll.transform.position = DieStartLPos;
        LeanTween.value(GameObjectToControll, (value) =>
        {
            if (GameObjectToControll != null)
            {
                Vector3 offsetPos = Vector3.zero;
                if (BounceFactor > 0 && BounceSpeed > 0)
                {
                    // Adds between 0 and BounceFactor upward, with BounceSpeed full bounces per
                    // walk. Example: BounceSpeed 2 at value 0.25 gives cos(π) = -1, an offset of 0
                    // and the low point; at value 0 or 0.5 the offset is the full factor.
                    offsetPos.y = BounceFactor * (0.5f + 0.5f * Mathf.Cos(2.0f * Mathf.PI * value * BounceSpeed));
                }
                GameObjectToControll.transform.position = Vector3.Lerp(StartPos, EndPos, value) + offsetPos;
            }
        }, 0, 1, Random.Range(MinMoveTime, MaxMoveTime)).setOnComplete(() =>
        {

            // With DiePropability 0.2, about one walk in five triggers the die path.
            if (DieGameObjectToControll && Random.value < DiePropability)
            {
                DieRandomOffsetPos.x = DieRandomOffsetPosSpread.x * (2 * Random.value - 1);
                DieRandomOffsetPos.y = DieRandomOffsetPosSpread.y * (2 * Random.value - 1);
                LeanTween.value(DieGameObjectToControll, (valueStart) =>
                {
                    if (DieGameObjectToControll != null)
                    {
                        Vector3 posStart = DieStartLPos;
                        Vector3 diffVecR = DieStartRPos - EndPos;
                        Vector3 diffVecL = DieStartLPos - EndPos;
                        // The die path starts from whichever die start point lies nearer the
                        // walk's end point.
                        if (diffVecR.magnitude < diffVecL.magnitude)
                            posStart = DieStartRPos;
                        DieGameObjectToControll.transform.position = Vector3.Lerp(posStart, DieMiddlePos, valueStart) + DieRandomOffsetPos;
                    }
                }, 0, 1, DieSpeedStart).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
                {
                    if (DieGameObjectToControll != null)
                    {
                        LeanTween.value(DieGameObjectToControll, (valueEnd) =>
                        {
                            if (DieGameObjectToControll != null)
                            {
                                DieGameObjectToControll.transform.position = Vector3.Lerp(DieMiddlePos, DieEndPos, valueEnd) + DieRandomOffsetPos;
                            }
                        }, 0, 1, DieSpeedEnd).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
                        {
                            Replay();
                        });
                    }
                });
            }
            else
            {
                Replay();
            }
        }).setDelay(Random.Range(MinDelay, MaxDelay));
    }

    /// <summary>
    /// Swapping StartPos and EndPos makes the next walk return to where this one began, and
    /// flipping scale.x mirrors the sprite to face the new direction.
    /// </summary>
    void Replay()
    {
        if (RevertPos)
        {
            Vector3 tmp = EndPos;
            EndPos = StartPos;
            StartPos = tmp;
            PlayAnimation();
        }
        if (Flip)
        {
            Vector3 scale = GameObjectToControll.transform.localScale;
            scale.x = scale.x * -1;
            GameObjectToControll.transform.localScale = scale;
        }
        PlayAnimation();
    }

    void Update()
    {
        // Acts only when the pause flag changes, so the tweens are paused or resumed once per
        // switch rather than every frame.
        if (PrevPause != GameSettings.Instance.IsGamePaused())
        {
            if (GameSettings.Instance.IsGamePaused())
            {
                LeanTween.pause(GameObjectToControll);
                LeanTween.pause(DieGameObjectToControll);
            }
            else
            {
                LeanTween.resume(GameObjectToControll);
                LeanTween.resume(DieGameObjectToControll);
            }
            PrevPause = GameSettings.Instance.IsGamePaused();
        }
    }
}
