/*
 * Mediates "five_dialog", the main point-event screen. OnRegister fetches fivePointEventProxy, and
 * its fivePointVo supplies the picture, title, description and reward lists when the dialog is
 * created. The panel's buttons open the reward dialog, the donate dialog (passing the same vo) and
 * a help dialog. Clicking a reward tier opens "five_reward_single" with that tier's prizes.
 * Notifications refresh the lists, close the dialog, tick the countdown, or ask the proxy to
 * refetch at day change.
 */
using System.Collections.Generic;

public class FiveMediator : DialogMediator<FivePanel>
{
    public new const string NAME = "FiveMediator";
    public FivePointEventProxy fivePointEventProxy;
    #region "override methods"
    public FiveMediator() : base(NAME, "five_dialog")
    {
    }

    override public void OnRegister()
    {
        base.OnRegister();
        // OnDialogCreated and HandleNotification both read fivePointVo through this field.
        fivePointEventProxy = this.Facade.RetrieveProxy("fivePointEventProxy") as FivePointEventProxy;
    }

    override protected void OnDialogCreated(DialogOpeningRequestVO dialogRequest)
    {
        base.OnDialogCreated(dialogRequest);

        DialogContentComponent.RewardButtonPressed += OnRewardClick;
        DialogContentComponent.DonateButtonPressed += OnDonateCilck;
        DialogContentComponent.DisplayDescriptionPressed += DisplayDescription;
        DialogContentComponent.clickRewardHandler = clickRewardHandler;
        DialogContentComponent.cakeBg.spriteName = fivePointEventProxy.fivePointVo.picture;
        Dialog.Title = PrivetorUtilities.DI18n.T(fivePointEventProxy.fivePointVo.title);
        DialogContentComponent.headerLabel.text = PrivetorUtilities.DI18n.T(fivePointEventProxy.fivePointVo.description);

        DialogContentComponent.InitList(fivePointEventProxy.fivePointVo);

    }

    override public IList<string> ListNotificationInterests()
    {
        IList<string> lstNotificationArray = base.ListNotificationInterests();
        lstNotificationArray.Add("PointEventUpdated");
        lstNotificationArray.Add("PointEventStop");
        lstNotificationArray.Add("heartBeatCmd");
        lstNotificationArray.Add("nextDayComeCmd");
        return lstNotificationArray;
    }
    override public void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "PointEventUpdated":
                // The body must be a FivePointVo, which replaces what the lists and labels show.
                DialogContentComponent.UpdateList(notification.Body as FivePointVo);
                break;
            case "PointEventStop":
                DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                dialogsProxy.CloseDialogByID("five_dialog");
                break;
            case "heartBeatCmd":
                // The countdown is recomputed on every heartbeat from the stored end time against
                // the current server time.
                DialogContentComponent.FreshRemainTime(fivePointEventProxy.fivePointVo.end_at);
                break;
            case "nextDayComeCmd":
                fivePointEventProxy.GetFivePointScoreResponse(null, true, false);
                break;
        }
    }
    #endregion

    #region "event handlers"
    public void OnRewardClick(object sender, System.EventArgs e)
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("five_reward_dialog", null, false);
    }
    public void OnDonateCilck(object sender, System.EventArgs e)
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        // The donate dialog gets the proxy's current vo, and FiveDonateMediator reads its
        // donate_item_datas and player_score.
        dialogsProxy.OpenDialog("five_donate_dialog", fivePointEventProxy.fivePointVo, false);
    }

    public void DisplayDescription(object sender, System.EventArgs e)
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("helpContentDialog", "pointevent.Introduction.description", false);
    }
    #endregion
    /// <summary>
    /// needPoint is stored as a string because FiveRewardInfoMediator reads it with an as-string
    /// cast and long.Parse. For example, 500 becomes "500" and is parsed back to 500.
    /// </summary>
    public void clickRewardHandler(List<PrizeItem> prizeItemList, long needPoint)
    {
        var dataDic = new Dictionary<string,object>();
        dataDic["needPoint"] = needPoint.ToString();
        dataDic["prizeItemList"] = prizeItemList;
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("five_reward_single", dataDic, false);
    }
}
