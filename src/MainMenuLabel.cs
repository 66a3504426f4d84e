/*
 * Menu text label that slides down off screen and back to its recorded y with the other menu
 * items. It sets its text through a Text component, assigned or found when it wakes.
 */
using UnityEngine;

using UnityEngine.UI;

public class MainMenuLabel : MonoBehaviour
{
	RectTransform Rect;
	
	public Text MyText;
	
	private float DefaultY;
	
	void Awake()
	{
		Rect = GetComponent<RectTransform>();
		DefaultY = Rect.localPosition.y;
		
		var pos = Rect.anchoredPosition;
		DefaultY = pos.y;
		
		if(!MyText)
		{
			// With no Text assigned, the loop keeps the last child Text whose object reports
			// active. SetText does nothing if none is found.
			Text[] list = GetComponentsInChildren<Text>(true);
			foreach(Text text in list)
				if(text.gameObject.GetActive())
				MyText = text;
		}
	}
	
	public void SetupUnderCamera()
	{
		var pos = Rect.anchoredPosition;
		pos.y -= 200;
		Rect.anchoredPosition = pos;
	}
	
	public void FallDown(float delay)
	{
		LeanTween.moveY(Rect, -200, 0.4f).setDelay(delay);
	}
	
	public void GetUp(float delay)
	{
		LeanTween.moveY(Rect, DefaultY, 0.5f).setDelay(delay).setEase( VerticalButtonPanel.Instance.ButtonsGetUpCurve);
	}
	
	public void SetText(string newText)
	{
		if(MyText)
			MyText.text = newText;
	}
}
