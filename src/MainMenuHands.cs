/*
 * Drives two menu hand images. The show and hide calls tween each hand's width between a hidden
 * size and a default size. Hit swaps both hands to a fist sprite and stretches the shown hands
 * toward a hitting width along a curve. It tells the shared vertical button panel once partway
 * through the hit and again at the end. The left and right flags set by the show methods also
 * decide which hands OnHitUpdate stretches, so a show call has to come before Hit.
 */
using UnityEngine;

using UnityEngine.UI;

public class MainMenuHands : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static MainMenuHands Instance;
	
	public Image LeftHand;
	
	public Image RightHand;
	
	public Sprite Fist;
	
	public Sprite Point;
	
	public AnimationCurve HitCurve;
	
	float CurrentWidth;
	
	float DesiredWidth;
	
	/// <summary>
	/// Start and end widths for the running show or hide tween. The start is read from the hand's
	/// current size, so an interrupted tween carries on from where the hand stands.
	/// </summary>
	float CurrentWidthLeft;
	float DesiredWidthLeft;
	float CurrentWidthRight;
	float DesiredWidthRight;
	
	/// <summary>
	/// Guards TryOnHit so the panel's OnHit fires at most once per hit, until OnHitFinished clears
	/// it.
	/// </summary>
	bool Hited;
	
	public bool IsShowed;
	
	public float HitDuration = 0.4f;
	
	public float OnHitDelay = 0.2f;
	
	private float HiddenWidth = 100;
	
	private float DefaultWidth = 300;
	
	private float HittingWidth = 395;
	
	private float ShowTime = 0.25f;
	
	public GameObject CurrentTargetObject;
	
	private bool LeftToShow;
	private bool RightToShow;
	
	void Awake()
	{
		Instance=this;
	}
	
	void Update()
	{
	}
	
	public void ShowLeft(GameObject target)
	{
		CurrentTargetObject = target;
		LeftToShow = true;
		RightToShow = false;
		
		DoShow();
	}
	
	public void ShowRight(GameObject target)
	{
		CurrentTargetObject = target;
		if(LeftToShow)
			LeftToShow = false;
		RightToShow = true;
		
		DoShow();
	}
	
	public void Show(GameObject target)
	{
		CurrentTargetObject = target;
		LeftToShow = true;
		RightToShow = true;
		
		DoShow();
	}
	
	private void DoShow()
	{
		IsShowed = true;
		
		CurrentWidthLeft = LeftHand.rectTransform.sizeDelta.x;
		DesiredWidthLeft = LeftToShow ? DefaultWidth : HiddenWidth;
		
		CurrentWidthRight = RightHand.rectTransform.sizeDelta.x;
		DesiredWidthRight = RightToShow ? DefaultWidth : HiddenWidth;
		
		// The tween drives factor from 0 to 1 over ShowTime, and OnUpdate maps it onto each hand.
		// For example, growing from a hidden 100 toward 300 gives 200 at factor 0.5.
		LeanTween.value(gameObject,OnUpdate, 0, 1, ShowTime).setOnComplete(() =>
		                                                                  {
			IsShowed = true;
		});
	}
	
	public void Hide()
	{
		CurrentTargetObject = null;
		
		CurrentWidthLeft = LeftHand.rectTransform.sizeDelta.x;
		CurrentWidthRight = RightHand.rectTransform.sizeDelta.x;
		DesiredWidthLeft = DesiredWidthRight = HiddenWidth;
		
		LeanTween.value(gameObject,OnUpdate, 0, 1, ShowTime).setOnComplete(() =>
                     {
			IsShowed = false;
		} );
	}
	
	private void OnUpdate(float factor)
	{
		LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  CurrentWidthLeft + (DesiredWidthLeft - CurrentWidthLeft) * factor);
		RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  CurrentWidthRight + (DesiredWidthRight - CurrentWidthRight) * factor);
	}
	
	public void Hit()
	{
		LeftHand.sprite = Fist;
		RightHand.sprite = Fist;
		
		// The panel hears of the hit after OnHitDelay (0.2 s by default), before the 0.4 s stretch
		// ends.
		LeanTween.delayedCall(OnHitDelay,()=>{TryOnHit();});
		LeanTween.value(gameObject,OnHitUpdate, 0, 1, HitDuration).setEase(HitCurve).setOnComplete(()=>{OnHitFinished();});
		SoundManager.Instance.PlayMenuSound("SelectionFistsHit");
	}
	
	private void OnHitUpdate(float factor)
	{
		if(LeftToShow) 
			LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  DefaultWidth + (HittingWidth - DefaultWidth) * factor);
		if(RightToShow) 
			RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  DefaultWidth + (HittingWidth - DefaultWidth) * factor);
	}
	
	private void TryOnHit()
	{
		if(!Hited)
		{
			Hited = true;
			
			VerticalButtonPanel.Instance.OnHit();
		}
	}
	
	private void OnHitFinished()
	{
		LeftHand.sprite = Point;
		RightHand.sprite = Point;
		Hited = false;
		
		VerticalButtonPanel.Instance.OnHitFinished();
	}
}
