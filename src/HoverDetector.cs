/*
 * Reacts to UI pointer hover for one player: entering expands that player's own sentence, and
 * leaving collapses the opponent's sentence, each only when the game controller exists and allows
 * it for PlayerIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HoverDetector : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public int		PlayerIndex;
	public SentenceUI	MySentence;
	public SentenceUI	OpponentSentence;

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (GameBaseController.Instance && GameBaseController.Instance.CanExpandOnHover(PlayerIndex))
		{
			if (GameSettings.Instance.ShowOtherLogs)
				Debug.Log("CanExpandOnHover");
			MySentence.Expand(true);
		}
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		if (GameBaseController.Instance && GameBaseController.Instance.CanHideOnHover(PlayerIndex))
		{
			if (GameSettings.Instance.ShowOtherLogs)
				Debug.Log("CanHideOnHover");
			OpponentSentence.Expand(false);
		}
	}
}
