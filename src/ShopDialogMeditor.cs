/*
 * Mediates a shop dialog. On creation it wires the table view's callbacks for cells, row height,
 * row count and total height, subscribes to the dialog's tab-change and show-all events, and
 * restores the show-all choice from PlayerPrefs. Shop data is fetched into `contents`, which holds
 * one ArrayList per tab, and `currentIndex` selects the tab list that every table callback reads.
 * Cells raise buy, use, details and fold events, which lead to PlayerProxy purchases or item use,
 * a details dialog, or a table reload. An item-update notification refreshes the data, and a
 * dark-warp notification closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

    public class ShopDialogMeditor : DialogMediator<ShopDialog>
    {
        /// <summary>
        /// Hides the base NAME with `new`, so the parameterless constructor registers under this
        /// name.
        /// </summary>
        public new const string NAME = "shopDLG";

        private ShopDialog shopDlg;
        private DialogsProxy dialogsProxy;
        public ShopDialogMeditor() : base(NAME, "shopDialog") { }
        public ShopDialogMeditor(string name, string id) : base(name, id) { }

        /// <summary>
        /// Looked up from the facade on each access and not cached; it yields null if the
        /// registered proxy is not a DragonProxy.
        /// </summary>
        protected DragonProxy dragonProxy { get { return Facade.RetrieveProxy("DragonProxy") as DragonProxy; } }

        /// <summary>
        /// Index into contents of the tab list the table callbacks read; it starts at -1, so those
        /// callbacks rely on ChangeCurrentIndex having chosen a tab first.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// Chooses all items versus owned items only; it is passed to GetAllShopData and stored
        /// under Shop_ShowAll, where 0 means show all.
        /// </summary>
        private bool showAll = true;

        protected override void OnDialogCreated(DialogOpeningRequestVO request)
        {
            base.OnDialogCreated(request);

            dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

            shopDlg = request.DialogTypeTemplate.Dialog.Content.GetComponent<ShopDialog>();

            shopDlg.tableView.itemForRowAtIndexPath = CellOfList;
            shopDlg.changeCurrentIndex += ChangeCurrentIndex;

            shopDlg.tableView.heightForRowAtIndexPath = ItemHeight;

            // Toggling is wired only when the dialog has an AllCheckBox; otherwise showAll keeps
            // its default of true.
            if (shopDlg.AllCheckBox)
            {
                shopDlg.showAllHandler += ShowAllHandler;
                // A missing key reads as 0, so a first-time player starts in show-all mode; 1 is
                // stored for owned-only.
                bool isShowAll = PlayerPrefs.GetInt("Shop_ShowAll") == 0;
                if (isShowAll)
                {
                    shopDlg.AllCheckBox.isChecked = true;
                    showAll = true;
                }
                else
                {
                    shopDlg.OwnedCheckBox.isChecked = true;
                    showAll = false;
                }
            }

            // Data is loaded before the row-count and total-height callbacks are assigned;
            // UpdateItems also passes contents to OpenCurrentPage.
            UpdateItems();
            shopDlg.tableView.numOfRows = GetTotalNum;
            shopDlg.tableView.GetTotalHeight = getTotalHeight;
        }

        /// <summary>
        /// Adds a fixed 130 to the table's own computed height, so 1000 becomes 1130; the result is
        /// assigned as the table's GetTotalHeight delegate.
        /// </summary>
        public float getTotalHeight()
        {
            return shopDlg.tableView.getTotalHeight() + 130f;
        }

        /// <summary>
        /// Previous showAll value, which lets ChangeCurrentIndex detect a filter change even when
        /// the tab index has not changed.
        /// </summary>
        bool oldShowAll;

        private void ShowAllHandler(bool showAll)
        {
            // Recording the old value before overwriting makes oldShowAll differ from showAll
            // after a real toggle, which forces the next ChangeCurrentIndex to reset scroll and
            // restore item data.
            oldShowAll = this.showAll;
            this.showAll = showAll;
            // Stored as the inverse of the flag, 0 for show all and 1 for owned only, matching the
            // read in OnDialogCreated.
            PlayerPrefs.SetInt("Shop_ShowAll", showAll ? 0 : 1);
            UpdateItems();
        }

        private void HandleShopDlgshopListOpenDetailsHandler(object sender, EventArgs e)
        {
            // args.body carries the row's ShopItemVO, which is handed to the details dialog as its
            // request data.
            ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
            dialogsProxy.OpenDialog("shopItemDetails", args.body as ShopItemVO, false);
        }

        private void HandleShopDlgshopListUseItemHandler(object sender, EventArgs e)
        {
            ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
            var itemVo = args.body as ShopItemVO;


            PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;

            // Uses the item by name with the quantity selected on the row.
            player.UseItem(itemVo.name, null, args.quantity);
        }

        protected virtual void HandleShopDlgshopListBuyItemHandler(object sender, EventArgs e)
        {
            ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
            PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;

            ShopItemVO vo = args.body as ShopItemVO;
            // Spend threshold used when the multiplier table has no ruby_spend_warn row; any
            // purchase whose total reaches it goes through a confirmation popup.
            int warn = 100;

            // check if there is a ruby spend warning
            if (CSVReader.DT_MAP_NUM_MULTIPLIER != null)
            {
                string warnType = "ruby_spend_warn";
                string warnValue = "0";
                // The row key is the pair (ruby_spend_warn, 0); Contains is checked first so
                // GetItem runs only for an existing row.
                if (CSVReader.DT_MAP_NUM_MULTIPLIER.Contains (new string[2] { warnType, warnValue }))
                    warn = CSVReader.DT_MAP_NUM_MULTIPLIER.GetItem<CSV_MapNumMultiplier>(new string[2] { warnType, warnValue }).value;
            }
            // The list price times the quantity is compared with the threshold. With the default
            // 100, price 30 x 3 = 90 buys at once, while 30 x 4 = 120 asks first.
            if (vo.price * args.quantity < warn)
            {
                player.BuyItem((args.body as ShopItemVO).name, (args.body as ShopItemVO).tabType, StoreKitManager.TYPE_SHOP, null, args.quantity, null);
            }
            else
            {
                Dictionary<string, object> tmpDict = new Dictionary<string, object>();
                tmpDict.Add("itemname", DI18n.T("items."+vo.name.ToLower()+".name"));
                // The confirmation text shows the sale total when the sale price differs from the
                // list price, so price 50, sale_price 40 and quantity 2 show 80.
                if (vo.price == vo.sale_price)
                {
                    tmpDict.Add("price", vo.price * args.quantity);
                }
                else
                {
                    tmpDict.Add("price", vo.sale_price * args.quantity);
                }
                string warningText = DI18n.T("warning.purchase-confirm", tmpDict);

                // The purchase runs only in the confirm callback, so cancelling buys nothing; it
                // uses the same BuyItem arguments as the direct path.
                ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(warningText, DI18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("common.confirm"), delegate()
                    {
                        player.BuyItem((args.body as ShopItemVO).name, (args.body as ShopItemVO).tabType, StoreKitManager.TYPE_SHOP, null, args.quantity, null);
                    }, null, false, false, "", null, ""));
               
            }
        }

        public ShopDialog ShopDLG { get { return shopDlg; } }

        //// PureMVC INotificationHandler implementation

        /// <summary>
        /// Lists the notification interests.
        /// </summary>
        /// <returns>The notification.</returns>
        public override IList<string> ListNotificationInterests()
        {
            // Extends the base list so the dialog's common notifications still arrive.
            IList<string> notifications = base.ListNotificationInterests();

            notifications.Add("ITEM_UPDATED");
            notifications.Add("use_dark_warp_device");

            return notifications;
        }

        /// <summary>
        /// Handles the notification.
        /// </summary>
        /// <param name="notification">Notification.</param>
        public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
        {
            base.HandleDialogNotification(notification);

            switch (notification.Name)
            {
                case "ITEM_UPDATED":
                    // Skips the work when shopDlg has not yet been set by OnDialogCreated.
                    if (ShopDLG != null)
                    {
                        UpdateItems();
                        // After the data reloads, InitFlag is cleared on the visible rows;
                        // ChangeCurrentIndex sets it true again when it reloads the table.
                        ShopDLG.tableView.VisibleItems.ForEach(i => (i as ShopListItem).InitFlag = false);
                        
                    }
                    break;
                case "use_dark_warp_device":
                    if (ShopDLG != null)
                    {
                        // Closes by the same dialog ID that the parameterless constructor passes
                        // to the base class.
                        dialogsProxy.CloseDialogByID("shopDialog");
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates the items.
        /// </summary>
        virtual protected void UpdateItems()
        {
            // Replaces contents wholesale with per-tab lists filtered by showAll.
            contents = ItemProxy.getInstance().GetAllShopData(false, showAll);
            ShopDLG.OpenCurrentPage(contents);
        }

        /// <summary>
        /// Changes the current index.
        /// </summary>
        /// <param name="index">Index.</param>
        private void ChangeCurrentIndex(int index)
        {
            // Scroll reset and item-data restore run only on a real tab switch or after a filter
            // toggle; picking the same tab again with the same filter only reloads.
            if (currentIndex != index || oldShowAll != showAll)
            {
                // Syncing oldShowAll here makes a toggle trigger the reset once rather than on
                // every later call.
                oldShowAll = showAll;
                shopDlg.tableView.ResetPosition();

                // Entries that are not ShopItemVO are skipped by the null check below.
                ArrayList arrayData = contents[index] as ArrayList;
                foreach (object data in arrayData)
                {
                    ShopItemVO vo = data as ShopItemVO;
                    if (vo != null)
                    {
                        vo.RestoreItemData();
                    }
                }
            }

            // Set before ReloadData because the table's row callbacks index contents with
            // currentIndex.
            currentIndex = index;

            shopDlg.tableView.ReloadData();

            // Icons load only for the rows visible after the reload, and each of those rows gets
            // InitFlag set to true.
            shopDlg.tableView.VisibleItems.ForEach(i =>{
                (i as ShopListItem).LoadIcon();
                (i as ShopListItem).InitFlag = true;
            });

            int total = GetTotalNum(shopDlg.tableView);

            // The empty-state label is shown when the current tab has no rows; GetTotalNum reports
            // 0 when the tab entry is not an ArrayList.
            if (shopDlg.emptyTxt != null)
            {
                shopDlg.emptyTxt.gameObject.SetActive(total <= 0);
            }
        }

        /// <summary>
        /// Cell of the list.
        /// </summary>
        /// <returns>The of list.</returns>
        /// <param name="tableView">Table view.</param>
        /// <param name="index">Index.</param>
        private ListItem CellOfList(TableView tableView, int index)
        {

            // A pooled ShopListItemEx is reused when available, and handlers are attached only to
            // newly created cells, so each cell subscribes once.
            ShopListItemEx cell = tableView.DequeueReusableItem(ShopListItemEx.TypeName) as ShopListItemEx;
            if (cell == null)
            {
                cell = tableView.CreatNewItem(shopDlg.itemTemplate) as ShopListItemEx;
                cell.BuyItemHandler += HandleShopDlgshopListBuyItemHandler;
                cell.UseItemHandler += HandleShopDlgshopListUseItemHandler;
                cell.OpenDetailsHandler += HandleShopDlgshopListOpenDetailsHandler;
				cell.FoldHandler += HandleItemFoldHandler;
            }

            ArrayList arr = contents[currentIndex] as ArrayList;
            // Indices past the end of the tab list get a "more" footer cell, and the
            // ShopListItemEx obtained above is not returned.
            if (index >= 0 && index < arr.Count)
            {
                cell.Data = arr[index];
                cell.UpdateContent();
            }
            else
            {
                TableViewItemMore moreItem = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
                if (moreItem == null)
                {
                    moreItem = tableView.CreatNewItem(shopDlg.LeaderBoardListItemMoreTemplate) as TableViewItemMore;
                }
                // The footer is reset to Normal each time it is handed out, so a reused one
                // carries no earlier state.
                moreItem.state = TableViewItemMore.State.Normal;
                return moreItem;
            }
            return cell;
        }

		/// <summary>
		/// Reloads the table and the visible icons after a fold; InitFlag is left unchanged here.
		/// </summary>
		private void HandleItemFoldHandler (object sender, ListItem.ItemEventArgs e)
		{
            shopDlg.tableView.ReloadData();
            shopDlg.tableView.VisibleItems.ForEach(i => (i as ShopListItem).LoadIcon());
		}	

        /// <summary>
        /// Gets the total number.
        /// </summary>
        /// <returns>The total number.</returns>
        /// <param name="tableView">Table view.</param>
        private int GetTotalNum(TableView tableView)
        {
            // The tableView parameter is not used; the count comes from the current tab list.
            ArrayList arr = contents[currentIndex] as ArrayList;
            if (arr != null)
            {
                return arr.Count;
            }
            return 0;
        }

        /// <summary>
        /// Per-tab lists from GetAllShopData, indexed by currentIndex, with each entry read as an
        /// ArrayList of ShopItemVO.
        /// </summary>
        protected System.Collections.ArrayList contents;

        /// <summary>
        /// Each item supplies its own height, and rows outside the list, such as the footer, get
        /// 220.
        /// </summary>
        public float ItemHeight(TableView tableView, int index)
        {
            ArrayList arr = contents[currentIndex] as ArrayList;
            if (index >= 0 && index < arr.Count)
            {
                return (arr[index] as ShopItemVO).item_height;
            }
            return 220f;
        }
    }
