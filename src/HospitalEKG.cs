/*
 * Scrolls the sprite's shader by setting _Offset, which climbs from 0 to 1 over TimeThreshold
 * seconds and then wraps back to 0.
 */
using UnityEngine;

public class HospitalEKG : MonoBehaviour {
	public float TimeThreshold;

	private SpriteRenderer SpriteRenderer;
	private float TimePassed;

	void Start () {
		SpriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	void Update () {
		TimePassed += Time.deltaTime;
		if(TimePassed > TimeThreshold) {
			TimePassed = 0f;
		}

		SpriteRenderer.material.SetFloat("_Offset", TimePassed / TimeThreshold);
	}
}
