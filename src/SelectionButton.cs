/*
 * A button that, once SelectionWheeler reports the selection as approved, ignores further selects;
 * otherwise it selects as usual and calls OnSelect on its parent SelectionElement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class SelectionButton : Button
{
    public int Index;
    public SelectionElement Parent;


    public override void OnSelect(BaseEventData eventData)
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.LogWarning("OnSelect " + SelectionWheeler.Instance.IsSelectionApproved());
        if (SelectionWheeler.Instance.IsSelectionApproved())
            return;

        base.OnSelect(eventData);
        if (GameSettings.Instance.ShowOtherLogs) Debug.LogWarning("OnSelect " + Parent.Index);
        Parent.OnSelect();
    }
}
