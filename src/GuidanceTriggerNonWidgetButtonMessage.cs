/*
 * Forwards an OnSlotClicked call on a non-NGUI object as a Clicked event with empty arguments.
 */
using UnityEngine;
using System;

public class GuidanceTriggerNonWidgetButtonMessage : MonoBehaviour {

    public event EventHandler Clicked;

    public void OnSlotClicked() {
        if (Clicked != null) Clicked(this, EventArgs.Empty);
    }
}
