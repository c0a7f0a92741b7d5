/*
 * Re-raises its OnHelp call as the OnHelpHandler event when a handler is attached.
 */
using UnityEngine;
using System;

public class HelpButton : MonoBehaviour
{
    public event EventHandler OnHelpHandler;

    private void OnHelp()
    {
        if (OnHelpHandler != null)
        {
            OnHelpHandler(this, EventArgs.Empty);
        }
    }
}
