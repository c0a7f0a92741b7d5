/*
 * Shows food entries in a table view by handing it row count, row item and row height callbacks in
 * Awake, with PostAwake also replacing its total-height callback. SeedFoodList builds the row list
 * and reloads the table. Rows are pooled; a newly created row gets the buy, use and fold handlers.
 * A fold on any row reloads the table so that row heights are read again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedShopDialog : MonoBehaviour
{
	#region ui

	[AutoBind]
	public TableView tableView;

	public System.EventHandler<ListItem.ItemEventArgs> BuyItemHandler;
	public System.EventHandler<ListItem.ItemEventArgs> UseItemHandler;

	public FeedShopListItemEx itemTemplate;

	#endregion

	#region tableview data

	private List<DragonFoodVO> foodList;
	#endregion



	public void Awake()
	{
		this.tableView.numOfRows = NumOfRows;
		this.tableView.itemForRowAtIndexPath = ItemForRowAtIndexPath;
		this.tableView.heightForRowAtIndexPath = ItemHeight;
	}

	public void PostAwake ()
	{
		this.tableView.GetTotalHeight = getTotalHeight;
	}


	public void SeedFoodList (List<DragonFoodVO> foodList,List<DragonFoodVO> shopList)
	{
		// A food is kept only if it can be bought or at least one is owned; shop entries are
		// appended unfiltered, so they come after the kept foods.
		this.foodList = foodList.FindAll ((DragonFoodVO food) => {
			return food.buyable || food.Num > 0;
		});
		this.foodList.AddRange (shopList);
		tableView.ReloadData ();
	}

	int NumOfRows (TableView tableView)
	{
		// Until SeedFoodList runs, the list is null and the table shows no rows.
		return this.foodList == null ? 0 : this.foodList.Count;
	}

	IListItem ItemForRowAtIndexPath(TableView tableView, int index)
	{
		FeedShopListItemEx item = tableView.DequeueReusableItem(FeedShopListItemEx.TypeName) as FeedShopListItemEx;
		// Handlers are attached only when a row is first created, so a reused row keeps the
		// delegates that were current at its creation.
		if (item == null)
		{
			item = tableView.CreatNewItem(itemTemplate) as FeedShopListItemEx;
			item.BuyItemHandler+=BuyItemHandler;
			item.UseItemHandler+=UseItemHandler;
			item.FoldHandler += HandleItemFoldHandler;
		}


		item.UpdateContent(this.foodList[index]);
		return item;
	}

	public float getTotalHeight ()
	{
		// Adds a fixed 130 units to the height the table computes itself.
		return this.tableView.getTotalHeight()+130f;
	}

	void HandleItemFoldHandler (object sender, ListItem.ItemEventArgs e)
	{
		// The reload makes the table call ItemHeight again, picking up the item_height the row has
		// just changed.
		this.tableView.ReloadData ();
	}

	public float ItemHeight(TableView tableView, int index)
	{
		// An index outside the list falls back to 220, which is also the default unfold_height of
		// FeedShopListItemEx.
		if(index>=0 && index <foodList.Count)
			return foodList[index].item_height;
		return 220f;
	}
}
