/*
 * Lays out cloned prize tiles in a grid under this transform, filling rows left to right and
 * stacking rows downward.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonArenaRewardPrizesList : MonoBehaviour
{
    public DragonArenaRewardPrizeItem PrizeItemTemplate;

    public int NumItemsCol = 2;
    public Vector2 ItemsSpacing = new Vector2(10f, 10f);

    public void SeedItemsList(IList<DragonArenaProxy.DragonArenaRewardsVO.Prize> data)
    {
        // For example, 5 prizes with 2 columns gives ceil(2.5) = 3 rows.
        int numRows = (int)Mathf.Ceil((float)data.Count / (float)NumItemsCol);
        for (int row = 0; row < numRows; row++)
        {
            for (int col = 0; col < NumItemsCol; col++)
            {
                int itemIndex = row * NumItemsCol + col;
                // In the last row this stops early: with 5 prizes, row 2 column 1 would be index
                // 5, which is past the end.
                if (itemIndex >= data.Count)
                {
                    break;
                }
                DragonArenaProxy.DragonArenaRewardsVO.Prize prize = data[itemIndex];

                GameObject clone = Instantiate(PrizeItemTemplate.gameObject) as GameObject;
                DragonArenaRewardPrizeItem item = clone.GetComponent<DragonArenaRewardPrizeItem>();
                item.transform.parent = transform;
                item.SeedData(prize);

                // The size is measured after seeding, so the tile's text is counted. Each tile
                // uses its own size.
                Vector3 itemSize = NGUIMath.CalculateRelativeWidgetBounds(transform, item.transform).size;
                Vector3 newPosition = new Vector3();
                newPosition.x = col * (itemSize.x + ItemsSpacing.x);
                // Rows move down, so the y offset is negative. Row 2 with a height of 40 and a
                // spacing of 10 sits at y = -100.
                newPosition.y = row * (-itemSize.y - ItemsSpacing.y);
                item.transform.localPosition = newPosition;
            }
        }

    }
}
