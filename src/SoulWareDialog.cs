/*
 * Fills a grid with the ware's souls, each with its quantity, plus a soul piece cell when the
 * piece quantity is nonzero. SetData switches between the empty text and the grid background,
 * stops any unfinished fill, and starts the FreshUI coroutine. That coroutine hides every cell,
 * waits a frame, sizes the background, sorts the souls, and activates cells a row of four at a
 * time, one row per frame. Cells are reused from inactive grid children, or cloned from the prefab
 * when none are free. Clicks are forwarded through onClickSoulItem and onClickSoulPiece.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoulWareDialog : MonoBehaviour
{
    public UIGrid grid;
    public UISprite gridBg;
    public UILabel emptyTxt;
    public SoulWareItem itemPrefab;

    public System.Action<uint> onClickSoulItem;
    public System.Action<uint> onClickSoulPiece;

    /// <summary>
    /// True only while FreshUI is activating cells; the fill loop stops as soon as it becomes
    /// false.
    /// </summary>
    private bool instantiating = false;

    public void SetData(Dictionary<uint, long> soulWare, uint soulPieceQuantity)
    {
        emptyTxt.gameObject.SetActive(soulWare.Count == 0 && soulPieceQuantity == 0);
        gridBg.gameObject.SetActive((soulWare.Count > 0) || (soulPieceQuantity != 0));
        // Stopping running coroutines first means a newer call replaces an unfinished fill instead
        // of running alongside it.
        StopAllCoroutines();
        if (soulWare.Count == 0 && soulPieceQuantity == 0)
        {
            instantiating = false;
            HideAllItems();
            return;
        }
        StartCoroutine(FreshUI(soulWare, soulPieceQuantity));
    }

    private IEnumerator FreshUI(Dictionary<uint, long> soulWare, uint soulPieceQuantity)
    {
		instantiating = false;
        HideAllItems();
        yield return null;//wait to hide all items
		instantiating = true;
        int itemCount = soulWare.Count + (soulPieceQuantity != 0 ? 1 : 0);
        // Rows are the item count divided by four, rounded up, with at least 5; 9 items give 3
        // rows, raised to 5, so the height is 5 * 140 + 60 = 760, while 22 items give 6 rows and
        // 900.
        int bgHeightCell = itemCount % 4 == 0 ? itemCount / 4 : itemCount / 4 + 1;
        bgHeightCell = Mathf.Max(5, bgHeightCell);
        gridBg.transform.localScale = new Vector3(gridBg.transform.localScale.x, bgHeightCell * 140 + 60, 1);
        List<uint> keys = new List<uint>(soulWare.Keys);
        // Sorts by type, highest first, then by level, highest first.
        keys.Sort(CompareSoul);
        // The piece cell is activated before any soul, so it takes the first free child.
        if (soulPieceQuantity != 0)
        {
            var soulPieceItem = GetUnActiveItem();
            soulPieceItem.onClickItem = OnClickSoulPiece;
            soulPieceItem.gameObject.SetActive(true);
            soulPieceItem.SetSoulPiece(soulPieceQuantity);
            grid.repositionNow = true;
        }
        for (int i = 0; i < keys.Count && instantiating; i++)
        {
            var item = GetUnActiveItem();
            item.onClickItem = OnClickItem;
            item.gameObject.SetActive(true);
            item.SetSoul(keys[i], soulWare[keys[i]]);
            grid.repositionNow = true;
            // Pauses after every fourth soul (i = 3, 7, ...) and after the last one, so each frame
            // adds at most one row.
            if (i % 4 == 3 || i == keys.Count - 1)
            {
                yield return new WaitForEndOfFrame();
            }
        }

		instantiating = false;
        grid.transform.parent.GetComponent<UIDraggablePanel>().customizeBounds = false;
    }

    private int CompareSoul(uint soul1,uint soul2)
    {
        uint type1 = SoulProxy.GetSoulType(soul1);
        uint lv1 = SoulProxy.GetSoulLevel(soul1);
        uint type2 = SoulProxy.GetSoulType(soul2);
        uint lv2 = SoulProxy.GetSoulLevel(soul2);
        if (type1 < type2)
            return 1;
        else if (type1 > type2)
            return -1;
        else
        {
            if (lv1 < lv2)
                return 1;
            else if (lv1 > lv2)
                return -1;
            else
                return 0;
        }
    }

    /// <summary>
    /// Returns the first inactive child of the grid; only when every child is active is a new clone
    /// created and parented under the grid.
    /// </summary>
    private SoulWareItem GetUnActiveItem()
    {
        SoulWareItem item = null;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (!grid.transform.GetChild(i).gameObject.activeSelf)
            {
                item = grid.transform.GetChild(i).GetComponent<SoulWareItem>();
                break;
            }
        }
        if (item == null)
        {
            GameObject itemObj = Instantiate(itemPrefab.gameObject) as GameObject;
            itemObj.transform.parent = grid.transform;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            item = itemObj.GetComponent<SoulWareItem>();
        }

        return item;
    }

    private void HideAllItems()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            grid.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void OnClickItem(uint soul)
    {
        if (onClickSoulItem != null)
        {
            onClickSoulItem(soul);
        }
    }

    private void OnClickSoulPiece(uint quantity)
    {
        if (onClickSoulPiece != null)
            onClickSoulPiece(quantity);
    }
}
