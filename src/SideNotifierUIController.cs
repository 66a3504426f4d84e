/*
 * Hands out pooled SideNotifierUI objects and animates two panels: a vulnerability/fail panel that
 * widens and narrows, and a waiting panel that slides along x. Notify and NotifyPermanent take the
 * first free notifier from the list and NotifierReady puts it back. Panel width tweens feed a 0..1
 * factor into OnVulnerabilityUpdate, which blends CurrentWidth toward DesiredWidth, so both must
 * be set before each tween starts. ShowingVulnerability blocks overlapping vulnerability notices
 * until OnVulnerabilityHidden clears it. NotifyFail computes penalty points, shows them, and
 * HidePoints later passes them to the stored Fail.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SideNotifierUIController : MonoBehaviour
{
    public Image VulnerabilitiesNotifier;
    public AnimationCurve VulnerabilityCurve;

    public Sprite VulnerabilityFingerDown;
    public Sprite VulnerabilityFist;

    public Text VulnerabilityPoints;
    private Vector2 VulnerabilityPointsPosition;

    private Color VulnerabilityPointsColor;

    private float VulnerabilityMaxWidth = 300f;
    private float VulnerabilityMinWidth = 120f;

    public Image WaitingNotifier;
    public Text WaitingNotifierText;
    private float WaitingMaxWidth = 250f;
    private float WaitingMinWidth = 100f;
    private float WaitingShownOffset = -100f;
    private float WaitingHiddenOffset = -155f;

    private Fail Fail;
    public Text VulnerabilitiesNotifierText;
    private float CurrentWidth;
    private float DesiredWidth;

    private float WaitingCurrentWidth;
    private float WaitingDesiredWidth;

    private bool ShowingVulnerability;

    public int CurrentFailsCount;
    private int CurrentFailPoints;

    public List<SideNotifierUI> Notifiers = new List<SideNotifierUI>();

    public bool WasSomeFail;

    void Start()
    {
        // Minimum widths never drop below the panels' authored widths.
        VulnerabilityMinWidth = Mathf.Max(VulnerabilityMinWidth, VulnerabilitiesNotifier.rectTransform.sizeDelta.x);
        WaitingMinWidth = Mathf.Max(WaitingMinWidth, WaitingNotifier.rectTransform.sizeDelta.x);
        for (int i = 0; i < this.Notifiers.Count; i++)
        {
            // Each notifier learns its list position so it can return to that slot.
            this.Notifiers[i].Setup(this, i);
        }

        this.VulnerabilityPointsPosition = VulnerabilityPoints.rectTransform.anchoredPosition;
        this.VulnerabilityPointsColor = this.VulnerabilityPoints.color;
        // The points text starts invisible; this zero-alpha colour is also what
        // OnVulnerabilityHidden restores.
        this.VulnerabilityPointsColor.a = 0f;
        this.VulnerabilityPoints.color = this.VulnerabilityPointsColor;
    }

    void Update()
    {

    }

    public void Notify(string text)
    {
        if (this.Notifiers.Count > 0)
        {
            SideNotifierUI my = this.Notifiers[0];
            // Removing it marks it busy; with none left an error is logged and nothing is shown.
            this.Notifiers.RemoveAt(0);
            my.Notify(text);
        }
        else
        {
            Debug.LogError("Not enough notifiers...");
        }
    }

    public SideNotifierUI NotifyCombo(Atom atom, int value)
    {
        // The returned notifier, or null if the pool is empty, lets the caller update or fade the
        // combo later.
        return NotifyPermanent(atom, value);
    }

    private SideNotifierUI NotifyPermanent(Atom atom, int value)
    {
        if (this.Notifiers.Count > 0)
        {
            SideNotifierUI my = this.Notifiers[0];
            this.Notifiers.RemoveAt(0);
            my.NotifyPermanent(atom, value);
            return my;
        }
        else
        {
            Debug.LogError("Not enough notifiers...");
            return null;
        }
    }

    public void NotifierReady(SideNotifierUI notifier, int index)
    {
        // The index is clamped: for example, index 3 with one notifier in the list inserts at
        // position 1, the end.
        this.Notifiers.Insert(Mathf.Min(index, this.Notifiers.Count), notifier);
    }

    public void NotifyVulnerability(string text)
    {
        // A request arriving while one is on screen is dropped rather than queued.
        if (this.ShowingVulnerability)
        {
            return;
        }
        this.ShowingVulnerability = true;
        this.CurrentWidth = VulnerabilitiesNotifier.rectTransform.sizeDelta.x;
        this.DesiredWidth = VulnerabilityMaxWidth;
        this.VulnerabilitiesNotifierText.text = text;
        // Widens to the maximum over half a second shaped by the curve, then starts hiding after
        // two seconds.
        var descriptor = LeanTween.value(gameObject, OnVulnerabilityUpdate, 0f, 1f, 0.5f).setOnComplete(() => { this.HideVulnerability(2); }).setEase(this.VulnerabilityCurve);

        SoundManager.Instance.PlayVulnerability();
    }

    public void HideVulnerability(int timeOffset)
    {
        // Shows the finger-down sprite at once; after timeOffset seconds it switches to the fist
        // and shrinks from the width captured here to the minimum.
        this.VulnerabilitiesNotifier.sprite = VulnerabilityFingerDown;
        this.CurrentWidth = VulnerabilitiesNotifier.rectTransform.sizeDelta.x;
        this.DesiredWidth = VulnerabilityMinWidth;
        LeanTween.delayedCall(timeOffset, () =>
            {
                this.VulnerabilitiesNotifier.sprite = VulnerabilityFist;
                var descriptor =  LeanTween.value(gameObject, OnVulnerabilityUpdate, 0f, 1f, 0.5f).setOnComplete(OnVulnerabilityHidden);
            });
    }

    private void OnVulnerabilityUpdate(float factor)
    {
        // Linear blend: from 120 toward 300 at factor 0.5 gives 210.
        this.VulnerabilitiesNotifier.rectTransform.SetSizeWithCurrentAnchors(
            RectTransform.Axis.Horizontal,
            this.CurrentWidth + (this.DesiredWidth - this.CurrentWidth)*factor);
    }

    public void NotifyFail(string text, Fail fail)
    {
        this.Fail = fail;
        this.WasSomeFail = true;
        CurrentWidth = VulnerabilitiesNotifier.rectTransform.sizeDelta.x;
        this.DesiredWidth = this.VulnerabilityMaxWidth;
        this.VulnerabilitiesNotifierText.text = text;
        // Fail count 0 or 1 gives the base points; otherwise base times multiplier to the power
        // count-1, so base 100, multiplier 1.5 and count 3 give 225, with the int cast truncating
        // fractions.
        if (this.CurrentFailsCount <= 1)
        {
            this.CurrentFailPoints = GameSettings.Instance.FailPoints;
        }
        else
        {
            this.CurrentFailPoints = (int)(GameSettings.Instance.FailPoints * Mathf.Pow(GameSettings.Instance.FailPointsMultiplierEveryNextFail, CurrentFailsCount - 1));
        }

        this.VulnerabilityPoints.text = this.CurrentFailPoints.ToString();
        // The factor stops at 0.9, so width reaches 90% of the way, e.g. 120 toward 300 ends at
        // 282. This path does not check or set ShowingVulnerability.
        LeanTween.value(gameObject, OnVulnerabilityUpdate, 0f, 0.9f, 0.5f).setOnComplete(() =>
        {
            this.HideVulnerability(1);
            LeanTween.delayedCall(0.5f, this.HidePoints);
        }).setEase(this.VulnerabilityCurve);

        var descriptor = LeanTween.alphaText(VulnerabilityPoints.rectTransform, 1f, 0.1f);

    }

    private void HidePoints()
    {
        // Applies the points computed in NotifyFail to the Fail passed there, then floats the
        // number up to local y 125 while fading it; OnVulnerabilityHidden restores both.
        this.Fail.OnInflicting(this.CurrentFailPoints);
        WasSomeFail = false;
        LeanTween.moveLocalY(VulnerabilityPoints.gameObject, 125f, 0.1f);
        LeanTween.alphaText(VulnerabilityPoints.rectTransform, 0f, 0.1f);

        SoundManager.Instance.PlayPoints();
    }

    private void OnVulnerabilityHidden()
    {
        this.ShowingVulnerability = false;
        this.VulnerabilityPoints.rectTransform.anchoredPosition = this.VulnerabilityPointsPosition;
        this.VulnerabilityPoints.color = this.VulnerabilityPointsColor;
    }

    public void NotifyWaiting(string text)
    {
        WaitingCurrentWidth = this.WaitingNotifier.rectTransform.sizeDelta.x;
        WaitingDesiredWidth = this.WaitingMaxWidth;
        WaitingNotifierText.text = text;
		// The panel slides to x -100 to show and -155 to hide, eased by the vulnerability curve.
		LeanTween.moveX(this.WaitingNotifier.rectTransform, WaitingShownOffset, 0.5f).setEase(VulnerabilityCurve);
    }

    public void HideWaiting()
    {
        WaitingCurrentWidth = this.WaitingNotifier.rectTransform.sizeDelta.x;
        WaitingDesiredWidth = WaitingMinWidth;
        LeanTween.moveX(this.WaitingNotifier.rectTransform, WaitingHiddenOffset, 0.5f).setEase(VulnerabilityCurve);
    }
}
