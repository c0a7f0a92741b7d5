/*
 * A foldable list entry: a header over a table of rows built from listItemPrefab. The row count,
 * data, height and fold state come from virtual members that subclasses override. UpdateContent
 * makes the row count match ItemCount, refreshes rows through SetItemData, records the expanded
 * height, sets the fold controls, hides the table when folded and resizes the background. OnFold
 * changes no state itself; it only computes start and end heights and passes them to
 * foldAnimHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FoldableListItem : ListItem {
	public delegate void FoldAnimHandler(int foldId, bool bFolded, float fromVal, float toVal, float time);
	
	public Transform table;
	public Transform listItemPrefab;
	public Transform background;
	public Transform buttonFold;
	public Transform buttonUnfold;
	public Transform arrowFold;
	public Transform arrowUnfold;

	public float header_size = 44;
	public float cellitem_size = 166;
	public float bottom_size = 20;
	
	public FoldAnimHandler foldAnimHandler;
	private float fExpandSize = 0;

	protected List<GameObject> itemList = new List<GameObject>();
	
    public virtual int      Id          { get { return -1; } }
    public virtual int      ItemCount   { get { return 1; } }
	public virtual float	ItemHeight	{ get { return 10; } }
    public virtual bool     Folded      { get { return false; } }

    public virtual void     SetItemData(ref GameObject item, int index, bool bInit){}
	public virtual void		OnUpdateContent(){}
 
	public override void UpdateContent()
    {
        int originalCount = itemList.Count;
        if (ItemCount > originalCount)
        {
			for (int i = 0; i < originalCount; ++i)
			{
				UpdateItem (i);
			}
			
            //add
            for (int i = originalCount; i < ItemCount; ++i)
            {
                GameObject go = UnityEngine.Object.Instantiate(listItemPrefab.gameObject) as GameObject;
				go.transform.localPosition = Vector3.zero;
                AddItem(go, i);
            }
        }
        else
        {
            //del
            for (int i = originalCount - 1; i >= ItemCount; --i)
            {
                // Rows are deleted from the end backwards so the remaining indices stay valid.
                DeleteItem(i);
            }

			for (int i = 0; i < ItemCount; ++i)
			{
				UpdateItem (i);
			}
        }

		// Expanded height of the rows: 3 rows of the default 166 give 498.
		fExpandSize = cellitem_size * itemList.Count;

        SetFoldUI(Folded);
        HideTable(Folded);
        
        Refresh();

		OnUpdateContent();
    }

    private void AddItem(GameObject item, int index)
    {
        if (item == null)
        {
			Debuger.LogError("[FoldableListItem]: Can not add null item to list!");
            return;
        }

        itemList.Add(item);

        SetItemData(ref item, index, true);

		// New rows go below the header, one cellitem_size per row, at the background's x. With the
		// defaults the third row is offset to y -44 - 332 = -376.
		var backgroundPos = new Vector3(background.localPosition.x, -header_size - cellitem_size * (itemList.Count - 1), 0);
        // A row already under table keeps its position and gets no offset.
        if (item.transform.parent != table)
        {
			var _cp = item.transform.localPosition;
			var _cs = item.transform.localScale;
            item.transform.parent = table;
			item.transform.localPosition = _cp + backgroundPos;

			item.transform.localScale = _cs;
        }
    }

    private void UpdateItem(int index)
    {
        // Rows are found by table child index, so table's children must stay in the same order as
        // itemList. Indices past the end are ignored.
        if (index < table.childCount)
        {
            GameObject item = table.GetChild(index).gameObject;
            if (item != null)
            {
                SetItemData(ref item, index, false);
            }
        }
    }

    private void DeleteItem(int index)
    {
        itemList.RemoveAt(index);

        Transform t = table.GetChild(index);
        if (t != null)
        {
            // Unparenting first takes the row out of table right away, since Destroy only
            // completes at the end of the frame.
            t.transform.parent = null;
            UnityEngine.Object.Destroy(t.gameObject);
        }
    }
        
    private void Refresh()
    {
        Vector3 vec = background.localScale;
        vec.y = ItemHeight - bottom_size;
        background.localScale = vec;
    }

    private void HideTable(bool bHide)
    {
        if (table != null)
        {
            table.gameObject.SetActive(!bHide);
        }
    }

    private void SetFoldUI(bool bFolded)
    {
        arrowFold.gameObject.SetActive(bFolded);
        arrowUnfold.gameObject.SetActive(!bFolded);
        buttonFold.gameObject.SetActive(bFolded);
        buttonUnfold.gameObject.SetActive(!bFolded);
    }

	public void OnFold()
	{
		float fFrom = 0;
		float fTo = 0;
		bool bFold = false;
		if (Folded)
		{
			// With the defaults and 3 rows, unfolding animates from 64 to 562 and folding from 562
			// to 64, over 0.1 seconds.
			fFrom = header_size + bottom_size;
			fTo = header_size + bottom_size + fExpandSize;

			bFold = false;
		}
		else
		{
			fFrom = header_size + bottom_size + fExpandSize;
			fTo = header_size + bottom_size;

			bFold = true;
		}

		if (foldAnimHandler != null)
		{
			foldAnimHandler(Id, bFold, fFrom, fTo, 0.1f);
		}
    }
}
