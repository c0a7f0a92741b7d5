/*
 * Drives the server-merge choice dialog. On creation it asks ServerMergeProxy for merge info, and
 * the SERVER_MERGE_MESSAGE reply fills a two-column reward table and a list of player rows, one of
 * which is selected with a radio-style check. Agree asks for confirmation and then joins the realm
 * of the selected player. Disagree tells the proxy and closes the current dialog.
 * SERVER_MERGE_SUCCESS stores guidance for the source and target realm and sends refreshGame.
 * rewardItems and manifestItems are parallel lists by index, rebuilt per message and read by the
 * table callbacks.
 */
#region

using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
#endregion

/// <summary>
/// 合服弹出对话框
/// </summary>
public class ServerMergeDialogMediator : DialogMediator<ServerMergeDialog>
{
    #region Statics
    public const string NAME = "ServerMergeDialog";

    #endregion

    #region Constructors


    /// <summary>
    /// 合服
    /// </summary>
    public ServerMergeDialogMediator()
        : base("ServerMergeDialog", "ServerMerge_DLG")
    {
    }

    #endregion

    #region Implementation

    public List<ServerMergeProxy.ItemVO> rewardItems;
    /// <summary>
    /// Same length and order as rewardItems; entry k is the manifest found by name for reward k.
    /// </summary>
    public List<ItemManifestVO> manifestItems;

    private ServerMergeProxy _SMProxy;
    /// <summary>
    /// 得到合服代理
    /// </summary>
    private ServerMergeProxy SMProxy
    {
        // Looks the proxy up on first access and caches it; a null result is not cached, so the
        // lookup repeats next time.
        get { return _SMProxy ??
                        (_SMProxy = ApplicationFacade.Instance.RetrieveProxy("ServerMergeProxy") as ServerMergeProxy); }
    }

    /// <summary>
    /// Selected player row; it starts at 0, so the first row is checked, and it becomes -1 when the
    /// handler clears the selection.
    /// </summary>
    private int selectIndex;
    #endregion

    #region Action Methods

    /// <summary>
    /// 创建弹出对话框
    /// </summary>
    /// <param name="request"></param>
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        // The answer comes back as a SERVER_MERGE_MESSAGE notification, which fills the tables.
        SMProxy.GetServerMergeMessage();

        DialogContentComponent.agreeHandler += this.HandleAgreeHandler;
        DialogContentComponent.disagreeHandler += this.HandleDisagreeHandler;
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notificationInterests = base.ListNotificationInterests();
        notificationInterests.Add("SERVER_MERGE_SUCCESS");//合服成功
        notificationInterests.Add("SERVER_MERGE_MESSAGE");//合服信息返回，刷新对话框
        notificationInterests.Add("SERVER_MERGE_DIALOG_OPENED");
        notificationInterests.Add("SERVER_MERGE_DIALOG_CLOSED");
        return notificationInterests;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            case "SERVER_MERGE_SUCCESS":
                // The body is read as FTEData; its source and target realm ids are handed to the
                // guidance proxy before the game refresh is requested.
                var data = notification.Body as ServerMergeProxy.FTEData;
                var proxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
                proxy.SaveGuidanceToRealm(data.fromRealmId, data.targetRealmId);
                ApplicationFacade.Instance.SendNotification("refreshGame");
                break;
            case "SERVER_MERGE_MESSAGE":

                rewardItems = SMProxy.SMVO.rewards.items;
                // Rebuilding manifestItems from the current rewards keeps the two lists aligned by
                // index for CellOfBonusList.
                manifestItems = new List<ItemManifestVO>(rewardItems.Count);
                foreach (ServerMergeProxy.ItemVO item in rewardItems)
                {
                    ItemManifestVO manifestItem =
                        ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.item);
                    manifestItems.Add(manifestItem);
                }

                DialogContentComponent.help.SetData(this);
                var parameter = new Dictionary<string, object>();
                parameter.Add("RealmName", SMProxy.SMVO.new_realm_name);
                (Dialog as PopupDialog).Title = DI18n.T("RealmMerger.WelcomeInfo", parameter);
                // The callbacks are assigned before ReloadData so the reload asks this mediator
                // for row counts and cells.
                DialogContentComponent.bonusTable.itemForRowAtIndexPath = this.CellOfBonusList;
                DialogContentComponent.bonusTable.numOfRows = this.GetTotalBonusNum;
                DialogContentComponent.bonusTable.ReloadData();

                DialogContentComponent.userTable.itemForRowAtIndexPath = this.CellOfUserList;
                DialogContentComponent.userTable.numOfRows = this.GetTotalUserNum;
                DialogContentComponent.userTable.ReloadData();

                // The layout position is captured first, so the multi-player branch writes back
                // the position the label had on entry.
                var normalPos = DialogContentComponent.userLbl.transform.localPosition;
                // With no players neither branch runs and the label keeps its existing text and
                // position.
                if (SMProxy.SMVO.players.Count > 1)
                {
                    DialogContentComponent.userLbl.text = DI18n.T("RealmMerger.moveMultiCity.info");
                    DialogContentComponent.userLbl.transform.localPosition = normalPos;
                }
                else if (SMProxy.SMVO.players.Count == 1)
                {
                    DialogContentComponent.userLbl.text = DI18n.T("RealmMerger.moveCity.info");
                    // A single player moves the label to y -284, keeping x and z.
                    DialogContentComponent.userLbl.transform.localPosition =
                        new UnityEngine.Vector3(normalPos.x, -284, normalPos.z);
                }
                break;
        }
    }

    /// <summary>
    /// Each row shows two rewards: row n takes items 2n and 2n+1. For example, 5 rewards give 3
    /// rows, and row 2 shows only item 4 with the right half hidden.
    /// </summary>
    private ListItem CellOfBonusList(TableView tableView, int index)
    {
        ShopItemDetailsDoubleItem item =
            tableView.DequeueReusableItem(ShopItemDetailsDoubleItem.TypeName) as ShopItemDetailsDoubleItem;
        // Only newly created cells are positioned and activated; reused cells keep that state.
        if (item == null)
        {
            item =
                tableView.CreatNewItem(DialogContentComponent.bonusItemTemplate) as ShopItemDetailsDoubleItem;
            item.transform.localPosition = UnityEngine.Vector3.zero;
            item.gameObject.SetActive(true);
        }
        item.Visible = true;
        int max = UnityEngine.Mathf.CeilToInt(SMProxy.SMVO.rewards.items.Count / 2.0f);
        if (index < max)
        {
            int leftIndex = index * 2;

            ServerMergeProxy.ItemVO leftReward = this.rewardItems[leftIndex];
            ItemManifestVO leftManifest = this.manifestItems[leftIndex];
            item.leftItem.UpdateData(leftManifest.title, leftManifest.icon, leftReward.count);
            int rightIndex = index * 2 + 1;
            bool hadRight = rightIndex < SMProxy.SMVO.rewards.items.Count;
            if (hadRight)
            {
                ServerMergeProxy.ItemVO rightReward = this.rewardItems[rightIndex];
                ItemManifestVO rightManifest = this.manifestItems[rightIndex];
                item.rightItem.UpdateData(rightManifest.title, rightManifest.icon, rightReward.count);
            }
            // The right half is shown or hidden on every binding, so a reused cell does not keep a
            // previous row's right item.
            item.rightItem.gameObject.SetActive(hadRight);
        }
        return item;
    }

    /// <summary>
    /// Row count is half the reward count rounded up, or 0 when rewards or the content component is
    /// missing.
    /// </summary>
    private int GetTotalBonusNum(TableView tableView)
    {
        if (SMProxy.SMVO.rewards == null || DialogContentComponent == null)
        {
            return 0;
        }

        int count = UnityEngine.Mathf.CeilToInt(SMProxy.SMVO.rewards.items.Count / 2.0f);

        return count;
    }

    private ListItem CellOfUserList(TableView tableView, int index)
    {
        var item =
            tableView.DequeueReusableItem(UserInfoItem.TypeName) as UserInfoItem;
        // Wiring is done once per created cell: the checkbox is grouped under the user table's
        // transform and the check handler is attached. Reused cells already carry both.
        if (item == null)
        {
            item = tableView.CreatNewItem(DialogContentComponent.userItemTemplate) as UserInfoItem;
            item.transform.localPosition = new UnityEngine.Vector3(0, 0, -2);
            item.gameObject.SetActive(true);
            item.cbxSettings.radioButtonRoot = DialogContentComponent.userTable.transform;
            item.checkHandler += this.HandlecheckHandler;
        }
        // Check state and background colour are set on every binding, because a reused cell may
        // still show another row's state.
        item.cbxSettings.isChecked = (index == selectIndex);
        if (item.cbxSettings.isChecked)
        {
            item.bg.color = item.highlight;
        }
        else
        {
            item.bg.color = item.normal;
        }
        // Rows map one to one onto SMVO.players by index.
        item.Data = SMProxy.SMVO.players[index];
        return item;
    }

    private int GetTotalUserNum(TableView tableView)
    {
        if (SMProxy.SMVO.players == null || DialogContentComponent == null)
        {
            return 0;
        }

        return SMProxy.SMVO.players.Count;
    }

    #endregion
    #region Overrides of RootMediator

    public override void OnRegister()
    {
        base.OnRegister();
    }

    #endregion

    #region Overrides of SimpleDialogMediator

    public override void OnRemove()
    {
        base.OnRemove();
    }


    private void HandlecheckHandler(object sender, EventArgs e)
    {
        UserInfoItem item = sender as UserInfoItem;
        // Unchecking the currently selected row turns it back on, so tapping the selection again
        // does not clear it. Checking another row moves selectIndex to that row.
        if (!item.cbxSettings.isChecked && item.ItemIndex == this.selectIndex)
        {
            item.cbxSettings.isChecked = true;
        }
        if (item.cbxSettings.isChecked)
        {
            this.selectIndex = item.ItemIndex;
        }
        else
        {
            this.selectIndex = -1;
        }
    }
    private void HandleAgreeHandler(object sender, EventArgs e)
    {
        // The confirmation shows confirm and cancel buttons; its delegate joins the realm of the
        // player at selectIndex, passed as a string.
        ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(
            DI18n.T("RealmMerger.AttentionInfo"),
            DI18n.T("common.warning"),

            false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("common.confirm"), delegate()
            {
                SMProxy.JoinNewRealm(SMProxy.SMVO.players[this.selectIndex].realm_id.ToString());
            }, null));
    }

    private void HandleDisagreeHandler(object sender, EventArgs e)
    {
        // The proxy is told about the refusal before the current dialog is closed.
        SMProxy.DisagreeJoinNewRealm();
        var proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

        proxy.CloseCurrentDialog();
    }
    #endregion
}
