/*
 * Shows the field-boss panel and keeps its action button in step with the boss state on every
 * heartbeat. The panel holds the proxy singleton's VO. Each heartbeat enables the button only
 * while result.in_round is true, and closes the dialog when status turns false. The panel's
 * city-switch event also closes the dialog.
 */
#region

using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

#endregion

public class FieldBossMediator : DialogMediator<FieldBossPanel>
{
    public new const string NAME = "fieldBossPanel";

    private FieldBossPanel _panel;
    private FieldBossProxy fieldBossActivityProxy { get { return Facade.RetrieveProxy("fieldBossProxy") as FieldBossProxy; } }

    public FieldBossMediator() : base(NAME, EnumDialogType.fieldBossPanel){}

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _panel = DialogContentComponent;
        // The VO is read from the proxy singleton once it exists; heartbeat checks depend on that same
        // instance being updated in place.
        _panel.fieldBossVO = FieldBossProxy.Instance.fieldBossVO;
        _panel.OnSwitchToCity += SwitchToCity;
    }


    public void SwitchToCity(object target, EventArgs args)
    {
        // Wired to the panel's OnSwitchToCity in OnDialogCreated; the sender and arguments are
        // ignored.
        CloseCurrentDialog();
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        list.Add("heartBeatCmd");
        return list;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "heartBeatCmd":
                if (null != _panel)
                {
                    // If the VO was not ready at creation, it is fetched again here. While it is
                    // still null, the heartbeat does nothing.
                    if (null == _panel.fieldBossVO)
                        _panel.fieldBossVO = FieldBossProxy.Instance.fieldBossVO;
                    if (null == _panel.fieldBossVO)
                        break;
                    // The button state is set on every heartbeat, so it follows in_round by the
                    // next heartbeat after a change.
                    if (!_panel.fieldBossVO.result.in_round)
                        _panel.UIButtonGO.GetComponent<UIImageButton>().isEnabled = false;
                    else
                        _panel.UIButtonGO.GetComponent<UIImageButton>().isEnabled = true;
                    if (!_panel.fieldBossVO.status)
                    {
                        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                        dialogsProxy.CloseDialogByID(NAME); 
                    }
                }
                break;
        }
    }
}
