/*
 * Drives a scrollable shop list whose rows show ShopItemVO entries and pass their buy, use,
 * buy-and-use and details events on to this list's subscribers. SetItems stores the given list and
 * creates the row pool on first use, or grows it to the data count. It then fills and shows one
 * row per entry, hides the rest, and re-runs item layout. Rows are cloned from itemTemplate and
 * kept for reuse, and Data, Open and Close satisfy IUIPage.
 */
using System;
using System.Collections;
using UnityEngine;


public class ShopList : DScrollList, IUIPage
{
    public DListItem itemTemplate;
	
	public int Capacity = 25;
	
    private ArrayList items;
    private GameObject scrollPanel;

    protected BetterList<GameObject> itemsList;

    public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;
    public event EventHandler<ListItem.ItemEventArgs> UseItemHandler;
    public event EventHandler<ListItem.ItemEventArgs> BuyItemHandler;
    public event EventHandler<ListItem.ItemEventArgs> BuyAndUseItemHandler;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    protected void createList()
    {
        this.itemsList = new BetterList<GameObject>();
        this.addItems(this.DataCount);
    }
  
    private void addItems(int count)
    {
        ShopListItem item = null;

        for (int i = 0; i < count; i++)
        {
            item = Instantiate(this.itemTemplate) as ShopListItem;
            this.AddItem(item.gameObject);
            this.itemsList.Add(item.gameObject);

            // This copies the event's current delegate onto the row, so handlers must be
            // subscribed to this list before the rows are created; handlers added later never
            // reach rows that already exist.
            item.BuyItemHandler += this.BuyItemHandler;
            item.UseItemHandler += this.UseItemHandler;
            item.OpenDetailsHandler += this.OpenDetailsHandler;
            item.BuyAndUseItemHandler += this.BuyAndUseItemHandler;
        }
    }


    public void UpdateData()
    {
        int itemsCount = this.itemsList.size;
        int newCount = this.DataCount - itemsCount;

		if ( newCount>0 ) {
			this.addItems(newCount);
			
		}
    }

    public int DataCount
    {
        get
        {
            return this.items.Count;
        }
    }

    

    /// <summary>
    /// 设置数据list 数据
    /// </summary>
    /// <param name="list"></param>
    public void SetItems(ArrayList list, bool isReset = true)
    {
        if (isReset)
        {
            this.ResetPosition();
        }

        this.items = list;


        if (this.itemsList == null)
        {
            this.createList();
        }
        else
        {
            this.UpdateData();
        }
		

        for (int i = 0; i < this.itemsList.size; i++)
        {
            ShopListItem item = this.itemsList[i].GetComponent<ShopListItem>();

            if (i < this.DataCount)
            {
                item.gameObject.SetActive(true);
                // Each list element is expected to be a ShopItemVO; an element of any other type
                // reaches the row as null.
                item.UpdateData(list[i] as ShopItemVO);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        this.ItemsAutoLayout();
    }

    public virtual object Data
    {
        get { return this.data; }
        set { this.data = value; }
    }

    object data;

    /// <summary>
    /// Does nothing by default; subclasses can override it to react when the page opens.
    /// </summary>
    public virtual void Open()
    {

    }

    public virtual void Close()
    {

    }
 
}
