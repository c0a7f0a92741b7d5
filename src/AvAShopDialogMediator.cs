/*
 * An AvA item shop built on the general shop mediator. UpdateItems fills contents with three
 * categories (boost, speed-up and general AvA items) and reopens the current page. The buy handler
 * sends each purchase with an "ava" flag, and first asks for confirmation when the total cost
 * reaches a warning threshold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvAShopDialogMediator : ShopDialogMeditor
{
	public const string NAME = "AVA_shopDLG";
	
    public AvAShopDialogMediator()
        : base(NAME, "AvA_shop")
    {
		
	}

    protected override void UpdateItems()
    {
        // The order of the Add calls sets the order of the categories.
        contents = new ArrayList();
        contents.Add(ItemProxy.getInstance().ItemManifestToShopItem(ItemsManifestProxy.itemsManifestVO.Items(ItemType.boost_AvA), ItemType.boost_AvA, false, true, true));
        contents.Add(ItemProxy.getInstance().ItemManifestToShopItem(ItemsManifestProxy.itemsManifestVO.Items(ItemType.speedup_AvA), ItemType.speedup_AvA, false, true, true));
        contents.Add(ItemProxy.getInstance().ItemManifestToShopItem(ItemsManifestProxy.itemsManifestVO.Items(ItemType.general_AvA), ItemType.general_AvA, false, true, true));
        ShopDLG.OpenCurrentPage(null);
    }

    protected override void HandleShopDlgshopListBuyItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs item = e as ListItem.ItemEventArgs;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        
        ShopItemVO data = item.body as ShopItemVO;
        System.Collections.Generic.Dictionary<string ,string > dict = new System.Collections.Generic.Dictionary<string ,string >();
        // Extra request parameter marking the purchase as an AvA one.
        dict["ava"] = "1";
        // The threshold defaults to 100 and is replaced by the "ruby_spend_warn" row's value when
        // the table has one. For example, price 30 × 3 = 90 is bought at once, while 30 × 4 = 120
        // asks first.
        int maxnum = 100;
        if(CSVReader.DT_MAP_NUM_MULTIPLIER != null
		   && CSVReader.DT_MAP_NUM_MULTIPLIER.Contains(new string[] { "ruby_spend_warn", "0" }))
		{
			maxnum = CSVReader.DT_MAP_NUM_MULTIPLIER.GetItem<CSV_MapNumMultiplier>(new string[] { "ruby_spend_warn", "0" }).value;
		
		}
        if (data.price * item.quantity < maxnum)
        {
            //购买
            playerProxy.BuyItem((item.body as ShopItemVO).name, (item.body as ShopItemVO).tabType, StoreKitManager.TYPE_SHOP, null, item.quantity, dict);
        }
        else
        {
            //弹窗
            Dictionary<string, object> paramDict1 = new Dictionary<string, object>();
            paramDict1.Add("itemname", PrivetorUtilities.DI18n.T("items." + data.name.ToLower() + ".name"));
            paramDict1.Add("price",data.price*item.quantity);
            string confirmTips = PrivetorUtilities.DI18n.T("warning.purchase-confirm", paramDict1);

            // Confirming makes the same BuyItem call as the direct path; cancelling buys nothing.
            ApplicationFacade.Instance.PopupConfirmDialog(
                new ConfirmationVO(confirmTips, PrivetorUtilities.DI18n.T("common.warning"),
                    false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, PrivetorUtilities.DI18n.T("common.confirm"),
                    () => {
                        playerProxy.BuyItem((item.body as ShopItemVO).name, (item.body as ShopItemVO).tabType, StoreKitManager.TYPE_SHOP, null, item.quantity, dict);
                    }));
        }
    }
	
}
