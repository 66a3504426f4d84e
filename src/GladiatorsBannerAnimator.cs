/*
 * Shows one banner per player based on the game phase. Each frame, Update asks the
 * GameBaseController singleton which phase is running and whose turn it is, picks a BannerType,
 * and SetBannerType turns on only the BannerSet objects of that type. During play, the active
 * player gets Ouch on a fail and Kill or Slay by sentence force; in the end-round phase the player
 * whose sentence is being spoken gets Kill. Every other player gets None. Once the game is
 * finished with a winner, the winner shows Kill and all others show Die.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GladiatorsBannerAnimator : MonoBehaviour {

    [Serializable]
    public class BannerSet {
        public BannerType BannerType;
        public GameObject ActiveObject;
    }

    /// <summary>
    /// Compared with the current or speaking player index, and used to index
    /// GameBaseController.Instance.Players.
    /// </summary>
    public int PlayerIndex;

    public List<BannerSet> BannerSets = new List<BannerSet>();

    /// <summary>
    /// None is chosen when no banner should show. A BannerSet tagged None would be switched on in
    /// exactly those cases.
    /// </summary>
    public enum BannerType {
        Kill, Die, Ouch, Slay, None
    }

    public BannerType CurrentBannerType = BannerType.Kill;

    protected void Awake() {
    }

    public void Update() {
        if(GameBaseController.Instance && !GameBaseController.Instance.IsDuringIntro() && !GameBaseController.Instance.IsGameFinished() && GameBaseController.Instance.IsDuringGame()) {
            if((!GameBaseController.Instance.IsDuringEndRound() && GameBaseController.Instance.GetCurrentPlayerIndex() == PlayerIndex)
                || (GameBaseController.Instance.IsDuringEndRound() && PersonController.CurrentGameSentenceSpeakPlayerIndex == PlayerIndex)) {
                if(GameBaseController.Instance.IsDuringFail()) {
                    SetBannerType(BannerType.Ouch);
                } else {
                    if(GameBaseController.Instance.IsDuringRound()) {
                        // Compares by enum order, so MEDIUM and CRITICAL give Kill and LOW gives
                        // Slay.
                        if(GameBaseController.Instance.Players[PlayerIndex].GetPersonAnimator().GetSentenceForce() >= OSGentelmanAnimator.SentenceForce.MEDIUM) {
                            SetBannerType(BannerType.Kill);
                        } else {
                            SetBannerType(BannerType.Slay);
                        }
                    } else if(GameBaseController.Instance.IsDuringEndRound()){
                        SetBannerType(BannerType.Kill);
                        
                    } else {
                        SetBannerType(BannerType.None);
                    }
                }
            } else {
                SetBannerType(BannerType.None);
            }
        } else if(GameBaseController.Instance && GameBaseController.Instance.IsGameFinished() && GameBaseController.Instance.GetWinnerIndex() >= 0) {
            if(GameBaseController.Instance.GetWinnerIndex() != PlayerIndex) {
                SetBannerType(BannerType.Die);
            } else {
                SetBannerType(BannerType.Kill);
            }
        } else {
            SetBannerType(BannerType.None);
        }
    }

    /// <summary>
    /// Runs every frame even when the type has not changed. Every BannerSet is toggled on each
    /// call, so each entry needs an ActiveObject assigned. Several sets sharing a type all turn on
    /// together.
    /// </summary>
    private void SetBannerType(BannerType newBannerType) {
        CurrentBannerType = newBannerType;
        foreach(BannerSet set in BannerSets) {
            set.ActiveObject.SetActive(set.BannerType == CurrentBannerType);
        }
    }
}
