using UnityEngine;
using UnityEngine.UI;

public class OSGamePadUIObjectController : MonoBehaviour
{
	public enum SelectionState { Normal, Highlighted, Pressed, Disabled }

	public Image IconImage;

	// The button's gamepad icon shows while a gamepad plays and the button can be used.
	public void UpdateState(SelectionState state)
	{
		if (IconImage)
		{
			IconImage.enabled = state != SelectionState.Disabled && OSInputController.Instance && OSInputController.Instance.GamePadsEnabled;
		}
	}
}
