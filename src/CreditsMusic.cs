/*
 * Provides one lazily found or created credits music player that survives scene loads; its fading
 * and playback come from the inherited music controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsMusic : MusicController {
	private static CreditsMusic _Instance;
	public static bool IsInstance() {
		return _Instance != null;
	}
	public static CreditsMusic Get() {
		if(_Instance == null) {
			GameObject obj = GameObject.Find("CreditsMusic");
			if(!obj) {
				// This runs only when no scene object has that name, so later calls reuse the same
				// instance.
				obj = Instantiate(Resources.Load("CreditsMusic"), new Vector3(-10f, 5f, 0f), Quaternion.identity) as GameObject;
				obj.name = "CreditsMusic";
				DontDestroyOnLoad(obj);
			}
			if(obj) {
				_Instance = obj.GetComponent<CreditsMusic>();
			}
			DontDestroyOnLoad(_Instance);
		}
		
		return _Instance;
	}
	public void Destroy() {
		Destroy(gameObject);
	}
}
