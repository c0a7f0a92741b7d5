/*
 * Draws one rank reward row: a localized ranking label with the rank range, followed by the prize
 * grid.
 */
using UnityEngine;
using PrivetorUtilities;

public class DragonArenaRewardRankListItem : DragonArenaRewardPageListItem
{
    [AutoBind] public UILabel lblRank;

    public override object Data
    {
        get
        {
            return base.Data;
        }
        set
        {
            base.Data = value;
            SeedData(value as DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRankRewardVO);
        }
    }

    private void SeedData(DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRankRewardVO data)
    {
        lblRank.text = DI18n.T("common.ranking") +" "+ data.min_rank + "-" + data.max_rank;
        // For min 4 and max 10 the label reads "4-10". When both ends match, such as 1 and 1, the
        // range text is replaced by the single rank.
        if (data.min_rank == data.max_rank)
        {
            lblRank.text = DI18n.T("common.ranking") + " " + data.min_rank;
        }
        SeedPrizesList(data.Prizes);
    }
}
