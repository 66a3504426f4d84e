/*
 * Shows a player's comeback charge as a row of bars. Each bar has a target fill from 0 to 1 in
 * Value and a drawn fill in CurrentAnimValue that Update eases toward that target. Callers set the
 * charge with LoadComeback or SetTotalComebackLoad, which spread the total from the first bar
 * onward. They spend it with Use, which removes every whole bar. Update makes bars grow left to
 * right and drain right to left, pulses the overlay of each full bar, and drives the button text
 * from that pulse. SetInteractable gates the button on CanBeUsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComebackPanel : MonoBehaviour
{
    /// <summary>
    /// Per-bar state. DefaultBarWidth is the full width that the drawn fill fraction scales.
    /// </summary>
    [Serializable]
    public class LoadBarData
    {
        public Image BarImage;
        public Image BarAdditionalImage;

        public float Value = 0f;
        [NonSerialized] public float DefaultBarWidth;
        [NonSerialized] public float CurrentAnimValue;
        
    }

    public Button MainButton;
    Text MainButtonText;
    public bool MainButtonPermanentlyEnabled = true;
    Vector3 DefaultMainButtonTextScale = Vector3.one;

    public float BlinkingSpeed = 1.2f;
    public float BlinkingSpeedMultPerStage = 1.2f;

    Color DefaultTextColor = Color.white;
    public Sprite LoadingBarSprite;
    public Sprite LoadedBarSprite;
    public List<LoadBarData> LoadBarDataList = new List<LoadBarData>();

    public int PlayerIndex;

    void Awake()
    {
        if (!MainButtonText)
        {
            MainButtonText = MainButton.GetComponentInChildren<Text>(true);
        }

        DefaultTextColor = GameSettings.Instance.FontColorNormal;
        int barsCount = LoadBarDataList.Count;
        for (int i=0; i<barsCount; i++)
        {
            LoadBarDataList[i].Value = 0f;
            // The width must be read before UpdateBarImage, which snaps each bar to width 0
            // without animation because Value was just reset.
            LoadBarDataList[i].DefaultBarWidth = LoadBarDataList[i].BarImage.rectTransform.sizeDelta.x;
            UpdateBarImage(barIndex: i, withLerp: false, prevIsFull: true);
        }

        MainButton.onClick.AddListener(OnMainButtonClick);
    }

    public void SetPlayerIndex(int value)
    {
        PlayerIndex = value;
        // For index 1 the text is flipped horizontally and the flipped scale becomes the default,
        // so Update's pulse and reset keep the mirror.
        if(PlayerIndex == 1)
        {
            if (!MainButtonText)
            {
                MainButtonText = MainButton.GetComponentInChildren<Text>(true);
            }

            MainButtonText.transform.localScale = new Vector3(-1f, 1f, 1f);
            DefaultMainButtonTextScale = new Vector3(-1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Out-of-range indices are ignored and the fill is clamped to 0..1. Only the target changes;
    /// Update animates the width.
    /// </summary>
    public void SetBarProgress(int barIndex, float value)
    {
        if(barIndex >= 0)
        {
            if(barIndex < LoadBarDataList.Count)
            {
                LoadBarDataList[barIndex].Value = Mathf.Clamp(value, 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Moves one bar's drawn fill toward its target and resizes its image. With prevIsFull false
    /// the target becomes 0, so the bar drains. Without lerp it jumps to the target and always
    /// rewrites the width.
    /// </summary>
    void UpdateBarImage(int barIndex, bool withLerp = true, bool prevIsFull = true)
    {
        if (barIndex >= 0)
        {
            if (barIndex < LoadBarDataList.Count)
            {
                LoadBarData bar = LoadBarDataList[barIndex];
                float targetValue = bar.Value;
                if (!prevIsFull)
                {
                    targetValue = 0f;
                }

                if(bar.CurrentAnimValue != targetValue || !withLerp)
                {
                    if (withLerp)
                    {
                        // Each frame closes deltaTime*5 of the gap, for example about 8% of the
                        // remaining distance at 60 fps.
                        float newValue = Mathf.Lerp(bar.CurrentAnimValue, targetValue, Time.deltaTime * 5f);
                        // Lerp only approaches 0, so a draining bar snaps to exactly 0 once it is
                        // at 0.005 or less.
                        if(targetValue <= 0f && newValue <= 0.005f)
                        {
                            newValue = 0f;
                        }
                        bar.CurrentAnimValue = newValue;
                    }
                    else
                    {
                        bar.CurrentAnimValue = targetValue;
                    }
                    // The width is the floored fraction of the full width, for example 0.5 of 201
                    // gives 100. The height is kept.
                    bar.BarImage.rectTransform.sizeDelta = new Vector2(Mathf.Floor(bar.CurrentAnimValue * bar.DefaultBarWidth), bar.BarImage.rectTransform.sizeDelta.y);
                }
            }
        }
    }

    void OnMainButtonClick()
    {
        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log("On Comeback Click: " + name);
        }
    }

    void Update()
    {
        // True while every bar before index i is full, where full means target 1 and drawn fill at
        // least 0.98.
        bool previousIsFull = true;
        int barsCount = LoadBarDataList.Count;
        Color barColor = Color.white;
        // Stays -1 unless some bar is full. Otherwise it holds the eased alpha of the last full
        // bar, which drives the button text below.
        float mainBtnColorLerpValue = -1f;
        // The pulse gets faster with each whole unit of charge. With the defaults 1.2 and 1.2 and
        // a total of 2.3: (1.2 + 1.2*2)/4 = 0.9 cycles per second.
        float blinkingSpeed = (BlinkingSpeed + BlinkingSpeedMultPerStage * Mathf.FloorToInt(GetValue())) / 4f;
        float colorLerpValue = Mathf.Cos(Time.time * Mathf.PI * 2f * blinkingSpeed) * 0.5f + 0.5f;
        for (int i=0; i<barsCount; i++)
        {
            LoadBarData bar = LoadBarDataList[i];
            // The last bar always counts as having an empty neighbour. For other bars, the next
            // bar is empty once its drawn fill is 0.02 or less.
            bool isNextEmpty = (i + 1 >= barsCount) || (LoadBarDataList[i+1].CurrentAnimValue <= 0.02f);
            bool barUpdated = false;

            if (bar.CurrentAnimValue != bar.Value)
            {
                // A bar grows only after all earlier bars are full and shrinks only when the next
                // bar is empty.
                if ((bar.Value > bar.CurrentAnimValue && previousIsFull) || (bar.Value < bar.CurrentAnimValue && isNextEmpty))
                {
                    UpdateBarImage(barIndex: i, withLerp: true, prevIsFull: previousIsFull);
                    barUpdated = true;
                }
            }

            // A bar behind a bar that is not full is pulled toward 0, but only once its right
            // neighbour is empty.
            if (!barUpdated && !previousIsFull)
            {
                if (isNextEmpty)
                {
                    UpdateBarImage(barIndex: i, withLerp: true, prevIsFull: false);
                }
            }

            // The flag is cleared after the bar is handled, so the value that bar i sees describes
            // bars 0..i-1.
            if (bar.CurrentAnimValue < 0.98f
                || bar.Value < 1f)
            {
                previousIsFull = false;
            }

            if (LoadBarDataList[i].Value >= 1f
                && LoadBarDataList[i].CurrentAnimValue >= 0.98f)
            {
                if (!LoadBarDataList[i].BarAdditionalImage.gameObject.GetActive())
                {
                    LoadBarDataList[i].BarAdditionalImage.gameObject.SetActive(true);
                }

                barColor = LoadBarDataList[i].BarAdditionalImage.color;
                // The overlay alpha is eased toward the cosine pulse at deltaTime*25 instead of
                // being set straight to it.
                mainBtnColorLerpValue = Mathf.Lerp(barColor.a, colorLerpValue, Time.deltaTime * 25f);
                barColor.a = mainBtnColorLerpValue;
                LoadBarDataList[i].BarAdditionalImage.color = barColor;
            }
            else
            {
                if (LoadBarDataList[i].BarAdditionalImage.gameObject.GetActive())
                {
                    LoadBarDataList[i].BarAdditionalImage.gameObject.SetActive(false);
                }
            }
        }

        // With an enabled button and no full bar, the text is left as it is.
        if (mainBtnColorLerpValue >= 0f || !MainButton.interactable)
        {
            barColor = MainButtonText.color;
            if (MainButton.interactable)
            {
                // The colour moves from the normal font colour toward a fixed yellow by the square
                // of the pulse, keeping the normal alpha. The scale swings between 95% and 105% of
                // the default.
                barColor = Color.Lerp(DefaultTextColor, new Color(0.9f, 0.8f, 0f, GameSettings.Instance.FontColorNormal.a), Mathf.Pow(mainBtnColorLerpValue, 2f));
                MainButtonText.rectTransform.localScale = Vector3.Lerp(DefaultMainButtonTextScale * 0.95f, DefaultMainButtonTextScale * 1.05f, mainBtnColorLerpValue);
            }
            else
            {
                if(MainButtonText.rectTransform.localScale != DefaultMainButtonTextScale)
                {
                    MainButtonText.rectTransform.localScale = DefaultMainButtonTextScale;
                }
                barColor = GameSettings.Instance.FontColorDisabled;
            }

            if (MainButtonText.color != barColor)
            {
                MainButtonText.color = barColor;
            }
        }
    }

    /// <summary>
    /// Spends every whole bar and keeps the fraction. The floor expression is mathematically the
    /// floor of the total: for example, 2.4 becomes 0.4. Returns false with no change when less
    /// than one whole bar is loaded.
    /// </summary>
    public bool Use()
    {
        float value = GetValue();
        float greenBarValue = 1f / LoadBarDataList.Count;
        if (greenBarValue > 0f)
        {
            int fullGreenBars = Mathf.FloorToInt(value / LoadBarDataList.Count / greenBarValue);
            if (fullGreenBars > 0)
            {
                if (value >= fullGreenBars)
                {
                    SetTotalComebackLoad(value - fullGreenBars);
                    SoundManager.Instance.PlayGameSound("ComebackBarEmptying");
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Maps whole bars loaded to a strength: 0 gives WEAK, 1 MEDIOCRE, 2 or 3 STRONG. Any other
    /// count sets fail and returns WEAK. For example, 1.7 gives MEDIOCRE.
    /// </summary>
    public Atom.ComebackStrengthType GetCurrentLoadedStrength(out bool fail)
    {
        float value = GetValue();
        float greenBarValue = 1f / LoadBarDataList.Count;
        if (greenBarValue > 0f)
        {
            fail = false;
            switch (Mathf.FloorToInt(value / LoadBarDataList.Count / greenBarValue))
            {
                case 0:
                    return Atom.ComebackStrengthType.WEAK;
                case 1:
                    return Atom.ComebackStrengthType.MEDIOCRE;
                case 2:
                case 3:
                    return Atom.ComebackStrengthType.STRONG;
            }
        }

        fail = true;
        return Atom.ComebackStrengthType.WEAK;
    }

    /// <summary>
    /// Same count shifted by one: 1 gives WEAK, 2 MEDIOCRE, 3 STRONG. A count of 0 or above 3 sets
    /// fail. For example, 1.7 gives WEAK.
    /// </summary>
    public Atom.ComebackStrengthType GetMaxLoadedStrength(out bool fail)
    {
        float value = GetValue();
        float greenBarValue = 1f / LoadBarDataList.Count;
        if (greenBarValue > 0f)
        {
            fail = false;
            switch (Mathf.FloorToInt(value / LoadBarDataList.Count / greenBarValue))
            {
                case 1:
                    return Atom.ComebackStrengthType.WEAK;
                case 2:
                    return Atom.ComebackStrengthType.MEDIOCRE;
                case 3:
                    return Atom.ComebackStrengthType.STRONG;
            }
        }

        fail = true;
        return Atom.ComebackStrengthType.WEAK;
    }

    /// <summary>
    /// Sums the targets, not the drawn fills, so the result changes at once while the bars still
    /// animate.
    /// </summary>
    public float GetValue()
    {
        float value = 0f;
        int barsCount = LoadBarDataList.Count;
        for (int i = 0; i < barsCount; i++)
        {
            value += LoadBarDataList[i].Value;
        }
        return value;
    }

    public void LoadComeback(float value)
    {
        if(value >= 0f)
        {
            float prevValue = GetValue();
            SetTotalComebackLoad(prevValue + value);
        }
    }

    /// <summary>
    /// Clamps the total to 0..bar count, zeroes every bar, then fills from the first bar, each bar
    /// taking at most 1. For example, 2.4 over three bars gives 1, 1, 0.4. The filling sound plays
    /// only when the total grows.
    /// </summary>
    public void SetTotalComebackLoad(float value)
    {
        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log(name + " SetTotalComebackLoad: " + value);
        }

        int barsCount = LoadBarDataList.Count;
        value = Mathf.Clamp(value, 0f, barsCount);
        float lastValue = 0f;        
        for (int i = 0; i < barsCount; i++)
        {
            lastValue += LoadBarDataList[i].Value;
            LoadBarDataList[i].Value = 0f;
        }

        float newValue = Mathf.Clamp(value, 0f, barsCount);
        if(lastValue < newValue)
        {
            SoundManager.Instance.PlayGameSound("ComebackBarFilling");
        }

        for (int i = 0; i < barsCount; i++)
        {
            LoadBarData bar = LoadBarDataList[i];
            // Always true here because every bar was zeroed above, so each bar takes
            // min(remaining, 1).
            if (bar.Value < 1f)
            {
                float hasSpaceValue = 1f - bar.Value;
                hasSpaceValue = Mathf.Min(newValue, hasSpaceValue);

                float valueToSet = bar.Value + hasSpaceValue;
                SetBarProgress(i, valueToSet);
                newValue -= hasSpaceValue;
                if(newValue <= 0f)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Needs an AtomManager, at least one comeback entry for this player, COMEBACK among the valid
    /// next atom types, and a full first bar. Without an AtomManager the list stays null and the
    /// result is false.
    /// </summary>
    public bool CanBeUsed()
    {
        bool canBeUsed = true;

        List<Atom.AtomType> nextValidCardTypes = null;
        if (AtomManager.Instance)
        {
            nextValidCardTypes = AtomManager.Instance.GetValidNextAtomTypes(PlayerIndex);
            if (AtomManager.Instance.CurrentPlayerComebacks[PlayerIndex].Count <= 0)
            {
                canBeUsed = false;
            }
        }

        if (canBeUsed)
        {
            if (nextValidCardTypes == null || !nextValidCardTypes.Contains(Atom.AtomType.COMEBACK))
            {
                canBeUsed = false;
            }
        }

        if(canBeUsed && LoadBarDataList[0].Value < 1f)
        {
            canBeUsed = false;
        }
        
        return canBeUsed;
    }

    /// <summary>
    /// The requested state becomes false when CanBeUsed fails or MainButtonPermanentlyEnabled is
    /// off. The button is written only when the state changes.
    /// </summary>
    public void SetInteractable(bool value)
    {
        bool interactable = value;
        if (!CanBeUsed() || !MainButtonPermanentlyEnabled)
        {
            interactable = false;
        }

        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log(name + " - ComebackButton SetInteractable: " + interactable);
        }

        if (MainButton.interactable != interactable)
        {
            MainButton.interactable = interactable;
        }

    }
}
