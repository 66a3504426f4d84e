using System;
using UnityEngine;

public class VerticalButtonPanel : MonoBehaviour
{
	private const string Menus = "owned by: Main menu, options, credits, quit, and the selection screen";

	public static VerticalButtonPanel Instance;

	public AnimationCurve ButtonsGetUpCurve;

	private void Awake()
	{
		Instance = this;
	}

	public void OnSelect(int index, bool hit) { throw new NotImplementedException(Menus); }
	public void OnDeselect(int index) { throw new NotImplementedException(Menus); }
	public void OnHit() { throw new NotImplementedException(Menus); }
	public void OnHitFinished() { throw new NotImplementedException(Menus); }
	public void EnableButtons(bool enable) { throw new NotImplementedException(Menus); }
}
