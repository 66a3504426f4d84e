/*
 * Runs a progress dialog. Callers push a header, a label and either a fraction or byte counts
 * through UpdateProgress. LateUpdate eases the bar toward that target, animates trailing dots on
 * the label and switches the button between Cancel and Close. A known byte total adds a size
 * readout. SetFinished enables the button, and pressing it hides the panel and then runs
 * ActionOnCloseButton. Enabling or disabling the object resets all progress state.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProgressPanel : MonoBehaviour {

    public static ProgressPanel Instance = null;
    public static GameObject ObjectInstance = null;

    [HideInInspector]
    public bool IsActive;

    public Text HeaderText;
    public Text LeftLabelText;
    public Text RightLabelText;
    public Text ProgressText;
    public Scrollbar ProgressBar;
    public Button CloseButton;
    public Action ActionOnCloseButton;
    private Text CloseButtonText;

    private float CurrentDelta;

    private static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
    public long TotalBytes = -1;
    public long CurrentBytes = -1;

    private int DotsCount;
    private int LastTimeStamp;

    string CloseString = "Close";
    string CancelString = "Cancel";

    string PrevStatusName = String.Empty;

    ProgressPanel() {
        Instance = this;
    }

    private void Awake() {
        Instance = this;
        ObjectInstance = gameObject;
        // Listeners run in the order added, so the panel is already inactive, and reset by
        // OnDisable, before ActionOnCloseButton runs.
        CloseButton.onClick.AddListener(delegate {
            gameObject.SetActive(false);
        });

        CloseButton.onClick.AddListener(PerformActionOnCloseButton);
        CloseButtonText = CloseButton.GetComponentInChildren<Text>(true);

        CloseString = ScriptLocalization.Get("SteamWorkshop/CLOSE");
        CancelString = ScriptLocalization.Get("SteamWorkshop/SUBMIT_PANEL_CANCEL");
        Reset();
    }

    private void OnEnable() {
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject) {
            EventSystem.current.SetSelectedGameObject(null);
        }
        IsActive = true;
        Reset();
    }
    private void OnDisable() {
        IsActive = false;
        Reset();
    }

    private void PerformActionOnCloseButton() {
        if (ActionOnCloseButton != null) {
            ActionOnCloseButton();
        }
    }

    /// <summary>
    /// A value of -1 means no byte counts are known yet. The button shows Cancel and stays disabled
    /// until SetFinished or a caller enables it.
    /// </summary>
    public void Reset() {
        ProgressBar.value = 0;
        ProgressBar.size = 0;
        ProgressText.text = "0%";
        RightLabelText.text = string.Empty;
        CurrentDelta = 0;
        TotalBytes = -1;
         CurrentBytes = -1;
        RightLabelText.gameObject.SetActive(false);
        PrevStatusName = string.Empty;
        CloseButtonText.text = CancelString;
        SetCloseButtonInteractable(false);
    }

    void LateUpdate() {
        UpdateProgresUI();
    }

    public void SetCloseButtonInteractable(bool value) {
        if (CloseButton && CloseButton.interactable != value) {
            CloseButton.interactable = value;
            if (CloseButtonText) {
                Color tempColor = CloseButtonText.color;
                tempColor.a = value ? 1 : 0.5f;
                CloseButtonText.color = tempColor;
            }
        }
    }

    /// <summary>
    /// A negative totalDelta derives the fraction from byte counts, so 512 of 2048 bytes gives
    /// 0.25; with no positive total it clamps to 0. Negative byte arguments keep the earlier
    /// counts, so later calls may pass only the fraction.
    /// </summary>
    public void UpdateProgress(string headerString, string labelString, float totalDelta = -1.0f, long currentBytes = -1, long totalBytes = -1) {

        if (totalBytes >= 0) {
            TotalBytes = totalBytes;
        }
        if (currentBytes >= 0) {
            CurrentBytes = currentBytes;
        }

        float newDelta = totalDelta;
        if (totalDelta < 0 && TotalBytes > 0) {
            newDelta = (float)CurrentBytes / (float)TotalBytes;
        }
        newDelta = Mathf.Clamp(newDelta, 0, 1);

        // Skips all work when the label and target fraction are unchanged. An empty label never
        // takes this shortcut.
        if (labelString.Length > 0 && LeftLabelText.text == labelString && CurrentDelta == newDelta) {
            return;
        }
        CurrentDelta = Mathf.Clamp(newDelta, 0, 1);
        // Setting three dots makes the next dot tick wrap to zero, which restarts the ellipsis
        // animation.
        DotsCount = 3;
        if (headerString.Length > 0 && HeaderText.text != headerString) {
            HeaderText.text = headerString;
        }
        if (labelString.Length > 0 && LeftLabelText.text != labelString) {
            LeftLabelText.text = labelString;
        }
        string newStatusString = SizeSuffix(CurrentBytes) + " / " + SizeSuffix(TotalBytes);
        // The size readout is shown only once a positive total is known.
        if (TotalBytes <= 0) {
            if (RightLabelText.gameObject.GetActive() == true) {
                RightLabelText.gameObject.SetActive(false);
            }
        } else {
            if (RightLabelText.gameObject.GetActive() == false) {
                RightLabelText.gameObject.SetActive(true);
            }
            if (RightLabelText.text != newStatusString) {
                RightLabelText.text = newStatusString;
            }
        }
    }

    /// <summary>
    /// Without success the target fraction stays where it was, so the button becomes clickable but
    /// keeps its Cancel label.
    /// </summary>
    public void SetFinished(bool success = false, string resultString = "") {
        SetCloseButtonInteractable(true);
        RightLabelText.gameObject.SetActive(false);
        DotsCount = 3;
        LeftLabelText.text = resultString;
        if (success == true) {
            CurrentDelta = 1;
        }
    }

    /// <summary>
    /// Picks the unit from the base-1024 logarithm and prints one decimal, so 1536 gives i = 1 and
    /// "1.5 KB". A value that would round to 1000 or more moves up one unit, so 1000 KB prints as
    /// "1.0 MB" rather than four digits.
    /// </summary>
    static string SizeSuffix(Int64 value) {
        if (value < 0) { return "-" + SizeSuffix(-value); }
        if (value == 0) { return "0.0 bytes"; }

        int i = (int)Mathf.Log(value, 1024);
        decimal dValue = (decimal)value / (1L << (i * 10));
        int decimals = 1;
        if (Mathf.Round((float)dValue * 10) / 10 >= 1000) {
            i += 1;
            dValue /= 1024;
        }

        return string.Format("{0:n" + decimals + "} {1}", dValue, SizeSuffixes[i]);
    }

    public void UpdateProgresUI() {
        if (ProgressBar.size != CurrentDelta) {
            // Lerp closes a share of the remaining gap each frame, faster once the target is 1.
            // The percentage follows the eased bar size, not the target.
            ProgressBar.size = Mathf.Lerp(ProgressBar.size, CurrentDelta, Time.unscaledDeltaTime * (CurrentDelta < 1 ? 5 : 20));
            ProgressText.text = Mathf.RoundToInt(ProgressBar.size * 100) + "%";
        }
        if (LeftLabelText.text.Length > 0 && CurrentDelta < 1) {
            // Doubling Time.time and flooring it gives a value that changes every half second, so
            // the dots step twice a second while progress is unfinished.
            int tempTS = Mathf.FloorToInt(Time.time * 2.0f);
            if (LastTimeStamp != tempTS) {
                LastTimeStamp = tempTS;
                DotsCount += 1;
                string DotsString = string.Empty;
                if (DotsCount > 3) {
                    DotsCount = 0;
                }
                for (int i = 0; i < DotsCount; i++) {
                    DotsString += ".";
                }
                string newString = LeftLabelText.text.TrimEnd('.') + DotsString;
                if (LeftLabelText.text != newString) {
                    LeftLabelText.text = newString;
                }
            }
        }

        if (CurrentDelta < 1) {
            if (CloseButtonText.text != CancelString) {
                CloseButtonText.text = CancelString;
            }
        } else {
            if (CloseButtonText.text != CloseString) {
                CloseButtonText.text = CloseString;
            }
        }
    }
}
