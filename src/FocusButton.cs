/*
 * Selectable that turns itself non-interactable when deselected. An exception while doing so is
 * logged as a warning only when ShowOtherLogs is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FocusButton : Selectable, ISelectHandler
{

    public override void OnDeselect(BaseEventData eventData)
    {
        if (interactable)
        {
            try
            {
                interactable = false;
            }
            catch (System.Exception ex)
            {
                if (GameSettings.Instance.ShowOtherLogs)
                {
                    Debug.LogWarning(ex);
                }
            }
        }
    }
}
