/*
 * Menu text field that tracks whether it is being edited and swaps its sprite on hover and when an
 * edit ends. It reports select and deselect by Index to the shared vertical button panel and
 * slides down and up with the other menu items. On mobile, with MoveToTopOnMobile set, a change in
 * editing state moves the field near the top of the screen while editing and back to its default y
 * afterward.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;

public class MainMenuInput : InputField
{
	RectTransform Rect;
	
	Text Text;
	
	private float DefaultY;
	
	public bool MoveToTopOnMobile = false;
	
	public int Index;
	
	public Sprite Normal;
	
	public Sprite Selected;
	
	private Image MyImage;
	
	public bool IsDuringEditing;
	
	public void UpdateIsDuringEditing()
	{
		var WasDuringEditing = IsDuringEditing;
		if(isActiveAndEnabled && isFocused)
		{
			IsDuringEditing = true;
		}
		else
			IsDuringEditing = false;
		// Only a change since the previous call triggers movement, so repeated calls with the same
		// state leave a running tween alone.
		if(MoveToTopOnMobile && Application.isMobilePlatform && interactable && IsActive() && WasDuringEditing != IsDuringEditing)
		{
			if(IsDuringEditing)
			{
				LeanTween.cancel(Rect.gameObject);
				// The target y is the screen height minus the field's height and a 20-unit margin.
				// For example, 1080 - (60 + 20) gives 1000.
				LeanTween.moveY(Rect, Screen.height - (Rect.rect.height+20), 0.5f).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve);
			}
			else
				GetUp(0);
		}
	}
	
	protected override void Awake()
	{
		Rect = GetComponent<RectTransform>();
		Text = GetComponentInChildren<Text>();
		// DefaultY is overwritten just below by the anchored y, which is the value GetUp tweens
		// back to.
		DefaultY = Rect.localPosition.y;
		
		var pos = Rect.anchoredPosition;
		DefaultY = pos.y;
		
		onEndEdit.AddListener(OnEndEdit);
		onValueChange.AddListener(OnValueChange);
		MyImage = GetComponent<Image>();
	}
	
	public void SetupUnderCamera()
	{
		var pos = Rect.anchoredPosition;
		pos.y -= 200;
		Rect.anchoredPosition = pos;
	}
	
	public void OnEndEdit(string value)
	{
		IsDuringEditing = false;
		VerticalButtonPanel.Instance.OnDeselect(Index);
		MyImage.sprite = Normal;
	}
	
	public void OnValueChange(string value)
	{
		IsDuringEditing = true;
	}
	
	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		
		IsDuringEditing = true;
	}
	
	public override void OnPointerEnter (PointerEventData eventData)
	{
		UpdateIsDuringEditing();
		VerticalButtonPanel.Instance.OnSelect(Index,false);
		MyImage.sprite = Selected;
	}
	
	public override void OnPointerExit (PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		UpdateIsDuringEditing();
		VerticalButtonPanel.Instance.OnDeselect(Index);
		
		// The selected sprite stays only while the field is both focused and marked as editing.
		if(!isFocused || !IsDuringEditing)
			MyImage.sprite = Normal;
	}
	
	public void FallDown(float delay)
	{
		LeanTween.cancel(Rect.gameObject);
		LeanTween.moveY(Rect, -200, 0.4f).setDelay(delay);
	}
	
	public void GetUp(float delay)
	{
		LeanTween.cancel(Rect.gameObject);
		LeanTween.moveY(Rect, DefaultY, 0.5f).setDelay(delay).setEase( VerticalButtonPanel.Instance.ButtonsGetUpCurve);
	}
	
	public string GetPassword()
	{
		return text;
	}
}
