/*
 * Mediates the quick shop dialog. OnDialogCreated reads optional dictionary data (requirements,
 * shop items, title and a notification name), marks a completion grant or Obsidian item,
 * subscribes the buy, use and details events, and fills the component. While "quick_shop_dialog"
 * is the open dialog, "ITEM_UPDATED" refreshes the owned counts and the ruby label, sends the
 * stored notification, and closes the dialog when the shown requirements are complete or a
 * completion grant was offered. A buy-and-use whose total reaches a configurable amount asks for
 * confirmation first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PrivetorUtilities;
using PureMVC.Interfaces;

/// <summary>
/// 快捷购买对话框
/// </summary>
public class QuickShopDialogMediator : DialogMediator<QuickShopDialog>
{
    #region constant
    public new const string NAME = "quickShopDialogPanel";
    #endregion

    #region field
    private DialogsProxy dialogyProxy;

    private ItemProxy itemProxy;

    /// <summary>
    /// Stays null when the request has no "res" entry.
    /// </summary>
    private RequirementsVO requireVO;

    /// <summary>
    /// The item list is not cleared in OnDialogCreated, so a request without "items" keeps the list
    /// from an earlier open.
    /// </summary>
    private ArrayList list;
    private bool isCompletion_grant;
    private string noti;
    #endregion

    #region init
    public QuickShopDialogMediator()
        : base(NAME, "quick_shop_dialog")
    {
    }
    #endregion

    #region impletion

    public override IList<string> ListNotificationInterests()
    {
        IList<string> result = base.ListNotificationInterests();
        result.Add("ITEM_UPDATED");
        return result;
    }

    //接受全局的NOTIFY 来刷新列表
    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "ITEM_UPDATED":
                // dialogyProxy is first set in OnDialogCreated, so updates are ignored until the
                // dialog has been built and while a different dialog is current.
                if (dialogyProxy != null && dialogyProxy.CurrentOpenedDialogID == "quick_shop_dialog")
                {
                    UpdateQuickShopList();
                    DialogContentComponent.UpdateData(requireVO, list);

                    DialogContentComponent.lblGemNum.text = Utils.FormattedNumber(PlayerProxy.Instance.PlayerVO.rubies);
                    if (!string.IsNullOrEmpty(noti))
                        SendNotification(noti);
                    // The && binds tighter than the ||, so the dialog closes when the requirements
                    // are complete while the table is active, or whenever the completion grant
                    // flag is set.
                    if (DialogContentComponent.HaveComplete() && DialogContentComponent.table.gameObject.activeInHierarchy || isCompletion_grant)
                    {
                        dialogyProxy.CloseCurrentDialog();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// dialog创建后初始化数据及事件处理
    /// </summary>
    /// <param name="request"></param>
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        dialogyProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        itemProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;
        // Reset on each open so that a previous dialog's flag and notification do not carry over.
        isCompletion_grant = false;
        noti = null;
        Dictionary<string, object> data = request.Data as Dictionary<string, object>;
        //加载数据
        if (data != null)
        {
            if (data.ContainsKey("res") && data["res"] != null)
            {
                requireVO = data["res"] as RequirementsVO;
            }
            else
            {
                requireVO = null;
            }

            if (data.ContainsKey("items") && data["items"] != null)
            {
                list = data["items"] as ArrayList;
                // The first item named CompletionGrant or Obsidian sets the flag and the title,
                // then the scan stops. A "dialog_title" entry still overrides that title.
                for (int i = 0; i < list.Count; i++)
                {
                    ShopItemVO tempVo = list[i] as ShopItemVO;
                    if ((tempVo.name == "CompletionGrant") || (tempVo.name == "Obsidian"))
                    {
                        isCompletion_grant = true;
                        Dialog.Title = DI18n.T("speedup.completiongrant.title");
                        break;
                    }
                }
            }

            if (data.ContainsKey("dialog_title") && data["dialog_title"] != null)
            {
                Dialog.Title = data["dialog_title"] as string;
            }

            // Set only when the key exists. A null or non-string value leaves noti null, so no
            // notification is sent.
            if (data.ContainsKey("noti"))
                noti = data["noti"] as string;
        }

        DialogContentComponent.lblGemNum.text = Utils.FormattedNumber(PlayerProxy.Instance.PlayerVO.rubies);
        DialogContentComponent.BuyAndUseItemHandler += HandleDialogContentComponentlistBuyAndUseItemHandler;
        DialogContentComponent.BuyItemHandler += HandleShopDlgshopListBuyItemHandler;
        DialogContentComponent.UseItemHandler += HandleShopDlgshopListUseItemHandler;
        DialogContentComponent.OpenDetailsHandler += HandleDialogContentComponentlistOpenDetailsHandler;

        DialogContentComponent.UpdateData(requireVO, list);
    }

    #region 处理窗体元素消息

    /// <summary>
    /// 购买一个物品，并且给按钮使用后的回调,会判断是否金额超过Setting设置的金额，超过则弹出确认窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleDialogContentComponentlistBuyAndUseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        ListItem.ItemEventArgs eargs = e;
        PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        ShopItemVO itemvo = eargs.body as ShopItemVO;
        // The default warning amount is 100. It is overridden by the CSV row keyed
        // "ruby_spend_warn"/"0" when that row exists.
        int confirmNum = 100;
        if (CSVReader.DT_MAP_NUM_MULTIPLIER != null && CSVReader.DT_MAP_NUM_MULTIPLIER.Contains(new string[] { "ruby_spend_warn", "0" }))
        {
            confirmNum = CSVReader.DT_MAP_NUM_MULTIPLIER.GetItem<CSV_MapNumMultiplier>(new string[] { "ruby_spend_warn", "0" }).value;
        }
        // For example, a price of 30 with quantity 3 gives 90, which is below 100, so the purchase
        // happens at once. With quantity 4 the total is 120, and a confirmation naming the item
        // and the total appears first.
        if (itemvo.price * eargs.quantity < confirmNum)
        {
            player.BuyAndUse(itemvo.name, itemvo.tabType, StoreKitManager.TYPE_QUICK_SHOP);
        }
        else
        {
            var args = new Dictionary<string, object> { { "itemname", DI18n.T("items." + itemvo.name.ToLower() + ".name") }, { "price", itemvo.price * eargs.quantity } };
            string content = DI18n.T("warning.purchase-confirm", args);
            ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(content, DI18n.T("common.warning"),
                   false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("common.confirm"), delegate()
                   {
                       // Confirming runs the same BuyAndUse call as the direct path.
                       player.BuyAndUse(itemvo.name, itemvo.tabType, StoreKitManager.TYPE_QUICK_SHOP);
                   }, null));
        }

    }

    //打开详情
    private void HandleDialogContentComponentlistOpenDetailsHandler(object sender, ListItem.ItemEventArgs e)
    {
        ListItem.ItemEventArgs eargs = e;
        DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        proxy.OpenDialog("shopItemDetails", eargs.body as ShopItemVO);
    }


    private void HandleShopDlgshopListUseItemHandler(object sender, System.EventArgs e)
    {
        // The event is declared as EventArgs and cast back to ItemEventArgs to read the item.
        ListItem.ItemEventArgs itemEvent = e as ListItem.ItemEventArgs;
        PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        ShopItemVO itemVO = itemEvent.body as ShopItemVO;
        player.UseItem(itemVO.name);
    }

    /// <summary>
    /// 购买一个物品的回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleShopDlgshopListBuyItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs itemEvent = e as ListItem.ItemEventArgs;
        PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        ShopItemVO itemVO = itemEvent.body as ShopItemVO;
        player.BuyItem(itemVO.name, itemVO.tabType, StoreKitManager.TYPE_QUICK_SHOP);
    }

    #endregion

    /// <summary>
    /// 更新数据
    /// </summary>
    private void UpdateQuickShopList()
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ShopItemVO tempVO = list[i] as ShopItemVO;
                // Refreshes each item's owned count from the item proxy by name, passing an empty
                // string as the second argument.
                tempVO.ownedNum = itemProxy.GetShopItemByName(tempVO.name, string.Empty).ownedNum;
            }
        }
    }

    #endregion
}
