/*
 * Handles a failed answer from a button or from the timer. Setup or SetupFromTimer records the
 * failing player and the source, and OnInflicting asks that player to take the points, with this
 * object as listener. When the player reports back, a pressed button is hidden and the game
 * controller is told that the failure has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Fail : MonoBehaviour, IPointsInflictedListener {
	private int CurrentPlayerIndex;
	private GameObject Origin;
	public AudioSource Audio;
	public AudioClip WrongClip;
	public GameObject PointsPrefab;
	public AudioClip DamageClip;
	public AudioClip FinalDamageClip;
	private bool FromButton;

	public void Setup(GameObject origin, int CurrentPlayerIndex) {
		this.Origin = origin;
		this.CurrentPlayerIndex= CurrentPlayerIndex;
		this.FromButton = true;
	}

	public void SetupFromTimer(int CurrentPlayerIndex) {
		this.Origin = Timer.Instance.gameObject;
		this.CurrentPlayerIndex = CurrentPlayerIndex;
		FromButton = false;
	}

	public void OnInflicting(int points) {
		GameBaseController.Instance.Players[CurrentPlayerIndex].InflictPoints(points, this);
	}
	
	public void OnPointsInflicted() {
		if(FromButton) {
			// A button parented to a comeback panel stays visible. Any other button gets its label
			// reset to white and is hidden.
			if(!Origin.transform.parent || !Origin.transform.parent.GetComponent<ComebackPanel>()) {
				Origin.GetComponentInChildren<Text>().color = Color.white;
				Origin.SetActive(false);
			}
		}

		GameBaseController.Instance.OnFailFinished();
	}
}
