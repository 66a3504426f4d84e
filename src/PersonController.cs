using System;
using UnityEngine;

public class PersonController : MonoBehaviour
{
	private const string Duel = "owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match";

	public static int CurrentGameSentenceSpeakPlayerIndex;

	public int Index;
	public string VoiceOverID;
	public HandButton[] Hand;
	public ComebackPanel MyComebackPanel;
	public CardsUI CardsUI;
	public LogPanel MyLogPanel;
	public SideNotifierUIController SideNotifierUI;
	public SentenceUI SentenceUI;
	public int TotalComebacksUsed;

	public void SetLocal(bool local) { throw new NotImplementedException(Duel); }
	public void OnGameBegin(bool startsFirst, bool isLocalHuman) { throw new NotImplementedException(Duel); }
	public void OnRound(bool startsFirst, bool isLocalHuman) { throw new NotImplementedException(Duel); }
	public void OnTurn(bool myTurn, bool isLocal = true) { throw new NotImplementedException(Duel); }
	public void OnPassed(bool notify) { throw new NotImplementedException(Duel); }
	public void OnForcedPassed() { throw new NotImplementedException(Duel); }
	public void OnWin() { throw new NotImplementedException(Duel); }
	public void OnLoose() { throw new NotImplementedException(Duel); }
	public bool HasContinued() { throw new NotImplementedException(Duel); }
	public bool HasPassed() { throw new NotImplementedException(Duel); }
	public bool HasDrunkTea() { throw new NotImplementedException(Duel); }
	public void OnHitImpact() { throw new NotImplementedException(Duel); }
	public void OnHitFinished() { throw new NotImplementedException(Duel); }
	public void OnNotifyImmediateFinished() { throw new NotImplementedException(Duel); }
	public float GetCurrentHP() { throw new NotImplementedException(Duel); }
	public void SetHP(float hp, bool godMode, bool animate) { throw new NotImplementedException(Duel); }
	public bool IsDead() { throw new NotImplementedException(Duel); }
	public bool WillBeIsDead(int points) { throw new NotImplementedException(Duel); }
	public void InflictPoints(int points, IPointsInflictedListener listener) { throw new NotImplementedException(Duel); }
	public void RefreshHand() { throw new NotImplementedException(Duel); }
	public void JustComebackUsed(Atom.ComebackStrengthType strengthType, string atomID) { throw new NotImplementedException(Duel); }
	public void JustDrinkTea() { throw new NotImplementedException(Duel); }
	public void SentenceSpeak(string text) { throw new NotImplementedException(Duel); }
	public void SentenceMute() { throw new NotImplementedException(Duel); }
	public void SentenceClear() { throw new NotImplementedException(Duel); }
	public void SetActiveSentenceText(string text) { throw new NotImplementedException(Duel); }
	public OSGentelmanAnimator GetPersonAnimator() { throw new NotImplementedException(Duel); }
	public float GetTopPointsToInflict() { throw new NotImplementedException(Duel); }
	public int GetTopCombosCount() { throw new NotImplementedException(Duel); }
}
