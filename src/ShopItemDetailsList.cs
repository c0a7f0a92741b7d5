/*
 * Shows the entries of one shop item's contained_items dictionary as rows in a scroll list.
 * SetItems turns each key/value pair into a two-element ArrayList and stores it as the data. It
 * then creates the row pool on first use, or grows it to the data count, and shows and fills one
 * row per entry while hiding any spare rows. Rows are cloned from itemTemplate and never destroyed
 * here, so the pool only grows across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ShopItemDetailsList : DScrollList
{
    public DListItem itemTemplate;
	
	public int Capacity = 5;
	
    private ArrayList items;
    private DScrollList scrollList;
    private GameObject scrollPanel;

    protected BetterList<GameObject> itemsList;

    protected void createList()
    {
        itemsList = new BetterList<GameObject>();
        addItems(this.DataCount);
    }
  
    private void addItems(int count)
    {
        ShopItemDetailsItem item = null;

        for (int i = 0; i < count; i++)
        {
            item = (ShopItemDetailsItem)Instantiate(this.itemTemplate);
            this.AddItem(item.gameObject);
            this.itemsList.Add(item.gameObject);
        }
    }


    public void UpdateData()
    {
        // Grows the pool only: with 3 rows and 5 entries it adds 2, while with 3 rows and 2
        // entries it adds none and SetItems hides the extra row.
        int itemsCount = this.itemsList.size;
        int newCount = this.DataCount - itemsCount;

        if (newCount > 0)
        {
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
    /// <param name="vo"></param>
    public void SetItems(ShopItemVO vo, bool isReset=true)
    {
		IDictionary<string, object> containedItems = vo.contained_items;
        ArrayList l = new ArrayList();
        foreach (KeyValuePair<string, object> item in containedItems)
        {
            l.Add(new ArrayList() { item.Key, item.Value });
        }

        if (isReset)
        {
            this.ResetPosition();
        }

        this.items = l;

        if ( this.itemsList == null ) {
            this.createList();
        } else {
            this.UpdateData();
        }

        for (int i = 0; i < this.itemsList.size; i++)
        {
            ShopItemDetailsItem item = this.itemsList[i].GetComponent<ShopItemDetailsItem>();

            if (i < this.DataCount)
            {
                item.gameObject.SetActive(true);
                // Each entry is [key, value]; the key fills both text arguments and the value goes
                // through Convert.ToInt32.
                item.UpdateData((l[i] as ArrayList)[0].ToString(), (l[i] as ArrayList)[0].ToString(), Convert.ToInt32((l[i] as ArrayList)[1]));
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }
}
