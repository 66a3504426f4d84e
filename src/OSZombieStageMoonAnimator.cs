/*
 * Toggles an object on and off at random intervals with separate on and off delay ranges, pausing
 * its timer with the game. Each frame it also mirrors the object horizontally to follow whichever
 * character is active. The active index comes from a different source in the round, end-round,
 * intro and outro phases.
 */
using UnityEngine;
using UnityEngine.UI;

public class OSZombieStageMoonAnimator : MonoBehaviour
{
    public GameObject ObjectToToggle;
    public bool DefaultActive = false;
    public float MinDelayWhenOn = 0;
    public float MaxDelayWhenOn = 0;
    public float MinDelayWhenOff = 0;
    public float MaxDelayWhenOff = 0;
    bool PrevPause = false;

    // Use this for initialization
    void Start()
    {
        if (ObjectToToggle)
            ObjectToToggle.SetActive(DefaultActive);
        PlayAnimation();
    }

    void PlayAnimation()
    {
        if (ObjectToToggle == null)
            return;

        float minDelay = MinDelayWhenOn;
        float maxDelay = MaxDelayWhenOn;
        if (!ObjectToToggle.GetActive())
        {
            minDelay = MinDelayWhenOff;
            maxDelay = MaxDelayWhenOff;
        }

        // A zero or inverted range stops the cycle in the current state.
        if (maxDelay <= 0 || maxDelay <= minDelay) // no animation
            return;

        LeanTween.delayedCall(this.gameObject, Random.Range(minDelay, maxDelay), () =>
        {
            if (ObjectToToggle != null)
            {
                ObjectToToggle.SetActive(!ObjectToToggle.GetActive());
                PlayAnimation();
            }
        });
    }

    void Update()
    {
        if (PrevPause != GameSettings.Instance.IsGamePaused())
        {
            if (GameSettings.Instance.IsGamePaused())
            {
                LeanTween.pause(this.gameObject);
            }
            else
            {
                LeanTween.resume(this.gameObject);
            }
            PrevPause = GameSettings.Instance.IsGamePaused();
        }

        // Skipped when there is no game controller instance or no object.
        if (GameBaseController.Instance && ObjectToToggle)
        {
            // Stays -1 outside the listed phases, and any index other than 0 or 1 leaves the scale
            // unchanged, so the object keeps its last facing.
            int activeCharacterIndex = -1;
            if (GameBaseController.Instance.IsDuringRound())
            {
                activeCharacterIndex = GameBaseController.Instance.GetCurrentPlayerIndex();
            }
            else if (GameBaseController.Instance.IsDuringEndRound())
            {
                activeCharacterIndex = PersonController.CurrentGameSentenceSpeakPlayerIndex;
            }
            else if (GameBaseController.Instance.IsDuringOutro() || GameBaseController.Instance.IsDuringIntro())
            {
                activeCharacterIndex = Sentence.LastPlayedRoleIndex;
            }

            // Character 0 gets scale.x -1 and character 1 gets +1; the scale is rewritten every
            // frame, not only when the index changes.
            if (activeCharacterIndex == 0)
            {
                ObjectToToggle.transform.localScale = new Vector3(-1, 1, 1);
            }else if (activeCharacterIndex == 1)
            {
                ObjectToToggle.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
