/*
 * Shows the player's arena rank and a scrolling list of rank reward rows, rebuilt from the reward
 * list each time it is seeded.
 */
using UnityEngine;

using System.Collections.Generic;
using PrivetorUtilities;

public class DragonArenaRewardRankPage : MonoBehaviour
{
    [AutoBind] public UILabel lblMyRank;
    [AutoBind] public DScrollList tbRewardsList;

    public DragonArenaRewardRankListItem ListItemTemplate;

    /// <summary>
    /// The rank shows "-" until SeedData supplies the arena info.
    /// </summary>
    public void Awake()
    {
        lblMyRank.text = DI18n.T("dialogs.dragonarena.myrank") + ": " + "-";
    }

    public void SeedData(List<DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRankRewardVO> rewards, DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo)
    {
        lblMyRank.text = DI18n.T("dialogs.dragonarena.myrank") + ": " + arenaInfo.rank;
        SeedRewardsListData(rewards);
    }

    private void SeedRewardsListData(List<DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRankRewardVO> rewards)
    {
        // The list is cleared before refilling, so seeding again does not duplicate rows.
        tbRewardsList.RemoveAll(true);

        foreach (DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRankRewardVO item in rewards)
        {
            GameObject clone = Instantiate(ListItemTemplate.gameObject) as GameObject;
            DragonArenaRewardRankListItem itemGO = clone.GetComponent<DragonArenaRewardRankListItem>();
            // Data is set before the row joins the list, so its prize grid and background are
            // already sized when it is added.
            itemGO.Data = item;

            tbRewardsList.AddItem(itemGO.gameObject);
        }
    }
}
