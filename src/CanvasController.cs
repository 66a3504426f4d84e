using System;
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
	public static CanvasController Instance;

	public Canvas MyCanvas;
	public Button ResumeButton;
	public ConfirmBox ConfirmBox;
	public GameObject Menu;
	public Sprite GentelmanButton;
	public Sprite GentelmanButtonDisabled;
	public Sprite GentelmanButtonHighlighted;
	public Sprite GentelmanButtonPressed;

	private void Awake()
	{
		Instance = this;
	}

	public void OnPause()
	{
		throw new NotImplementedException("owned by: Single player against the AI: quick match, comebacks, pause, achievements");
	}
}
