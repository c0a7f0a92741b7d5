/*
 * Popup whose get button closes the current dialog through the "dialogs" DialogsProxy and then
 * raises GetHandler.
 */
using UnityEngine;
using System;

public class RubyminePopup : MonoBehaviour {

    public UILabel Label1;
    public UIImageButton getButton;
    public UILabel getLabel;
    public event EventHandler GetHandler;

    public void OnGetButtonPressed()
    {
        ((DialogsProxy)ApplicationFacade.Instance.RetrieveProxy("dialogs")).CloseCurrentDialog();
        GetHandler(this, System.EventArgs.Empty);
    }
}
