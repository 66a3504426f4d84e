using UnityEngine;

/// <summary>
/// Shows two tutorial panels in turn: each click moves to the next panel, and after the second the
/// controller is notified. A click while an in-game hint tween is running only forces the hint to
/// hide.
/// </summary>
public class Tutorial : MonoBehaviour {
	public GameObject Tutorial1;
	public GameObject Tutorial2;

	private int Phase;
	private bool Finished;

	void Start() {
	}

	public void Play() {
		print("tutorial start ");
		Phase = 0;
		Tutorial1.SetActive(true);
		Tutorial2.SetActive(false);
	}

	private void OnPhaseFinished() {
		switch(Phase) {
			case 0:
				Tutorial1.SetActive(false);
				Tutorial2.SetActive(true);
				Phase ++;
				break;
			case 1:
				Tutorial2.SetActive(false);
				Phase ++;
				GameBaseController.Instance.OnTutorialFinished();
				break;
		}
	}
	
	void Update() {
		// Phase 2 means the tutorial has finished, so later clicks are ignored.
		if(Phase > 1) {
			return;
		}

		if(Input.GetMouseButtonDown(0)) {
			if(LoadingScreen.Instance.InGameHintLeanTweanID >= 0) {
				LoadingScreen.Instance.ForceHideHintInGame = true;
			} else {
				OnPhaseFinished();
			}
		}
	}
}
