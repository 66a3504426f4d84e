/*
 * Plays the intro movie full screen once per run and then fades the background out. If the start
 * controller says the splash was already shown, Awake only fades the background and disables this
 * object. Otherwise it starts the movie through a coroutine after 0.1 s. Once playback has
 * started, LateUpdate disables the object, marks the splash as shown, fades the background and
 * calls the start controller's Ini.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class SplashMovie : MonoBehaviour
{
	public static SplashMovie Instance;
	
	GUITexture MyGUITexture;
	GameObject ObjectToDisable;
	
	public Image Background;
	
	bool IsStartPlayingSuccess;
	bool WasStartPlaying;
	
	void Awake()
	{
		Instance = this;
		
		Debug.Log("SplashMovie.Awake");
		
		ObjectToDisable = gameObject;
		
		Background.enabled = true;
		
		if(NewStartController.WasSplashScreen)
		{
			LeanTween.color(Background.rectTransform,new Color(0,0,0,0), 1.5f).setOnComplete(() => {Background.gameObject.SetActive(false);});
			ObjectToDisable.SetActive(false);
			return;
		}
		
		if(!NewStartController.WasSplashScreen)
		{
			MyGUITexture = GetComponent<GUITexture>();
			
			MyGUITexture.enabled = false;
			IsStartPlayingSuccess = true;
			LeanTween.delayedCall(0.1f, ()=>
			                      {
				Debug.Log("SplashMovie.StartPlaying");
				WasStartPlaying = true;
				StartCoroutine(PlayOnMobile());
			});
		}
	}
	
	IEnumerator PlayOnMobile()
	{
		Debug.Log("Start PlayOnMobile Coroutine");
		// Input can cancel the movie only when GameState allows skipping, which LateUpdate turns
		// on after the first showing.
		if(GameState.Instance.Data.CanSkipSplashScreen)
			IsStartPlayingSuccess = Handheld.PlayFullScreenMovie("CompanyIntrosMerged.mp4",Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		else
			IsStartPlayingSuccess = Handheld.PlayFullScreenMovie("CompanyIntrosMerged.mp4",Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		Debug.Log("SplashMovie.IsStartPlayingSuccess = "+IsStartPlayingSuccess);
		yield return new WaitForEndOfFrame();
		Debug.Log("End PlayOnMobile Coroutine");
	}
	
	void LateUpdate()
	{
		bool isPlaying = false;
		
		if( WasStartPlaying && !isPlaying)
		{
			Debug.Log("SplashMovie.StopPlaying");
			ObjectToDisable.SetActive(false);
			NewStartController.WasSplashScreen = true;
			
			LeanTween.color(Background.rectTransform,new Color(0,0,0,0), 1.5f).setOnComplete(() => {Background.gameObject.SetActive(false);});
			
			if(NewStartController.Instance)
			{
				GameState.Instance.Data.CanSkipSplashScreen = true;
				NewStartController.Instance.Ini();
			}
		}
	}
}
