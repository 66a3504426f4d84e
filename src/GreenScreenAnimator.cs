/*
 * Makes a screen sprite jitter, flicker and switch pictures at random. Update runs three timers. A
 * flick timer fires every MinTimeOffset–MaxTimeOffset seconds: it nudges the object by up to 0.02
 * on each axis, fades it to 0.85 alpha and sometimes hides it. A flick-duration countdown then
 * restores the position, visibility and full alpha. A frame timer calls PrepareNextFrame every
 * MinNextFrameDelay–MaxNextFrameDelay seconds, which dims toward 0.5 alpha and after 0.2 seconds
 * swaps to a different sprite picked by weight. While the game is paused, tweens on the renderer's
 * object are paused and no timer advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreenScreenAnimator : MonoBehaviour {

    [System.Serializable]
    public class FrameData {
        public Sprite FrameSprite;
        /// <summary>
        /// A relative weight, not a probability. Each weight is divided by the total weight of the
        /// candidate frames, so the values need not sum to 1.
        /// </summary>
        public float ShowPropability = 1.0f;
    }


    public List<FrameData> FrameSprites = new List<FrameData>();

    public OSSceneAnimator ScreenImageSwapAnimator;

    public string FrameChangeAudioClipName = string.Empty;

    /// <summary>
    /// Overwritten with a random delay in Awake, so this initial value is never used.
    /// </summary>
    private float NextFrameDelay = 1.0f;
    public float MinNextFrameDelay = 5.0f;
    public float MaxNextFrameDelay = 8.0f;

    public float NextFlickTimer;
    public float FlickDuration = 1.0f;
    /// <summary>
    /// Starts at 1, so the first restore of position and alpha happens about one second after
    /// start.
    /// </summary>
    private float CurrentFlickDuration = 1.0f;
    public float MinTimeOffset = 1.0f;
    public float MaxTimeOffset = 3.0f;
    /// <summary>
    /// Chance per flick of trying to hide the sprite. The range test in Update only lets about a
    /// fifth of these attempts through.
    /// </summary>
    public float DisablePropability = 0.2f;

    private SpriteRenderer MySpriteRenderer;

    void Awake() {
        // Needs a SpriteRenderer on this same object. All tweens target its gameObject, which is
        // also what the pause handling pauses.
        MySpriteRenderer = GetComponent<SpriteRenderer>();
        NextFrameDelay = Random.Range(MinNextFrameDelay, MaxNextFrameDelay);

        // Sorts highest weight first. The order only changes which interval each frame occupies in
        // the selection, not its chance.
        FrameSprites.Sort(delegate(FrameData a, FrameData b) {
            if(a.ShowPropability > b.ShowPropability) {
                return -1;
            } else if(a.ShowPropability < b.ShowPropability) {
                return 1;
            }
            return 0;
        } );
    }

    bool PrevPause = false;

    void Update() {
        // Reacts only when the pause state changes, so pause and resume are issued once per
        // transition rather than every frame.
        if(PrevPause != GameSettings.Instance.IsGamePaused()) {
            if(GameSettings.Instance.IsGamePaused()) {
                LeanTween.pause(MySpriteRenderer.gameObject);
            } else {
                LeanTween.resume(MySpriteRenderer.gameObject);
            }
            PrevPause = GameSettings.Instance.IsGamePaused();
        }
        if(PrevPause) {
            return;
        }


        if(CurrentFlickDuration > 0) {
            CurrentFlickDuration -= Time.deltaTime;
        }

        // True only on the frame the countdown drops below zero. Clamping it to 0 afterwards makes
        // the restore run once per flick.
        if(CurrentFlickDuration < 0) {
            CurrentFlickDuration = 0;
            transform.localPosition = Vector3.zero;
            MySpriteRenderer.enabled = true;
            LeanTween.alpha(MySpriteRenderer.gameObject, 1.0f, Random.Range(0.2f, 1.5f));
        }

        NextFlickTimer -= Time.deltaTime;
        if(NextFlickTimer <= 0) {
            NextFlickTimer = Random.Range(MinTimeOffset, MaxTimeOffset);
            CurrentFlickDuration = FlickDuration;

            // Each axis gets -0.02 with chance 0.33. Otherwise a second roll gives +0.02 when
            // above 0.66 (about 0.23 overall), and 0 the rest of the time (about 0.44).
            transform.localPosition = 
                new Vector3((Random.value < 0.33f) ? -0.02f : ((Random.value > 0.66f) ? 0.02f : 0.0f), (Random.value < 0.33f) ? -0.02f : ((Random.value > 0.66f) ? 0.02f : 0.0f), 0.0f);

            if(Random.value < DisablePropability) {
                // Hides only when the new wait falls in the top 20% of its range. With Min 1 and
                // Max 3 the threshold is 3 - 2 × 0.2 = 2.6, so with DisablePropability 0.2 about
                // 4% of flicks hide. The sprite comes back when the flick duration ends.
                if(NextFlickTimer >= MaxTimeOffset - (MaxTimeOffset - MinTimeOffset) * 0.2f) {
                    MySpriteRenderer.enabled = false;
                }
            }

            LeanTween.alpha(MySpriteRenderer.gameObject, 0.85f, Random.Range(0.2f, 1.5f)); 
        }

        NextFrameDelay -= Time.deltaTime;
        if(NextFrameDelay <= 0) {
            NextFrameDelay = Random.Range(MinNextFrameDelay, MaxNextFrameDelay);

            PrepareNextFrame();
        }
    }

    public void ShowGreen() {
        LeanTween.alpha(MySpriteRenderer.gameObject, 0.5f, Random.Range(0.2f, 0.4f));
    }

    public void PrepareNextFrame() {
        // An empty clip name plays no sound.
        if(FrameChangeAudioClipName.Length > 0) {
            SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, FrameChangeAudioClipName);
        }
        ShowGreen();
        // The swap waits 0.2 s so it lands while the dim to 0.5 (0.2–0.4 s) is in progress. It is
        // tied to the renderer's object, so pausing also delays it.
        LeanTween.delayedCall(MySpriteRenderer.gameObject, 0.2f, () => { 
            Sprite toSet = null;

            float percents = Random.value;
            float totalPropability = 0.0f;

            //sum propabilities
            List<FrameData> frameDataList = new List<FrameData>();
            // The sprite on screen is left out, so the same picture is not picked twice in a row.
            for(int i = 0; i < FrameSprites.Count; i++) {
                if(FrameSprites[i].FrameSprite == MySpriteRenderer.sprite) {
                    continue;
                }
                frameDataList.Add(FrameSprites[i]);
                totalPropability += FrameSprites[i].ShowPropability;
            }

            float checkPropabilityRange = 0;
            float checkPropabilityMin = 0;
            for(int i = 0; i < frameDataList.Count; i++) {
                checkPropabilityRange += frameDataList[i].ShowPropability;
                float targetPropability = checkPropabilityRange / totalPropability;
                // Cumulative intervals. Weights 3 and 1 give [0, 0.75] and [0.75, 1], so percents
                // = 0.8 picks the second. Bounds are inclusive and a later match overwrites an
                // earlier one. With no candidates, toSet stays null and the sprite is kept.
                if(percents >= checkPropabilityMin && percents <= targetPropability) {
                    toSet = frameDataList[i].FrameSprite;
                }
                checkPropabilityMin = targetPropability;
            }

            if(toSet != null) {
                MySpriteRenderer.sprite = toSet;
            }

        } );
    }
}
