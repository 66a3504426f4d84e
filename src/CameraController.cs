using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private const string Menus = "owned by: Main menu, options, credits, quit, and the selection screen";

	public static CameraController Instance;

	public Camera Camera;
	public GameController GameController;
	public float Multiplier = 1f;

	private void Awake()
	{
		Instance = this;
	}

	public void SetFadeInProgress(float progress, bool immediate) { throw new NotImplementedException(Menus); }
	public void FadeIn(float delay = 0f) { throw new NotImplementedException(Menus); }
	public void FadeOut(float delay = 0f) { throw new NotImplementedException(Menus); }
}
