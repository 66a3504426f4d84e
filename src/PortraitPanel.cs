/*
 * Drives a player portrait card. It colours its texts and frame from one of two theme sets, chosen
 * by side. If the place label still shows the checking placeholder after about three seconds, it
 * is replaced with a no-place label. The theme is applied on Start and also from OnDrawGizmos, so
 * it shows in the editor.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PortraitPanel : MonoBehaviour {

    [System.Serializable]
    public class ThemeSet {
        public Color FontColor;
        public Sprite FrameSprite;
    }

    public UnityEngine.UI.Text   PortraitName;
    public UnityEngine.UI.Image  PortraitImage;

    public UnityEngine.UI.Image  FrameImage;

    public GameObject            PortraitMultiStat;
    public UnityEngine.UI.Text   PortraitWinLoseText;
    public UnityEngine.UI.Text   PortraitAbandonedText;
    public UnityEngine.UI.Text   PortraitPlaceText;
    public UnityEngine.UI.Image  PortraitPlaceImage;

    public bool IsRightSide;

    public bool SetDefaultTheme = true;

    public ThemeSet GreenSet;
    public ThemeSet BlueSet;

    private bool WasSetUnrankedText = false;
    private float TimeOfChecking = 3;

    private void Awake() {
        PortraitPlaceText.text = ScriptLocalization.Get("OnlineMulti/CHECKING_PLACE");
    }

    private void Start() {
        UpdateTheme();
    }

    private void UpdateTheme(bool setDirties = false) {

        if (SetDefaultTheme == true) {

            // The left side uses GreenSet and the right side uses BlueSet. Each field is written
            // only when it differs, and a null frame sprite leaves the current sprite in place.
            ThemeSet themeSet = !IsRightSide ? GreenSet : BlueSet;

            if (PortraitName != null && PortraitName.color != themeSet.FontColor) {
                PortraitName.color = themeSet.FontColor;
            }

            if (PortraitWinLoseText != null && PortraitWinLoseText.color != themeSet.FontColor) {
                PortraitWinLoseText.color = themeSet.FontColor;
            }

            if (PortraitAbandonedText != null && PortraitAbandonedText.color != themeSet.FontColor) {
                PortraitAbandonedText.color = themeSet.FontColor;
            }

            if (PortraitPlaceText != null && PortraitPlaceText.color != themeSet.FontColor) {
                PortraitPlaceText.color = themeSet.FontColor;
            }

            if (FrameImage != null && themeSet.FrameSprite != null && FrameImage.sprite != themeSet.FrameSprite) {
                FrameImage.sprite = themeSet.FrameSprite;
            }
        }
    }

    void OnDrawGizmos() {
        UpdateTheme(true);
    }

    void Update() {
        // The countdown runs once. Any text other than the checking placeholder, set elsewhere
        // before it ends, is kept.
        if (WasSetUnrankedText == false) {
            // Each frame subtracts at most 1/60 s of unscaled time, so the 3 s wait spans at least
            // 180 frames and a single long frame cannot cut it short.
            TimeOfChecking -= Mathf.Clamp(Time.unscaledDeltaTime, 0, 1.0f / 60.0f);
            if (TimeOfChecking <= 0) {
                if (PortraitPlaceText.text == ScriptLocalization.Get("OnlineMulti/CHECKING_PLACE")) {
                    PortraitPlaceText.text = ScriptLocalization.Get("OnlineMulti/NO_PLACE");
                }
                WasSetUnrankedText = true;
            }
        }
    }
}
