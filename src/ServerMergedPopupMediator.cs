/*
 * Shows the post-merge popup with two tables: rewards laid out two per row, and compensation
 * groups held by the content component, each row sized by its group's uiHeight. On creation it
 * wires the login event and the table callbacks, then takes the SMPOP snapshot from
 * ServerMergeProxy. When the snapshot is present it hands it to the content component and reloads
 * both tables. The login event closes the popup by the dialog id given to the base constructor.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using UnityEngine;
/// <summary>
/// 合服弹出对话框
/// </summary>
public class ServerMergedPopupMediator : DialogMediator<ServerMergedPopup>
{
    #region Statics
    public const string NAME = "ServerMergedPopup";

    #endregion

    #region Constructors
    /// <summary>
    /// 合服
    /// </summary>
    public ServerMergedPopupMediator()
        : base("ServerMergedPopup", "ServerMerged_POPUP")
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Snapshot read once on creation; while it is null both row-count callbacks return 0.
    /// </summary>
    private ServerMergeProxy.ServerMergedPopupVO SMPOP { get; set; }

    #endregion

    #region Action Methods

    /// <summary>
    /// 创建弹出对话框
    /// </summary>
    /// <param name="request"></param>
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        DialogContentComponent.LoginOK += this.HandleLoginOK;
        // Callbacks are assigned before UpdateData so its reloads query this mediator.
        DialogContentComponent.tbvBonus.itemForRowAtIndexPath = this.CellOfBonusTable;
        DialogContentComponent.tbvBonus.numOfRows = this.GetTotalNumberOfBonusTable;

        DialogContentComponent.tbvCompensation.itemForRowAtIndexPath = this.CellOfCompensationTable;
        DialogContentComponent.tbvCompensation.numOfRows = this.GetTotalNumberOfCompensationTable;
        DialogContentComponent.tbvCompensation.heightForRowAtIndexPath = this.GetCompensationItemHeight;

        this.UpdateData(ApplicationFacade.Instance.RetrieveProxy("ServerMergeProxy"));
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
    }

    public override IList<string> ListNotificationInterests()
    {
        return base.ListNotificationInterests();
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }

    /// <summary>
    /// Row n shows rewards 2n and 2n+1, looking up each manifest by name on every binding; with 3
    /// rewards, row 1 shows item 2 and hides the right half.
    /// </summary>
    private ListItem CellOfBonusTable(TableView tableView, int index)
    {
        var item =
            tableView.DequeueReusableItem(ShopItemDetailsDoubleItem.TypeName) as ShopItemDetailsDoubleItem;
        if (item == null)
        {
            item =
                tableView.CreatNewItem(DialogContentComponent.bonusTemplate) as ShopItemDetailsDoubleItem;
            item.transform.localPosition = Vector3.zero;
        }
        item.Visible = true;

        // Indices past the row count leave the cell with whatever data it already had.
        var max = Mathf.CeilToInt(this.SMPOP.rewards.items.Count / 2.0f);
        if (index < max)
        {
            var leftIndex = index * 2;
            var rightIndex = index * 2 + 1;
            var leftReward = this.SMPOP.rewards.items[leftIndex];
            var leftManifest = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(leftReward.item);
            item.leftItem.UpdateData(leftManifest.title, leftManifest.icon, leftReward.count);
            var hadRight = rightIndex < this.SMPOP.rewards.items.Count;
            if (hadRight)
            {
                var rightReward = this.SMPOP.rewards.items[rightIndex];
                var rightManifest = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(rightReward.item);
                item.rightItem.UpdateData(rightManifest.title, rightManifest.icon, rightReward.count);
            }
            item.rightItem.gameObject.SetActive(hadRight);
        }

        return item;
    }

    private int GetTotalNumberOfBonusTable(TableView TableView)
    {
        // Zero rows when there is no snapshot or its reward list is null; otherwise half the
        // rewards rounded up.
        if (this.SMPOP == null || this.SMPOP.rewards.items == null)
        {
            return 0;
        }

        var rows = Mathf.CeilToInt(this.SMPOP.rewards.items.Count / 2.0f);
        return rows;
    }

    private ListItem CellOfCompensationTable(TableView tableView, int index)
    {
        var item =
            tableView.DequeueReusableItem(ServerMergeCompensationItem.TypeName) as
                ServerMergeCompensationItem;
        if (item == null)
        {
            item =
                tableView.CreatNewItem(DialogContentComponent.compensationTemplate) as
                    ServerMergeCompensationItem;
        }

        // Data is bound only for indices within the group count; otherwise the cell is returned as
        // it was dequeued or created.
        if (index < this.GetTotalNumberOfCompensationTable(tableView))
        {
            item.Data = DialogContentComponent.CompensationGroups[index];
        }
        return item;
    }

    /// <summary>
    /// The count requires a snapshot but is taken from the content component's CompensationGroups,
    /// not from SMPOP.
    /// </summary>
    private int GetTotalNumberOfCompensationTable(TableView tableView)
    {
        if (this.SMPOP == null || DialogContentComponent.CompensationGroups == null)
        {
            return 0;
        }
        return DialogContentComponent.CompensationGroups.Count;
    }

    /// <summary>
    /// The table gets each row's height from its group's uiHeight, so compensation rows can differ
    /// in height.
    /// </summary>
    private float GetCompensationItemHeight(TableView tableView, int index)
    {
        return DialogContentComponent.CompensationGroups[index].uiHeight;
    }

    private void HandleLoginOK(object sender, EventArgs e)
    {
        var proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        // Closes by the same dialog id passed to the base constructor.
        proxy.CloseDialogByID("ServerMerged_POPUP");
    }

    private void UpdateData(object proxy)
    {
        // A missing snapshot returns before SetData and before any reload, so the tables are not
        // rebuilt.
        this.SMPOP = (proxy as ServerMergeProxy).SMPOP;
        if (this.SMPOP == null)
        {
            return;
        }
        // SetData runs before the reloads, so the tables are rebuilt after the component has
        // received the snapshot.
        DialogContentComponent.SetData(this.SMPOP);
        DialogContentComponent.tbvBonus.ReloadData();
        DialogContentComponent.tbvCompensation.ReloadData();
        DialogContentComponent.tbvCompensation.ReloadData();
    }

    #endregion
}
