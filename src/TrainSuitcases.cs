using UnityEngine;
using System;

/// <summary>
/// Keeps suitcases bouncing: each cycle tweens a suitcase toward its current height plus its offset
/// over one second, using a random easing curve, then starts again from wherever it stopped.
/// </summary>
public class TrainSuitcases : MonoBehaviour {
	public GameObject[] FrontSuitcases;
	public GameObject[] BackSuitcases;
	public AnimationCurve[] SuitcaseCurves;

	void Start () {
		for(int i = 0; i < FrontSuitcases.Length; i ++) {
			SetupSuitcase(FrontSuitcases[i], 0.2f);
		}

		for(int i = 0; i < BackSuitcases.Length; i ++) {
			SetupSuitcase(BackSuitcases[i], 0.15f);
		}
	}
	
	private void SetupSuitcase(GameObject suitcase, float offset) {
		LeanTween.moveLocalY(suitcase, suitcase.transform.localPosition.y + offset, 1f)
			.setEase(SuitcaseCurves[UnityEngine.Random.Range(0, SuitcaseCurves.Length)])
			.setOnComplete(() => {SetupSuitcase(suitcase, offset);});
	}
}
