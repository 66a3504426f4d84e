/*
 * Blinks a light sprite with a ping sound: each ping shows the sprite for about a second, then
 * hides it for a random gap.
 */
using UnityEngine;

public class HospitalPing : MonoBehaviour {
	private SpriteRenderer PingLightened;
	private bool Pinging = true;
	private float PingTime;
	private float PingThreshold;
	private float TimePassed;
	
	void Start() {
		PingLightened = GetComponent<SpriteRenderer>();
	}

	private void PingIn() {
		SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Ping");
		PingLightened.enabled = Pinging = true;
		PingThreshold = 1f;
		TimePassed = 0f;
	}

	private void PingOut() {
		PingLightened.enabled = Pinging = false;
		// The integer overload gives 10 to 19. TimePassed keeps running from the last ping-in, so
		// the gap ends that many seconds after the ping began.
		PingThreshold = Random.Range(10, 20);
	}

	void Update () {
		TimePassed += Time.deltaTime;
		if(TimePassed > PingThreshold) {
			if(Pinging) {
				PingOut();
			} else {
				PingIn();
			}
		}
	}
}
