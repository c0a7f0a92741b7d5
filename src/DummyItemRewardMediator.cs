/*
 * Keeps the dummy item dialog between its open and close notifications. Each reward notification
 * whose body is a list of RewardVO is converted into one TournamentRewardVO per entry, in the same
 * order. The converted list goes to the reward page under the dialog's rank page, but only while a
 * dialog is cached.
 */
#region

using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

#endregion

public class DummyItemRewardMediator : Mediator
{
    #region constants & readonlys

    public new const string NAME = "dummyItemRewardMediator";

    #endregion

    #region methods

    public DummyItemRewardMediator()
        : base(DummyItemRewardMediator.NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    #endregion

    #region properties

    /// <summary>
    /// Gives null when no dialog is cached or when the dialog's Dialog is not a BasicDialog.
    /// </summary>
    private BasicDialog Dialog
    {
        get
        {
            return this._dummyItemDialog != null ? this._dummyItemDialog.Dialog as BasicDialog : null;
        }
    }

    #endregion

    #region notifications

    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
        interests.Add(NotificationConstants.DUMMY_ITEM_DIALOG_OPENED);
        interests.Add(NotificationConstants.DUMMY_ITEM_DIALOG_CLOSED);
        interests.Add(NotificationConstants.DUMMY_ITEM_EVENT_REWARDS);
        return interests;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case NotificationConstants.DUMMY_ITEM_DIALOG_OPENED:
                this._dummyItemDialog = notification.Body as DummyItemDialog;
                break;

            case NotificationConstants.DUMMY_ITEM_DIALOG_CLOSED:
                this._dummyItemDialog = null;
                break;

            // Rewards that arrive before DUMMY_ITEM_DIALOG_OPENED or after DUMMY_ITEM_DIALOG_CLOSED,
            // while the field is null, are not shown.
            case NotificationConstants.DUMMY_ITEM_EVENT_REWARDS:
                List<TournamentRewardVO> vos = new List<TournamentRewardVO>();
                List<DummyItemProxy.RewardResponseVO.RewardVO> result =
                    notification.Body as List<DummyItemProxy.RewardResponseVO.RewardVO>;
                // A body of any other type leaves the method without updating anything.
                if (result == null)
                {
                    return;
                }
                // An empty reward list still reaches SetData, as an empty list.
                foreach(var reward in result)
                {
                    vos.Add(new TournamentRewardVO(reward));
                }
                if (this._dummyItemDialog != null)
                {
                    this._dummyItemDialog.rankPage.dummyItemRewardPage.SetData(vos);
                }
                break;
        }
    }

    #endregion

    #region privates

    /// <summary>
    /// Set on DUMMY_ITEM_DIALOG_OPENED and cleared on DUMMY_ITEM_DIALOG_CLOSED.
    /// </summary>
    private DummyItemDialog _dummyItemDialog;

    #endregion
}
