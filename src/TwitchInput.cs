/*
 * Text field that tracks whether it is being edited and swaps its sprite on hover. It shows the
 * selected sprite on enter when interactable, and the normal sprite on exit unless it is focused
 * and editing. Ending an edit reports a deselect by Index to the shared vertical button panel.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;

public class TwitchInput : InputField
{
	RectTransform Rect;
	
	Text Text;
	
	private float DefaultY;
	
	public int Index;
	
	public Sprite Normal;
	
	public Sprite Selected;
	
	private Image MyImage;
	
	public bool IsDuringEditing;
	
	protected override void Awake()
	{
		base.Awake();
		Rect = GetComponent<RectTransform>();
		Text = GetComponentInChildren<Text>();
		DefaultY = Rect.localPosition.y;
		
		var pos = Rect.anchoredPosition;
		DefaultY = pos.y;
		
		onEndEdit.AddListener(OnEndEdit);
		onValueChanged.AddListener(OnValueChange);
		MyImage = GetComponent<Image>();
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
		base.OnPointerEnter(eventData);
		if(interactable)
			MyImage.sprite = Selected;
	}
	
	public override void OnPointerExit (PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		
		if(!isFocused || !IsDuringEditing)
			MyImage.sprite = Normal;
	}
	
	/// <summary>
	/// Returns the field's current text.
	/// </summary>
	public string GetValue()
	{
		return text;
	}
}
