/*
 * Moves a row of two menu buttons off the screen and back. FallDown disables their clicks and
 * drops the panel to y -200. GetUp tweens it back to the y recorded in Awake and re-enables clicks
 * only when that tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHorizontalButtonPanel : MonoBehaviour
{
	public MainMenuButton Left;
	public MainMenuButton Right;
	
	private RectTransform Rect;
	
	private float DefaultY;
	
	void Awake()
	{
		Rect = GetComponent<RectTransform>();
		DefaultY = Rect.anchoredPosition.y;
	}
	
	public void SetupUnderCamera()
	{
		Rect = GetComponent<RectTransform>();
		var pos = Rect.anchoredPosition;
		pos.y -= 200;
		Rect.anchoredPosition = pos;
	}
	
	public void FallDown(float delay)
	{
		Left.CanOnClick = false;
		Right.CanOnClick = false;
		LeanTween.moveY(Rect, -200, 0.4f).setDelay(delay);
	}
	
	public void GetUp(float delay)
	{
		LeanTween.moveY(Rect, DefaultY, 0.5f).setDelay(delay).setEase( VerticalButtonPanel.Instance.ButtonsGetUpCurve) .setOnComplete(OnGetUp);
	}
	
	private void OnGetUp()
	{
		Left.CanOnClick=true;
		Right.CanOnClick = true;
	}
}
