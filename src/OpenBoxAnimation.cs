/*
 * Stores a callback and runs it, if it is set, when OpenDialog is called.
 */
using System;
using UnityEngine;

public class OpenBoxAnimation : MonoBehaviour
{
    public Action OnOpenDialogHandler;

    public void OpenDialog()
    {
        if (OnOpenDialogHandler != null)
        {
            OnOpenDialogHandler();
        }
    }
}
