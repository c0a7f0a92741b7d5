/*
 * Mediates "five_donate_dialog". When the dialog is created it takes a FivePointVo from the
 * request and fills the panel with the donation items and the player score. It then forwards each
 * donation chosen in the panel to FivePointEventProxy.Donate. A PointEventDonate notification
 * applies the server's remaining item counts to the panel, and PointEventStop closes the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FiveDonateMediator : DialogMediator<FiveDonatePanel>
{
    public new const string NAME = "FiveDonateMediator";
    FivePointVo fivePointVo;
    # region "override methods"
    public FiveDonateMediator() : base(NAME, "five_donate_dialog")
    {
    }

    override public void OnRegister()
    {
        base.OnRegister();
    }

    override protected void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The request data must be a FivePointVo; otherwise the cast yields null and the next line
        // dereferences it.
        fivePointVo = request.Data as FivePointVo;
        DialogContentComponent.SetData(fivePointVo.donate_item_datas,fivePointVo.player_score);
        DialogContentComponent.DonateHandler += new System.EventHandler<DonateEventArgs>(OnDonateHandler);
        Dialog.Title = PrivetorUtilities.DI18n.T("common.donate");
        DialogContentComponent.headerLabel.text = PrivetorUtilities.DI18n.T(fivePointVo.content);
        (Dialog as PopupDialog).UpdateSize();
    }

    override public IList<string> ListNotificationInterests()
    {
        IList<string> lstNotificationArray = base.ListNotificationInterests();
        lstNotificationArray.Add("PointEventDonate");
        lstNotificationArray.Add("PointEventStop");
        return lstNotificationArray;
    }
    override public void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "PointEventDonate":
                DonateResponse donateName = notification.Body as DonateResponse;
                DialogContentComponent.UpdateData(donateName);
                break;
            case "PointEventStop":
                DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                dialogsProxy.CloseDialogByID("five_donate_dialog");
                break;
        }
    }
    #endregion

    #region "event handlers"

    private void OnDonateHandler(object sender, DonateEventArgs e)
    {
        // The dictionary maps item names to the count text entered in each row.
        FivePointEventProxy.Instance.Donate(e.donateDic);
    }
    #endregion
}
