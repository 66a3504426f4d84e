/*
 * Plays the outro dialogue for the winner. Sentences are kept in two lists indexed by winner, and
 * Play walks the winner's list one sentence at a time; each clip's finish callback schedules the
 * next sentence after the intro/outro lag. After the last sentence, both players are muted, this
 * object is deactivated and the controller is told that the outro is over.
 */
using UnityEngine;
using System.Collections.Generic;

public class Outro : MonoBehaviour, IAudioClipListener {
	public List<Sentence>[] Sentences;
	private List<Sentence> PlayMe;
	private int CurrentSentenceIndex;
	private int WinnerIndex;

	public void Setup() {
		// Must run before AddSentence, which indexes these two lists; a winnerIndex other than 0
		// or 1 throws.
		this.Sentences = new List<Sentence>[2];
		Sentences[0] = new List<Sentence>();
		Sentences[1] = new List<Sentence>();
	}

	public void AddSentence(int winnerIndex, Sentence sentence) {
		Sentences[winnerIndex].Add(sentence);
	}

	public void Play(int winnerIndex) {
		this.WinnerIndex = winnerIndex;
		gameObject.SetActive(true);
		PlaySentences();
	}

	private void PlaySentences() {
		PlayMe = Sentences[WinnerIndex];
		CurrentSentenceIndex = 0;
		// The winner's list must hold at least one sentence, because index 0 is read here.
		GameBaseController.Instance.SetPersonFirstToSpeak(GameBaseController.Instance.RoleIndexToPlayerIndex[PlayMe[CurrentSentenceIndex].RoleIndex]);
		PlaySentence(PlayMe[CurrentSentenceIndex]);
	}

	private void PlaySentence(Sentence sentence) {
		GameBaseController.Instance.Players[GameBaseController.Instance.RoleIndexToPlayerIndex[sentence.RoleIndex]].SentenceSpeak(sentence.Text);
		GameBaseController.Instance.Players[GameBaseController.Instance.RoleIndexToPlayerIndex[(sentence.RoleIndex + 1) % 2]].SentenceMute();
		Sentence.LastPlayedRoleIndex = sentence.RoleIndex;
		VOPlayer.Instance.Play(sentence.Clip, this, GameBaseController.Instance.RoleIndexToPlayerIndex[sentence.RoleIndex], 5f);
	}
	
	public void OnAudioClipFinished() {
		if(CurrentSentenceIndex < PlayMe.Count - 1) {
			CurrentSentenceIndex ++;
			LeanTween.delayedCall(GameSettings.Instance.IntroOutroLag, () => {
				PlaySentence(PlayMe[CurrentSentenceIndex]);
			});
		} else {
			GameBaseController.Instance.Players[0].SentenceMute();
			GameBaseController.Instance.Players[1].SentenceMute();
			gameObject.SetActive(false);
			GameBaseController.Instance.OnOutroFinished();
		}
	}
}
