/*
 * Plays the intro dialogue one sentence at a time. Each sentence shows its text on the speaking
 * player, mutes the other player and hands its clip to VOPlayer. The clip's finish callback
 * schedules the next sentence after the intro/outro lag. After the last sentence, both players are
 * cleared and muted and the controller is told that the intro is over.
 */
using UnityEngine;
using System.Collections.Generic;

public class Intro : MonoBehaviour, IAudioClipListener {
	private int CurrentSentenceIndex;
	public List<Sentence> Sentences = new List<Sentence>();
	private bool Finished;

	public void AddSentence(Sentence sentence) {
		Sentences.Add(sentence);
	}

	public void Play() {
		this.Finished = false;
		PlaySentences();
	}

	private void PlaySentences() {
		CurrentSentenceIndex = 0;
		// Sentences must hold at least one entry before Play is called, because index 0 is read
		// here.
		GameBaseController.Instance.SetPersonFirstToSpeak(GameBaseController.Instance.RoleIndexToPlayerIndex[Sentences[CurrentSentenceIndex].RoleIndex]);
		PlaySentence(Sentences[CurrentSentenceIndex]);
	}
	
	private void PlaySentence(Sentence sentence) {
		GameBaseController.Instance.Players[GameBaseController.Instance.RoleIndexToPlayerIndex[sentence.RoleIndex]].SentenceSpeak(sentence.Text);
		// The listener is (RoleIndex + 1) % 2, so the roles are 0 and 1; for example, role 1 mutes
		// role 0.
		GameBaseController.Instance.Players[GameBaseController.Instance.RoleIndexToPlayerIndex[(sentence.RoleIndex + 1) % 2]].SentenceMute();
		Sentence.LastPlayedRoleIndex = sentence.RoleIndex;
		VOPlayer.Instance.Play(sentence.Clip, this, GameBaseController.Instance.RoleIndexToPlayerIndex[sentence.RoleIndex], 5f);
	}

	public void OnAudioClipFinished() {
		// Drops any callback that arrives after the last sentence has already ended.
		if(Finished) {
			return;
		}

		if(CurrentSentenceIndex < Sentences.Count - 1) {
			CurrentSentenceIndex ++;
			LeanTween.delayedCall(GameSettings.Instance.IntroOutroLag, () => {
				PlaySentence(Sentences[CurrentSentenceIndex]);
			});
		} else {
			Finished = true;
			GameBaseController.Instance.Players[0].SentenceClear();
			GameBaseController.Instance.Players[0].SentenceMute();
			GameBaseController.Instance.Players[1].SentenceClear();
			GameBaseController.Instance.Players[1].SentenceMute();
			GameBaseController.Instance.OnIntroFinished();
		}
	}
}
