/*
 * Keeps the arena dialog's store page in step with ArenaProxy's store data. When the dialog opens,
 * the mediator wires the page's item request and buy callbacks to the proxy, requests the bought
 * list, and draws items from data the proxy already holds. Store, purchase and used-times events
 * redraw both the items and the points; competitor and fight events redraw only the points. Both
 * refresh methods do nothing while _storePage is null.
 */
using PureMVC.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

public class ArenaStoreMediator : PureMVC.Patterns.Mediator
{
    public new const string NAME = "arenaStoreMediator";

    private ArenaStorePage _storePage;

    public ArenaStoreMediator() : base(NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("arenaDialogOpened");
        notifications.Add("arenaDialogClosed");
        notifications.Add("arenastorechanged");
        notifications.Add("arenabuyitem");
        notifications.Add("arenarefreshcompetitor");
        notifications.Add("arenafightresponse");
        notifications.Add("arenastoreusedtimeschanged");
        return notifications;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        string name = notification.Name;
        if (name != null)
        {
            if (!(name == "arenaDialogOpened"))
            {
                if (!(name == "arenaDialogClosed"))
                {
                    // Store change, purchase and used-times change all rebuild the item list and
                    // then the points.
                    if (!(name == "arenastorechanged") && !(name == "arenabuyitem") && !(name == "arenastoreusedtimeschanged"))
                    {
                        // Events that only change base info (points) skip the item rebuild.
                        if (name == "arenarefreshcompetitor" || name == "arenafightresponse")
                        {
                            this.RefreshBaseInfo();
                        }
                    }
                    else
                    {
                        this.RefreshItems();
                        this.RefreshBaseInfo();
                    }
                }
                else
                {
                    this._storePage = null;
                }
            }
            else
            {
                this._storePage = ((ArenaDialog)notification.Body).storePage;
                this._storePage.requestItems = new Action(this.RequestItems);
                this._storePage.storeDetail.buyHandler = new ArenaStoreDetailItem.BuyHandler(this.BuyItem);
                // The bought list is requested on every open, while RefreshItems draws right away
                // from the proxy's current cached items.
                ArenaProxy.Instance.RequestBoughtList();
                this.RefreshItems();
            }
        }
    }

    public void RefreshItems()
    {
        if (this._storePage == null)
        {
            return;
        }
        List<ArenaProxy.ArenaStoreItemVO> items = ArenaProxy.Instance.Store_items;
        Dictionary<string, int> usedTimes = ArenaProxy.Instance.Item_used_times;
        // Passes items, per-item used counts and both end times in one SetData call.
        this._storePage.SetData(items, usedTimes, ArenaProxy.Instance.Arena_end_at, ArenaProxy.Instance.Store_end_time);
    }

    public void RefreshBaseInfo()
    {
        if (this._storePage == null)
        {
            return;
        }
        // Base info can still be null, for example before it has loaded, so the points update is
        // skipped until it exists.
        if (ArenaProxy.Instance.GetBaseInfoVO() != null)
        {
            this._storePage.SetData(ArenaProxy.Instance.GetBaseInfoVO().points, ArenaProxy.Instance.Arena_end_at);
        }
    }

    public void RequestItems()
    {
        ArenaProxy.Instance.RequestStoreManifest();
    }

    private void BuyItem(string itemname)
    {
        // Only forwards the item name to the proxy; the page is updated when the proxy later sends
        // arenabuyitem or arenastorechanged.
        ArenaProxy.Instance.RequestBuyItem(itemname);
    }
}
