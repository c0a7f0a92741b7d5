/*
 * Mediates the item details dialog: it sets the title, fills the content component from the
 * ShopItemVO passed as request data, and builds table rows listing what the item contains. Armor
 * entries come first at one per row, followed by ordinary items packed two per row, so every row
 * index is split at GetArmorsCount. The content component's use event can use the item directly or
 * claim a level-up chest from the server, and it then closes the dialog. A use_chest_item
 * notification opens the box-animation dialog once the first-time experience is complete.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PureMVC.Interfaces;
using PrivetorUtilities;

using UnityEngine;

    public class ShopItemDetailsMeditor : DialogMediator<ShopItemDetails>
    {
        /// <summary>
        /// Hides the base NAME with `new`.
        /// </summary>
        public new const string NAME = "shopItemDetailsDLG";


        /// <summary>
        /// Non-armor entries, shown two per table row, are cleared and rebuilt on each
        /// OnDialogCreated.
        /// </summary>
        private List<object> itemsNormal = new List<object>();
        /// <summary>
        /// Armor entries, shown one per row before the normal items, are taken directly from
        /// vo.show_eqs and may be null.
        /// </summary>
        private List<DragonArmor> armors = new List<DragonArmor>();

        protected DragonProxy dragonProxy { get { return Facade.RetrieveProxy("DragonProxy") as DragonProxy; } }
        protected CityProxy CityProxy { get { return Facade.RetrieveProxy("cityProxy") as CityProxy; } }
        /// <summary>
        /// Resolves the current city's detail on each access; GetArmorItem uses it to find the
        /// dragon that owns a set piece.
        /// </summary>
        protected CityDetail city { get { return CityProxy.GetCityById(CityProxy.City.id).city; } }
        /// <summary>
        /// Registers the mediator for both the plain details dialog ID and the box-animation dialog
        /// ID.
        /// </summary>
        public ShopItemDetailsMeditor() : base(NAME, new string[]{"shopItemDetails", "shopItemDetailsBoxAnim"}) { }


        protected override void OnDialogCreated(DialogOpeningRequestVO request)
        {
            base.OnDialogCreated(request);

            var vo = request.Data as ShopItemVO;

            string tmpDialogTitle = null;
            // An explicit dialogTitle wins. Otherwise a chest bought in quantity gets a quantity
            // title, where bought_count 3 fills quantity with "3", and any other item keeps the
            // dialog's current title.
            if (string.IsNullOrEmpty(vo.dialogTitle))
            {
                if (vo.bought_count>0)
                {
                    Dictionary<string,object> argsDict = new Dictionary<string, object>();
                    argsDict["quantity"] = vo.bought_count.ToString();
                    tmpDialogTitle = DI18n.T("dialogs.title.chest-title-quantity", argsDict);
                }
                else
                {
                    tmpDialogTitle = Dialog.Title;
                }
            }
            else
            {
                tmpDialogTitle = vo.dialogTitle;
            }
            this.Dialog.Title = tmpDialogTitle;

            var component = this.DialogContentComponent;
            component.setContent(vo);

            var containedItems = vo.contained_items;
            var containedEqs = vo.contained_eqs;
            var showItems = vo.show_items;
            this.armors = vo.show_eqs;
            itemsNormal.Clear();

            // If either show_items or show_eqs is set, contained rubies, items and equipment are
            // not listed at all, and armors come only from show_eqs.
            if (showItems != null || this.armors != null)
            {
                this.ProcessChestItems(showItems, this.itemsNormal, false);
			}
			else
			{
	            // Rubies become a synthetic row with a fixed icon, added first so they lead the
	            // normal items.
	            if (vo.contained_rubies != 0)
				{
					var item = new ShopItemVO();
					item.title = DI18n.T("items.ruby.name");
					item.icon = "ruby_item";
					item.ownedNum = vo.contained_rubies;
					this.itemsNormal.Add(item);
				}

				this.ProcessChestItems(containedItems, itemsNormal, false);
				this.ProcessChestItems(containedEqs, itemsNormal, true);
			}

            // Handlers and table callbacks are assigned after the row lists are built, and
            // ReloadData runs last so the first layout sees the final counts.
            this.RegisterGuidanceObjects();
            component.UseItemHandler += this.HandleShopItemUseItemHandler;

            DialogContentComponent.tableView.itemForRowAtIndexPath = this.CellOfList;
            DialogContentComponent.tableView.numOfRows = this.GetTotalNum;
            DialogContentComponent.tableView.heightForRowAtIndexPath = this.ContentHeight;
			DialogContentComponent.tableView.ReloadData();
            Dialog.HasCloseButton = vo.hasCloseButton;

            // Popup dialogs are resized after the table has reloaded.
            if (Dialog is PopupDialog)
            {
                (Dialog as PopupDialog).UpdateSize();
            }
        }

        /// <summary>
        /// Processes the chest items.
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="items"></param>
        /// <typeparam name="T"></typeparam>
        private void ProcessChestItems<T>(IDictionary<string, T> dic, List<object> items, bool isEqs)
        {
            // A null dictionary adds no rows.
            if (dic == null) return;

            foreach (var kv in dic)
            {
                var key = kv.Key;
                // Convert.ToInt32 lets maps with different value types share this method; a value
                // that cannot be converted throws.
                var val = Convert.ToInt32(kv.Value);
                var tmpVO = new ShopItemVO();

                // Equipment keys resolve through the armor lookup's title, desc and ico fields,
                // and other keys go through the item manifest and the shop-item conversion. Only
                // the display fields and the count are copied into a fresh VO.
                if (isEqs)
                {
                    var item = ItemProxy.getInstance().GetArmorByType(key);
                    tmpVO.title = item["title"];
                    tmpVO.desc = item["desc"];
                    tmpVO.icon = item["ico"];
                    tmpVO.ownedNum = val;
                }
                else
                {
                    var itemVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(key);
                    var item = (Facade as ApplicationFacade).ItemProxy.ItemManifestToShopItem(itemVO, String.Empty, false);
                    tmpVO.title = item.title;
                    tmpVO.desc = item.desc;
                    tmpVO.icon = item.icon;
                    tmpVO.ownedNum = val;
                }

                items.Add(tmpVO);
            }
        }

        /// <summary>
        /// register all the gameobject we need to dim or guide here
        /// </summary>
        private void RegisterGuidanceObjects()
        {
            this.RegisterGuidanceDisplayObject(DialogContentComponent.useButton.gameObject, "chestDetailsUseButton");
        }

        #region dialog call backs
        /// <summary>
        /// Handles the shop item use item handler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HandleShopItemUseItemHandler(object sender, EventArgs e)
        {
            ListItem.ItemEventArgs inE = e as ListItem.ItemEventArgs;
            ShopItemVO vo = inE.body as ShopItemVO;
            // Before the first-time experience is complete, the item is used here with quantity 1;
            // after that, this handler does not call UseItem.
            if (!ApplicationVO.fte_complete)
            {
                PlayerProxy.Instance.UseItem(vo.name, null, 1);
            }

            // A level-up chest is also claimed on the server by its id, and
            // LoadRewardsListCompleteHandler applies the response. The dialog closes at once,
            // without waiting for that response.
            if (vo.levelup_chest)
            {
                Dictionary<string, string> query1 = new Dictionary<string, string>();
                query1.Add("id", vo.levelup_chest_id.ToString());
                DServerConnection.instance.Post<LevelUpChestResponsePost>("levelup_chests/claim_levelup", query1, LoadRewardsListCompleteHandler);
            }

            DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            proxy.CloseCurrentDialog();
        }

        /// <summary>
        /// Raises the load rewards list complete event.
        /// </summary>
        /// <param name="vo">Vo.</param>
        private void LoadRewardsListCompleteHandler(LevelUpChestResponsePost vo)
        {
            // The player is reseeded only when the response includes player data, but the two
            // chest flags are copied in every case.
            if (vo.result.player != null)
            {
                PlayerProxy.Instance.Seed(vo.result.player);
            }

            PlayerProxy.Instance.PlayerVO.has_completed_chest = vo.result.has_completed_chest;
            PlayerProxy.Instance.PlayerVO.claimed_all_chest = vo.result.claimed_all_chest;

            // Sent after PlayerVO is updated, so listeners read the new chest flags.
            SendNotification("haveLevelUpChest");
            SendNotification("updateLevelUpChestList", vo.result.levelup_chests);
        }
        #endregion


        #region  UI framework methods
        /// <summary>
        /// Lists the notification interests.
        /// </summary>
        /// <returns>The notification.</returns>
        public override IList<string> ListNotificationInterests()
        {
            IList<string> notifications = base.ListNotificationInterests();

            notifications.Add("use_chest_item");
            return notifications;
        }
        /// <summary>
        /// Handles the notification.
        /// </summary>
        /// <param name="notification">Notification.</param>
        public override void HandleNotification(INotification notification)
        {
            base.HandleNotification(notification);
            switch (notification.Name)
            {
                case "use_chest_item":
                    // Ignored when the body is null or the first-time experience is not complete;
                    // the body becomes the ShopItemVO for the new dialog.
                    if (notification.Body != null)
                    {
                        if (ApplicationVO.fte_complete)
                        {
        
                            DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                            proxy.OpenDialog("shopItemDetailsBoxAnim", notification.Body as ShopItemVO);   
                        }
                    }
                    break;
            }

        }
        #endregion

        #region table view methods
        private int GetItemsNormalCount()
        {
            // Two items per row, rounded up, so 5 items need 3 rows and the last row has only a
            // left item.
            return (int)Math.Ceiling(this.itemsNormal.Count / 2f);
        }

        private ListItem CellOfList(TableView tableView, int index)
        {
            // armors come first
            if (index < this.GetArmorsCount())
            {
                return this.GetArmorItem(tableView, index);
			}

            var cell = tableView.DequeueReusableItem(ShopItemDetailsDoubleItem.TypeName) as ShopItemDetailsDoubleItem;
            if (cell == null)
            {
                cell = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as ShopItemDetailsDoubleItem;
			}

	        // Moves the table index into pair-row space: with 2 armors, table row 4 becomes pair
	        // row 2, which shows items 4 and 5.
	        index -= this.GetArmorsCount();
	        if (index < this.GetItemsNormalCount())
	        {
	            var leftIndex = index * 2;
	            cell.leftItem.Data = this.itemsNormal[leftIndex];

                var rightIndex = index * 2 + 1;
                // With an odd count the last row hides its right half: for 5 items, pair row 2 has
                // left index 4 and right index 5, which is out of range.
                var hasRightItem = rightIndex < this.itemsNormal.Count;
                if (hasRightItem)
                {
                    cell.rightItem.Data = this.itemsNormal[rightIndex];
                }
                cell.rightItem.gameObject.SetActive(hasRightItem);
            }
            return cell;
        }

        private ArmorPackItem GetArmorItem(TableView tableView, int index)
        {
            ArmorPackItem cell;
            // The set-armor template is used only for a non-zero set id that resolves to a config;
            // any other piece uses the plain armor template.
            if (this.armors[index].set_armor_id == 0 || this.dragonProxy.GetSetArmorByID(this.armors[index].set_armor_id) == null)
            {
                cell = tableView.DequeueReusableItem(ArmorPackItem.TypeName) as ArmorPackItem;
                if (cell == null)
                {
                    cell = tableView.CreatNewItem(this.DialogContentComponent.armorTemplate) as ArmorPackItem;
                }
            }
            else
            { 
                cell = tableView.DequeueReusableItem(SetArmorPart.TypeName) as SetArmorPart;
                if (cell == null)
                {
                    cell = tableView.CreatNewItem(this.DialogContentComponent.setArmorTemplate) as ArmorPackItem;
                }
                SetArmorPart setArmor = cell as SetArmorPart;
                int set_armor_id = this.armors[index].set_armor_id;
                SetArmorConfig config = this.dragonProxy.GetSetArmorByID(set_armor_id);
                // The config's dragon type selects the city's dragon, whose current armors are
                // passed to the set UI.
                GreatDragon dragon = this.city.GetDragonByType(config.dragon_type);
                DragonArmors armors = dragon.armors;
                setArmor.SetSetarmorUI(config, this.armors[index], armors);
            }

            cell.Data = this.armors[index];
            // Sell and equip buttons are hidden on every armor row shown here.
            cell.btnSell.gameObject.SetActive(false);
            cell.btnEquip.gameObject.SetActive(false);

            return cell;
        }

        private int GetTotalNum(TableView tableView)
        {
            return GetItemsNormalCount() + this.GetArmorsCount();
        }

        private int GetArmorsCount()
        {
            return this.armors == null ? 0 : this.armors.Count;
        }

        /// <summary>
        /// Follows the same template choice as GetArmorItem: set-armor rows are 420, plain armor
        /// rows 200, and item pair rows 140.
        /// </summary>
        private float ContentHeight(TableView tableView, int index)
        {
            if (index < this.GetArmorsCount())
            {
                return this.armors[index].set_armor_id > 0 && this.dragonProxy.GetSetArmorByID(this.armors[index].set_armor_id) != null ? 420 : 200;
            }
            return 140;
        }
        #endregion
    }
