/*
 * Fills one prize tile from a prize: the item's icon name, the item's title, and the quantity with
 * an "x" in front, so 5 shows "x5".
 */
using UnityEngine;


public class DragonArenaRewardPrizeItem : MonoBehaviour
{
    [AutoBind] public LoadTexture sprThumbnail;
    [AutoBind] public UILabel lblItemName;
    [AutoBind] public UILabel lblQuantity;

    public void SeedData(DragonArenaProxy.DragonArenaRewardsVO.Prize prize)
    {
        sprThumbnail.spriteName = prize.Item.icon;
        lblItemName.text = prize.Item.title;
        lblQuantity.text = "x" + prize.Quantity;
    }
}
