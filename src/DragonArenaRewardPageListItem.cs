/*
 * Base for reward rows that hold a prize grid and grow their background to fit it.
 */
using UnityEngine;

public class DragonArenaRewardPageListItem : ListItem
{
    [AutoBind] public DragonArenaRewardPrizesList goPrizesList;
    [AutoBind] public GameObject goBackground;
    public float BottomPadding = 10f;

    protected void SeedPrizesList(System.Collections.Generic.IList<DragonArenaProxy.DragonArenaRewardsVO.Prize> prizes)
    {
        goPrizesList.SeedItemsList(prizes);
        ResizeBackground();
    }

    private void ResizeBackground()
    {
        // This is the lowest edge of the prize widgets in this item's space, which is negative
        // when they extend below the origin.
        float prizesListMinBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, goPrizesList.transform).min.y;
        Vector3 newScale = goBackground.transform.localScale;
        // For example, a minimum y of -150 with padding 10 gives a height scale of 160.
        newScale.y = -prizesListMinBounds + BottomPadding;
        goBackground.transform.localScale = newScale;
    }
}
