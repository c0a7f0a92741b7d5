/*
 * Fills a grid with one reward cell per offer-event item, taking each cell's icon and title from
 * the items manifest entry found by item name and its count as "x" plus the quantity.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;


public class ItemListDialog : MonoBehaviour
{
    public LeaderBoardRewardsItem itemPrefab;
    public UIGrid grid;
    public void Init(List<OfferEventItemVO> items)
    {
        for (int i = 0, imax = items.Count; i < imax; ++i)
        {
            var cell = Instantiate(itemPrefab) as LeaderBoardRewardsItem;
            cell.transform.parent = grid.transform;
            cell.transform.localScale = Vector3.one;
            cell.transform.localPosition = Vector3.zero;
                        
            var itemName = items[i].item_name;
            var itemVo = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(itemName);
            cell.image.spriteName = itemVo.icon;
            cell.owned.text = "x" + items[i].quantity;
            cell.name.text = itemVo.title;
        }
        // Runs once after the loop, so the grid lays out all the new cells together.
        grid.Reposition();
    }
}
