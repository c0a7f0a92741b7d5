/*
 * Feeds a TableView with one row per dragon food: Awake installs the row count, row factory and
 * per-row height delegates, SeedFoodList builds the list and reloads, and each row's fold tween
 * triggers another reload so heights are read again from the food items.
 */
using System;
using System.Collections.Generic;

public class DragonKeepFeed : UnityEngine.MonoBehaviour
{
    public EventHandler<ListItem.ItemEventArgs> UseItemHandler;
    public EventHandler<ListItem.ItemEventArgs> BuyItemHandler;

    public TableView tableView;

    public DragonKeepShopListItemEx itemTemplate;

    private List<DragonFoodVO> foodList;

    public void Awake()
    {
        tableView.numOfRows = NumOfRows;
        tableView.itemForRowAtIndexPath = ItemForRowAtIndexPath;
        tableView.heightForRowAtIndexPath = ItemHeight;
    }

    //call after in PageMediator Awake
    public void PostAwake()
    {
        tableView.GetTotalHeight = getTotalHeight;
    }

    public void SeedFoodList(List<DragonFoodVO> foodList, List<DragonFoodVO> shopList)
    {
        // FindAll makes a new list, so appending shop items leaves the caller's list alone; owned
        // entries stay only if buyable or in stock, shop entries are added unfiltered.
        this.foodList = foodList.FindAll(food => food.buyable || food.Num > 0);
        this.foodList.AddRange(shopList);
        tableView.ReloadData();
    }

    private int NumOfRows(TableView tableView)
    {
        return foodList == null?0: foodList.Count;
    }

    private IListItem ItemForRowAtIndexPath(TableView tableView, int index)
    {
        // Pooled rows are reused and handlers are attached only when a row is created, so reuse
        // never stacks subscriptions; the handler fields' current values are copied then, so later
        // changes to them do not reach existing rows.
        DragonKeepShopListItemEx item = tableView.DequeueReusableItem(DragonKeepShopListItemEx.TypeName) as DragonKeepShopListItemEx;
        if (item == null)
        {
            item = tableView.CreatNewItem(itemTemplate) as DragonKeepShopListItemEx;
            item.UseItemHandler += UseItemHandler;
            item.BuyItemHandler += BuyItemHandler;
            item.FoldHandler += HandleItemFoldHandler;
        }
        item.UpdateContent(foodList[index]);
        return item;
    }

    public float getTotalHeight()
    {
        return tableView.getTotalHeight() + 130f;//130 = 100 + 30
    }

    public float ItemHeight(TableView tableView, int index)
    {
        if (index >= 0 && index < foodList.Count)
        {
            return foodList[index].item_height;
        }
        // Indices outside the list fall back to a height of 220.
        return 220;
    }

    private void HandleItemFoldHandler(object sender, ListItem.ItemEventArgs e)
    {
        tableView.ReloadData();
    }
}
