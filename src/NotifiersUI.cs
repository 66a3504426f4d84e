/*
 * Holds an inspector-filled list of combo Notifiers, reached through a static Instance set on
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotifiersUI : MonoBehaviour {
    public static NotifiersUI Instance;

    public List<Notifier> ComboNotifiers = new List<Notifier>();

    private void Awake() {
        Instance = this;
    }
}
