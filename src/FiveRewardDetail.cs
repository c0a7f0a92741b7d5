/*
 * Builds one reward block. For each prize it looks up the shop item, sets its ownedNum to the
 * prize quantity so that the row shows the reward amount, and instantiates a styled template row
 * under the grid. It then lays out the grid and sizes the background to the number of grid rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FiveRewardDetail : MonoBehaviour
{
    public LeaderBoardRewardsItem itemTemplate;
    public UIGrid grid;
    public UISprite bg;
    public UILabel lblRankTitle;
    public UILabel lbltargetTitle;
    public UIAtlas itemBgAtlas;
    public UISprite banner;
    public UILabel Point;

    public string itemBgName;
    public int itemBgAlpha;
    public Color itemBgColor;
    public Color itemOwnedColor;
    public Color itemTitleColor;


    public void UpdateContent(List<prizeItemList> vo)
    {


        LeaderBoardRewardsItem item = null;

        for (int i = 0; i < vo.Count; i++)
        {

            var shopItemVO = ItemProxy.getInstance().GetShopItemByName(vo[i].item_name, string.Empty, false);
            // This overwrites ownedNum on the object the lookup returned.
            shopItemVO.ownedNum = vo[i].quantity;
            item = (LeaderBoardRewardsItem)UnityEngine.Object.Instantiate(this.itemTemplate);
            item.bg.atlas = itemBgAtlas;
            item.bg.spriteName = itemBgName;
            item.bg.color = itemBgColor;
            // itemBgAlpha is on a 0 to 255 scale, so 255 gives full opacity.
            item.bg.alpha = itemBgAlpha / 255f;
            item.name.color = itemTitleColor;
            item.owned.color = itemOwnedColor;
            // Setting the parent keeps the world transform, so the template's local position and
            // scale are saved here and restored afterwards.
            var transform = item.transform.localPosition;
            var transformScale = item.transform.localScale;
            item.transform.parent = this.grid.transform;
            item.transform.localPosition = transform;
            item.transform.localScale = transformScale;
            item.SetData(shopItemVO);
        }


        this.grid.Reposition();

        // For example, 5 items with maxPerLine 4 and cellHeight 80 give ceil(1.25) = 2 rows, so 2
        // × 80 + 66 = 226.
        var height = (float)Math.Ceiling((double)vo.Count / grid.maxPerLine) * grid.cellHeight + 66;

        this.bg.transform.localScale = new Vector3(this.bg.transform.localScale.x,
                                                   height,
                                                   this.bg.transform.localScale.z);
    }  
}
