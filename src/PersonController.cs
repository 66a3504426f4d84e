using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// One gentleman on the stage: his animation, health, hand, comeback panel and cards, sentence bubble and speech.
public class PersonController : MonoBehaviour, IPointsInflictedListener, IAudioClipListener
{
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

	public OSGentelmanAnimator Animator;
	public Image GentelmanImage;
	public Text NameText;
	public Text HPText;

	private float HP;
	private bool Local;
	private bool Passed;
	private bool Finished;
	private bool DrankTea;
	private bool HandUsed;
	private bool ComebackUsed;
	private int Points;
	private float TopPointsToInflict;
	private int TopCombosCount;
	private int SpokenAtomIndex;
	private Dictionary<string, int> Combos = new Dictionary<string, int>();
	private List<SideNotifierUI> ShownCombos = new List<SideNotifierUI>();

	// Who he is, from the gentlemen's table.
	public void Setup(string gentelmanId)
	{
		Google2u.GentelmenListRow desc = GentelmenListManager.GetGentelmanDesc(gentelmanId);
		VoiceOverID = desc._VO_ID;
		NameText.text = desc._Name;
		Animator.Initialize(desc._AnimationScheme, new GentelmanSpritesheet(desc._Spritesheet, desc._SpritesheetOffsetX, desc._SpritesheetOffsetY), GentelmanImage);
		SentenceUI.SetText(string.Empty);
	}

	public OSGentelmanAnimator GetPersonAnimator()
	{
		return Animator;
	}

	public void SetLocal(bool local)
	{
		Local = local;
	}

	public void OnGameBegin(bool startsFirst, bool isLocalHuman)
	{
		TotalComebacksUsed = 0;
		TopPointsToInflict = 0f;
		TopCombosCount = 0;
		MyComebackPanel.SetPlayerIndex(Index);
		OnRound(startsFirst, isLocalHuman);
	}

	public void OnRound(bool startsFirst, bool isLocalHuman)
	{
		Local = isLocalHuman;
		Passed = Finished = DrankTea = HandUsed = ComebackUsed = false;
		CardsUI.OnRound();
		OnTurn(startsFirst, isLocalHuman);
	}

	public void OnTurn(bool myTurn, bool isLocal = true)
	{
		CardsUI.OnTurn(myTurn, isLocal, DrankTea, HandUsed, ComebackUsed);
		foreach (HandButton button in Hand)
		{
			button.interactable = button.interactable && !button.Used;
		}
		if (myTurn)
		{
			Animator.OnThinking();
		}
		else
		{
			Animator.OnStopThinking();
		}
	}

	// The pass button asks the match; the match shows the pass.
	public void OnPassed(bool notify)
	{
		if (notify)
		{
			GameBaseController.Instance.OnPassed(Index);
			return;
		}
		Passed = true;
		CardsUI.SetInteractable(false);
	}

	// A finisher or a comeback has ended his sentence.
	public void OnForcedPassed()
	{
		Finished = true;
		OnPassed(false);
	}

	public bool HasPassed() { return Passed; }

	// Passed before his sentence had an end: it goes on.
	public bool HasContinued() { return Passed && !Finished; }

	public bool HasDrunkTea() { return DrankTea; }

	public void OnWin()
	{
		Animator.OnWin();
		CardsUI.SetInteractable(false);
	}

	public void OnLoose()
	{
		Animator.OnLoose();
		CardsUI.SetInteractable(false);
	}

	// HEALTH

	public float GetCurrentHP() { return HP; }

	public void SetHP(float hp, bool godMode, bool animate)
	{
		HP = hp;
		HPText.text = Mathf.CeilToInt(HP).ToString();
	}

	public bool IsDead() { return HP <= 0f; }

	public bool WillBeIsDead(int points) { return HP - points <= 0f; }

	// Points taken off his health; the listener hears of it when the bar has moved.
	public void InflictPoints(int points, IPointsInflictedListener listener)
	{
		SetHP(Mathf.Max(0f, HP - points), false, true);
		VOPlayer.Instance.Play(VOManager.Instance.GetSpecialClip(VoiceOverID, IsDead() ? "FALL" : points > GameSettings.Instance.MediumHitThreshold ? "PAIN_BIG" : "PAIN_SMALL"), null, Index, 2f);
		if (!IsDead() && HP <= GameSettings.Instance.NearDeathThreshold)
		{
			Animator.OnNearLoose();
		}
		LeanTween.delayedCall(gameObject, 0.25f, listener.OnPointsInflicted);
	}

	// HAND AND CARDS

	public void OnHandButton(int index)
	{
		bool correct = GameBaseController.Instance.OnHandButton(index);
		Hand[index].OnUsed(correct);
		if (correct)
		{
			HandUsed = true;
			CardsUI.OnHandUsed(DrankTea);
		}
	}

	// His strongest loaded comeback that he has, and the bars it took.
	public void OnComebackButton()
	{
		bool fail;
		Atom.ComebackStrengthType strengthType = MyComebackPanel.GetMaxLoadedStrength(out fail);
		while (strengthType > Atom.ComebackStrengthType.WEAK && !AtomManager.Instance.GetComeback(Index, strengthType))
		{
			strengthType--;
		}
		Atom comeback = GameBaseController.Instance.OnComebackButton(strengthType, AtomManager.Instance.GetComeback(Index, strengthType));
		if (comeback)
		{
			MyComebackPanel.Use();
			JustComebackUsed(strengthType, comeback.ID);
		}
	}

	public void OnTeaButton()
	{
		GameBaseController.Instance.OnTeaDrinking();
	}

	// A new hand, shown only to a local player.
	public void RefreshHand()
	{
		bool plural = AtomManager.Instance.ShouldNextEnderBePlural(Index);
		for (int i = 0; i < Hand.Length; i++)
		{
			bool dealt = i < AtomManager.Instance.CurrentPlayerHands[Index].Count;
			Hand[i].gameObject.SetActive(dealt);
			if (dealt)
			{
				Hand[i].SetAtom(AtomManager.Instance.CurrentPlayerHands[Index][i], Local, plural, plural);
			}
		}
	}

	public void RefreshHandLabels(bool plural)
	{
		foreach (HandButton button in Hand)
		{
			if (!button.Used && button.AtomHolder.Atom)
			{
				button.SetAtom(button.AtomHolder.Atom, Local, plural, plural);
			}
		}
	}

	public void JustComebackUsed(Atom.ComebackStrengthType strengthType, string atomID)
	{
		TotalComebacksUsed++;
		ComebackUsed = true;
		Animator.OnComebackObject(strengthType);
	}

	public void JustDrinkTea()
	{
		DrankTea = true;
		Animator.OnTea();
		CardsUI.OnDrinkTea(Local);
		// The new hand is his to pick from in this turn, or to pass.
		CardsUI.SetHandInteractable(Local);
		CardsUI.EnableFinish(Local);
		SoundManager.Instance.PlayDrinkingTea();
	}

	// SPEECH

	public void SentenceSpeak(string text)
	{
		SentenceUI.SetText(text);
		SentenceUI.SetSpeaking(true, true, false, true);
		Animator.OnTalk(OSGentelmanAnimator.SentenceForce.LOW);
	}

	public void SentenceMute()
	{
		SentenceUI.SetSpeaking(false);
		Animator.OnStopTalking();
	}

	public void SentenceClear()
	{
		SentenceUI.SetText(string.Empty);
		SentenceUI.Clear();
	}

	public void SetActiveSentenceText(string text)
	{
		SentenceUI.SetText(text);
	}

	// At the end of the round he says his sentence, atom by atom, then it hits the other for its points.
	public void SpeakGameSentence()
	{
		Combos.Clear();
		Points = Mathf.CeilToInt(AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(Index, Combos));
		TopPointsToInflict = Mathf.Max(TopPointsToInflict, Points);
		TopCombosCount = Mathf.Max(TopCombosCount, Combos.Count);
		if (AtomManager.Instance.CurrentSentences[Index].Atoms.Count == 0)
		{
			GameBaseController.Instance.OnGameSentenceFinished(Index);
			return;
		}
		SentenceUI.SetSpeaking(true, true, false, true);
		Animator.OnTalk(GetForce());
		SpokenAtomIndex = -1;
		OnAudioClipFinished();
	}

	public void OnAudioClipFinished()
	{
		AtomManager.Sentence sentence = AtomManager.Instance.CurrentSentences[Index];
		SpokenAtomIndex++;
		if (SpokenAtomIndex < sentence.Atoms.Count)
		{
			VOPlayer.Instance.Play(GetClip(sentence, SpokenAtomIndex), this, Index, 5f);
			return;
		}
		SentenceUI.SetSpeaking(false);
		Animator.OnStopTalking();
		foreach (KeyValuePair<string, int> combo in Combos)
		{
			SideNotifierUI shown = SideNotifierUI.NotifyCombo(AtomManager.Instance.Atoms[combo.Key], combo.Value);
			if (shown)
			{
				ShownCombos.Add(shown);
			}
		}
		if (Points <= 0)
		{
			GameBaseController.Instance.OnGameSentenceFinished(Index);
			return;
		}
		SentenceUIController.Instance.NotifyPoints(Points, SentenceUI, this);
		SentenceUI.Hit();
	}

	// A voice line of the atom as the sentence has it, or a stand-in clip of the scene when there is none.
	private AudioClip GetClip(AtomManager.Sentence sentence, int i)
	{
		Atom atom = sentence.Atoms[i];
		bool plural = i < sentence.Plurals.Count && sentence.Plurals[i];
		AudioClip clip = null;
		if (GameSettings.Instance.EnableVO)
		{
			if (atom.IsObject()) clip = VOManager.Instance.GetObjectClip(VoiceOverID, atom.ID, i < sentence.Subjects.Count && sentence.Subjects[i]);
			else if (atom.IsVerbphrase()) clip = VOManager.Instance.GetVerbphraseClip(VoiceOverID, atom.ID, plural, false);
			else if (atom.IsPredicate()) clip = VOManager.Instance.GetPredicateClip(VoiceOverID, atom.ID, plural);
			else if (atom.IsConnector()) clip = VOManager.Instance.GetConnectorClip(VoiceOverID, atom.ID, false);
			else clip = VOManager.Instance.GetFinisherClip(VoiceOverID, atom.ID, plural);
		}
		AudioClip[] testClips = SceneController.Instance.TestClips;
		return clip ? clip : testClips[Random.Range(0, testClips.Length)];
	}

	private OSGentelmanAnimator.SentenceForce GetForce()
	{
		if (Points > GameSettings.Instance.CriticalHitThreshold) return OSGentelmanAnimator.SentenceForce.CRITICAL;
		return Points > GameSettings.Instance.MediumHitThreshold ? OSGentelmanAnimator.SentenceForce.MEDIUM : OSGentelmanAnimator.SentenceForce.LOW;
	}

	// His points reach the other, and load the other's comeback bars: the three for a whole health.
	public void OnInflicting(int points)
	{
		PersonController other = GameBaseController.Instance.Players[(Index + 1) % 2];
		other.MyComebackPanel.LoadComeback(points * other.MyComebackPanel.LoadBarDataList.Count / (float)(other.Index == 0 ? GameSettings.Instance.GentelmenOneHP : GameSettings.Instance.GentelmenTwoHP));
		other.InflictPoints(points, this);
	}

	public void OnPointsInflicted()
	{
		GameBaseController.Instance.OnGameSentencePointsInflicted(Index);
	}

	// His bubble struck the other's: the other shows the blow.
	public void OnHitImpact()
	{
		GameBaseController.Instance.Players[(Index + 1) % 2].GetPersonAnimator().OnLooseHit(GetForce());
	}

	// The blow is over: his combos fade and the round goes on.
	public void OnHitFinished()
	{
		foreach (SideNotifierUI shown in ShownCombos)
		{
			shown.FadeOut();
		}
		ShownCombos.Clear();
		GameBaseController.Instance.OnGameSentenceFinished(Index);
	}

	public void OnNotifyImmediateFinished()
	{
		GameBaseController.Instance.OnGameSentenceFinished(Index);
	}

	public float GetTopPointsToInflict() { return TopPointsToInflict; }

	public int GetTopCombosCount() { return TopCombosCount; }
}
