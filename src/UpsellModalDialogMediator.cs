/*
 * Shows a popup listing shop items taken from an event trigger, filtered to the visible ones,
 * along with the player's ruby balance, and sends buy, use and details taps to the player or
 * dialogs proxies. OnDialogCreated builds the item list and gives the table view its row-count and
 * cell callbacks, which both read that list. Item-update notifications re-fetch every listed item
 * by name and reload the table, while ruby updates only refresh the balance label. The list is the
 * state shared by all these paths.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class UpsellModalDialogMediator : DialogMediator<UpsellModalDialog>
{
  public new const string NAME = "upsellModalDialogPanel";
  /// <summary>
  /// Assigned in OnDialogCreated; the notification handler checks it for null before touching the
  /// list, so early notifications are ignored.
  /// </summary>
  private DialogsProxy dialogyProxy;
  /// <summary>
  /// Holds ShopItemVO entries in display order; list index equals table row index.
  /// </summary>
  private ArrayList list;
  private static Dictionary<string, int> bun;

  public UpsellModalDialogMediator() : base(NAME, "upsell_modal_dialog") { }

  public override IList<string> ListNotificationInterests()
  {
    // Appends to the base interests rather than replacing them, so notifications the base class
    // handles still arrive.
    IList<string> interests = base.ListNotificationInterests();

    interests.Add("ITEM_UPDATED");
    interests.Add("updateRuby");
    
    return interests;
  }

  public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
  {  
    base.HandleDialogNotification(notification);
    
    switch (notification.Name)
    {
    case "BUILDING_UPDATED":
    case "ITEM_UPDATED":
      if (dialogyProxy != null && DialogContentComponent != null)
      {
        DialogContentComponent.lblRuby.text = PrivetorUtilities.Utils.FormattedNumber(PlayerProxy.Instance.PlayerVO.rubies);
        
        // Each entry is replaced in place with a fresh lookup by name, so the row count and order
        // stay the same and only the shown data changes.
        for (int i = 0; i < list.Count; i++)
        {
          ShopItemVO vo = list[i] as ShopItemVO;
          list[i] = ItemProxy.getInstance().GetShopItemByName(vo.name, string.Empty, false);
        }
        
        DialogContentComponent.tableView.ReloadData();
      }
      break;
      
    case "updateRuby":
      if (dialogyProxy != null && DialogContentComponent != null)
      {
        DialogContentComponent.lblRuby.text = PrivetorUtilities.Utils.FormattedNumber(PlayerProxy.Instance.PlayerVO.rubies);
      }
      break;
    }
  }

  protected override void OnDialogCreated(DialogOpeningRequestVO request)
  {
    base.OnDialogCreated(request);
    
    dialogyProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
    EventTriggerVO vo = request.Data as EventTriggerVO;
    
    // A new list on each opening, so entries from an earlier opening never carry over.
    list = new ArrayList();
    Debuger.Log ("vo.items => " + vo.items.Count);
    
    // Items are resolved to the shop's own entries by name, and only those passing CheckVisible
    // are kept, so five trigger items with two hidden give three rows.
    foreach (object obj in vo.items){
      string name = (obj as ShopItemVO).name;
      ShopItemVO svo = ItemProxy.getInstance().GetShopItemByName(name, string.Empty, false);
      if (ItemProxy.getInstance().CheckVisible(svo)){
        list.Add(svo);
      }
    }
    
    (this.Dialog as PopupDialog).Title = vo.title;
    DialogContentComponent.lblDesc.text = vo.desc;
    DialogContentComponent.lblRuby.text = PrivetorUtilities.Utils.FormattedNumber(PlayerProxy.Instance.PlayerVO.rubies);
    // Callbacks are set before ReloadData, because the reload asks them for the row count and
    // cells.
    DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;
    DialogContentComponent.tableView.numOfRows = GetTotalNum;
    DialogContentComponent.tableView.ResetPosition();
    DialogContentComponent.tableView.ReloadData();
  }

  private void HandleDialogContentComponentshopListOpenDetailsHandler(object sender, ListItem.ItemEventArgs e)
  {
    ListItem.ItemEventArgs itemEventArgs = e;
    DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
    proxy.OpenDialog("shopItemDetails", itemEventArgs.body as ShopItemVO, false);
  }

  private void HandleShopDlgshopListUseItemHandler(object sender, EventArgs e)
  {
    ListItem.ItemEventArgs itemEventArgs = e as ListItem.ItemEventArgs;
    PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
    player.UseItem((itemEventArgs.body as ShopItemVO).name, null, 1);
  }

  private void HandleShopDlgshopListBuyItemHandler(object sender, EventArgs e)
  {
    ListItem.ItemEventArgs itemEventArgs = e as ListItem.ItemEventArgs;
    PlayerProxy player = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
    // The dialog's own name is passed along with the upsell type constant.
    player.BuyItem((itemEventArgs.body as ShopItemVO).name, "upsell_modal_dialog", StoreKitManager.TYPE_UPSELL_MODEL, null, 1, null);
  }

  /// <summary>
  /// Reuses a dequeued cell when one exists; the three handlers are attached only to newly created
  /// cells, so a reused cell is never subscribed twice. An out-of-range index returns the cell with
  /// its previous data.
  /// </summary>
  private ListItem CellOfList(TableView tableView, int index)
  {
    ShopListItem item = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;

    if (item == null)
    {
      item = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as ShopListItem;
      item.BuyItemHandler += new EventHandler<ListItem.ItemEventArgs>(HandleShopDlgshopListBuyItemHandler);
      item.UseItemHandler += new EventHandler<ListItem.ItemEventArgs>(HandleShopDlgshopListUseItemHandler);
      item.OpenDetailsHandler += new EventHandler<ListItem.ItemEventArgs>(HandleDialogContentComponentshopListOpenDetailsHandler);
    }

    if (index >= 0 && index < list.Count)
    {
      item.Data = list[index];
      item.UpdateContent();
    }
    return item;
  }

  private int GetTotalNum(TableView tableView)
  {
    // Returns 0 until OnDialogCreated has built the list.
    return list != null ? list.Count : 0;
  }
}
