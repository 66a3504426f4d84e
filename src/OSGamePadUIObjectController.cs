using System;
using UnityEngine;
using UnityEngine.UI;

public class OSGamePadUIObjectController : MonoBehaviour
{
	public enum SelectionState { Normal, Highlighted, Pressed, Disabled }

	public Image IconImage;

	public void UpdateState(SelectionState state)
	{
		throw new NotImplementedException("owned by: The duel: match core, grammar and scoring, test grammar, and the local two-player match");
	}
}
