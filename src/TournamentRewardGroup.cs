/*
 * Builds one reward tier on screen: a title naming the rank or rank range, one cloned item cell
 * per reward, and a background stretched to fit the rows. Both fill methods append cells without
 * removing earlier ones, so ClearItems has to run before a group is refilled.
 */
using System;
using PrivetorUtilities;
using System.Collections.Generic;
using UnityEngine;

public class TournamentRewardGroup : MonoBehaviour {
    
    public LeaderBoardRewardsItem itemTemplate;

    public UIGrid grid;
    public UISprite bg;
    public UILabel titleLabel;

    public UIAtlas itemBgAtlas;
    public string itemBgName;
    public int itemBgAlpha;
    public Color itemBgColor;
    public Color itemOwnedColor;
    public Color itemTitleColor;

    public List<GameObject> itemsList = new List<GameObject>();

    public void UpdateContent(TournamentRewardVO vo)
    {
        LeaderBoardRewardsItem newItem = null;

        // Equal bounds give a single rank such as "3 place"; otherwise a range such as "4-10
        // place".
        if (vo.min_rank == vo.max_rank) {
            titleLabel.text = vo.min_rank + " " + DI18n.T("common.place");
        }
        else {
            titleLabel.text = vo.min_rank + "-" + vo.max_rank + " " + DI18n.T("common.place");
        }

        foreach(KeyValuePair<string, int> item in vo.rewards["items"]) {
            ShopItemVO itemVo = ItemProxy.getInstance().GetShopItemByName(item.Key);
            // Item data comes from ItemProxy by reward name, and the reward count is written into
            // its ownedNum for display.
            itemVo.ownedNum = item.Value;
            newItem = (LeaderBoardRewardsItem)GameObject.Instantiate(itemTemplate);
            newItem.bg.atlas    = itemBgAtlas;
            newItem.bg.spriteName   = itemBgName;
            newItem.bg.color    = itemBgColor;
            // The alpha setting is kept as 0 to 255 and scaled to 0 to 1, so 128 becomes about
            // 0.5.
            newItem.bg.alpha    = itemBgAlpha / 255.0f;
            newItem.name.color    = itemTitleColor;
            newItem.owned.color = itemOwnedColor;
            // Setting transform.parent keeps the world position, so the template's local position
            // and scale are saved and restored to keep the cell laid out relative to the grid.
            Vector3 orignalPos = newItem.transform.localPosition;
            Vector3 orignalScale = newItem.transform.localScale;
            newItem.transform.parent = grid.transform;
            newItem.transform.localPosition = orignalPos;
            newItem.transform.localScale = orignalScale;
            newItem.SetData(itemVo);
            itemsList.Add(newItem.gameObject);
        }
        grid.Reposition();

        // Rows needed times row height, plus a fixed 66; for example 5 items, 4 per line and a
        // cell height of 100 give ceil(1.25) = 2 rows and a height of 266.
        float bgHeight = (float)Math.Ceiling(vo.rewards["items"].Count / (double)grid.maxPerLine) * grid.cellHeight + 66;
        bg.transform.localScale = new Vector3(bg.transform.localScale.x, bgHeight, bg.transform.localScale.z);
    }

    public void UpdateContentScore(TournamentResponseVO.ProgressPrize prize)
    {
        LeaderBoardRewardsItem newItem = null;

        titleLabel.text = prize.need_point + "Ranking";

        foreach(KeyValuePair<string, int> item in prize.items) {
            ShopItemVO itemVo = ItemProxy.getInstance().GetShopItemByName(item.Key);
            itemVo.ownedNum = item.Value;
            newItem = (LeaderBoardRewardsItem)GameObject.Instantiate(itemTemplate);
            Vector3 orignalPos = newItem.transform.localPosition;
            Vector3 orignalScale = newItem.transform.localScale;
            newItem.transform.parent = grid.transform;
            newItem.transform.localPosition = orignalPos;
            newItem.transform.localScale = orignalScale;
            newItem.SetData(itemVo);
            itemsList.Add(newItem.gameObject);
        }
        grid.Reposition();

        float bgHeight = (float)Math.Ceiling(prize.items.Count / (double)grid.maxPerLine) * grid.cellHeight + 66;
        bg.transform.localScale = new Vector3(bg.transform.localScale.x, bgHeight, bg.transform.localScale.z);
    }

    public void ClearItems() {
        // Detaching first takes the cells out of the grid at once, since Destroy only removes
        // objects at the end of the frame.
        this.grid.transform.DetachChildren();
        for (int i = itemsList.Count, n=0; n < i; n++) {
            Destroy(itemsList[n]);
        }
        itemsList.Clear();
    }
}
