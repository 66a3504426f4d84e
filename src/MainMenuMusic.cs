/*
 * Supplies one lazily found or created main menu music player that persists across scene loads,
 * reusing a scene object named MainMenuMusic before loading the prefab.
 */
using UnityEngine;

public class MainMenuMusic : MusicController {
	public static MainMenuMusic _Instance;
	public static MainMenuMusic Get() {
		if(_Instance == null) {
			GameObject obj = GameObject.Find("MainMenuMusic");
			if(!obj) {
				obj = Instantiate(Resources.Load("MainMenuMusic"), new Vector3(-10f, 5f, 0f), Quaternion.identity) as GameObject;
				obj.name = "MainMenuMusic";
				DontDestroyOnLoad(obj);
			}
			if(obj) {
				_Instance = obj.GetComponent<MainMenuMusic>();
			}

			// When the splash screen was skipped, the fade-in runs at a quarter of the default
			// speed, so the music comes up more slowly.
			if(_Instance && !NewStartController.WasSplashScreen) {
				_Instance.FadeInSpeed = 0.25f;
			}

			DontDestroyOnLoad(_Instance);
		}
		return _Instance;
	}
	public void Destroy() {
		Destroy(gameObject);
	}
}
