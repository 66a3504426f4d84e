/*
 * Every 2 to 9 seconds, moves one randomly picked pole to x = PosX at the first pole's height and
 * depth and plays a sound. The pole then slides to -PosX in half a second, and the next pass is
 * scheduled.
 */
using UnityEngine;
using System;

public class TrainPoles : MonoBehaviour {
	public GameObject[] Poles;
	private Vector3 Pos;

	public float PosX = 6f;

	void Start () {
		if(Poles != null && Poles.Length > 0) {
			Pos = Poles[0].transform.localPosition;
			Pos.x = PosX;

			SetupRandomPoleToPass();
		}
	}

	private void SetupRandomPoleToPass() {
		LeanTween.delayedCall(UnityEngine.Random.Range(2, 10), () => {
			PassPole(Poles[UnityEngine.Random.Range(0, Poles.Length)]);
		});
	}
	
	private void PassPole(GameObject pole) {
		// The delayed call can fire after this component is destroyed; Unity's overloaded == then
		// reports null, and the pass is skipped.
		if(this == null) {
			return;
		}
		SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Pole");
		pole.transform.localPosition = Pos;
		LeanTween.moveLocalX(pole, -PosX, 0.5f).setOnComplete(SetupRandomPoleToPass);
	}
}
