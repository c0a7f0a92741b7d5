/*
 * Routes application notifications to the daily sale dialog. A new day reloads all sale info from
 * DailySaleProxy and then refreshes the dialog. Each heartbeat counts down the default refresh
 * timer and either reloads on an expired special sale or just updates the countdown. An item
 * notification redraws the matching rows.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

public class DailySaleDialogMediator : DialogMediator< DailySaleDialog >
{
    public const string NAME = "DailySaleDialog";
    private static Dictionary< string, int > bet;

    public DailySaleDialogMediator() : base( NAME, "daily_sale_dialog" )
    {
    }

    protected override void OnDialogCreated( DialogOpeningRequestVO request )
    {
        base.OnDialogCreated( request );
    }

    public override IList< string > ListNotificationInterests()
    {
        IList< string > notifications = base.ListNotificationInterests();
        // These names are appended to the base interests so HandleNotification below receives them
        // along with the base dialog notifications.
        notifications.Add( ApplicationFacade.nextDayComeCmd );
        notifications.Add( ApplicationFacade.heartBeatCmd );
        notifications.Add( ApplicationFacade.dailysale_item_fresh );
        return notifications;
    }

    public override void HandleNotification( INotification notification )
    {
        base.HandleNotification( notification );
        switch( notification.Name )
        {
            case ApplicationFacade.nextDayComeCmd:
                DailySaleProxy.Instance.GetAllSaleInfo( ( obj ) =>
                    {
                        SaleDialog.Refresh();
                    } );
                break;
            case ApplicationFacade.heartBeatCmd:
                // Each heartbeat takes one second off the wait, clamped at zero so the label never
                // shows a negative time.
                DailySaleProxy.Instance.WaitToFreshSeconds--;
                if( DailySaleProxy.Instance.WaitToFreshSeconds < 0 )
                {
                    DailySaleProxy.Instance.WaitToFreshSeconds = 0;
                }
                long endTime = DailySaleProxy.Instance.specialEndAt;
                if( endTime != 0 && endTime < ApplicationVO.CurrentServerTime )
                {
                    // Moving the end time far into the future keeps the following heartbeats from
                    // matching the expired test again and sending repeated requests. An end time
                    // of zero counts as no special sale and never triggers a reload.
                    DailySaleProxy.Instance.specialEndAt = int.MaxValue;
                    DailySaleProxy.Instance.GetAllSaleInfo( ( obj ) =>
                    {
                        SaleDialog.Refresh();
                    } );
                }
                else
                {
                    SaleDialog.FreshTime();
                }
            break;
            case ApplicationFacade.dailysale_item_fresh:
                // The body is the item name sent by DailySaleListItem after a use or a purchase.
                string item = notification.Body as string;
                SaleDialog.FreshItem( item );
                break;
                
        }
    }
    
    DailySaleDialog SaleDialog { get { return DialogContentComponent; } }
}
