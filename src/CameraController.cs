/*
 * Fades the scene by tweening the alpha of a full-screen image, and keeps FadeInProgress as the
 * value each new tween starts from. FadeIn and FadeOut report to the GameController when they
 * finish. SetFadeInProgress either jumps to a value at once or tweens to it with no callback.
 * Instance is set in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
	public static CameraController Instance;

	public Camera Camera;
	public GameController GameController;
	public float Multiplier = 1f;

	// A full-screen cover: its alpha is what is not yet faded in.
	public Image FadeImage;
	public float FadeTime = 0.5f;

	private float FadeInProgress = 1f;

	private void Awake()
	{
		Instance = this;
	}

	public void SetFadeInProgress(float progress, bool immediate)
	{
		if (immediate)
		{
			LeanTween.cancel(gameObject);
			UpdateFadeInProgress(progress);
		}
		else
		{
			Fade(progress, 0f, null);
		}
	}

	private void UpdateFadeInProgress(float progress)
	{
		FadeInProgress = progress;
		Color color = FadeImage.color;
		color.a = 1f - progress;
		FadeImage.color = color;
		// Half faded in (0.5) gives alpha 0.5. The cover keeps taking clicks until progress
		// reaches 1.
		FadeImage.raycastTarget = progress < 1f;
	}

	public void FadeIn(float delay = 0f)
	{
		Fade(1f, delay, () => GameController.OnFadedIn());
	}

	public void FadeOut(float delay = 0f)
	{
		Fade(0f, delay, () => GameController.OnFadedOut());
	}

	private void Fade(float progress, float delay, Action onFaded)
	{
		if (GameSettings.Instance.ShowFadeLogs) Debug.Log("Fade to " + progress + " in " + name);
		// Cancelling first stops an older tween from writing over the new one. A cancelled FadeIn
		// or FadeOut never reaches its callback.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, UpdateFadeInProgress, FadeInProgress, progress, FadeTime).setDelay(delay).setOnComplete(onFaded);
	}
}
