/*
 * Draws one points reward row: the target points, a claimed or unclaimed block, and the prize
 * grid. Claimed rows are dimmed by scaling each widget's alpha against its first-seen value.
 */
using UnityEngine;

using System.Collections.Generic;

public class DragonArenaRewardPointsListItem : DragonArenaRewardPageListItem
{
    [AutoBind] public UILabel lblNumPoints;
    [AutoBind] public UILabel lblClaimedStatus;
    [AutoBind] public GameObject goUnclaimedBlock;
    [AutoBind] public GameObject goClaimedBlock;
    public float ClaimedAlpha = 0.5f;


    /// <summary>
    /// Each widget's alpha the first time it was dimmed, so repeated dimming scales from that value
    /// and does not compound.
    /// </summary>
    private Dictionary<UIWidget, float> widgetsOriginalAlpha = new Dictionary<UIWidget, float>();

    public override object Data
    {
        get
        {
            return base.Data;
        }
        set
        {
            base.Data = value;
            // The value must be a DragonArenaPointRewardVO, because a failed as-cast gives null,
            // which SeedData dereferences.
            SeedData(value as DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO);
        }
    }

    private void SeedData(DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO data)
    {
        SeedHeaderData(data);
        SeedPrizesList(data.Prizes);
        // This runs after SeedPrizesList so the newly created prize widgets are also dimmed.
        // Status 0 is full alpha, and any other status uses ClaimedAlpha.
        SetContentAlpha(data.status == 0 ? 1f : ClaimedAlpha);
    }

    private void SeedHeaderData(DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO data)
    {
        lblNumPoints.text = data.target_point.ToString();
        // Only status 1 counts as claimed for the header blocks.
        bool claimed = data.status == 1;
        goUnclaimedBlock.SetActive(!claimed);
        goClaimedBlock.SetActive(claimed);
    }

    private void SetContentAlpha(float alpha)
    {
        SetWidgetAlpha(goBackground.GetComponent<UIWidget>(), alpha);
        // This walks each direct child of the prize list and every UIWidget under it.
        foreach (Transform item in goPrizesList.transform)
        {
            UIWidget[] widgets = item.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                SetWidgetAlpha(widget, alpha);
            }
        }
    }


    private void SetWidgetAlpha(UIWidget widget, float alpha)
    {
        Color color = widget.color;
        // For example, an original alpha of 0.8 with ClaimedAlpha 0.5 gives 0.4, and reseeding
        // with 1 restores 0.8.
        if (!widgetsOriginalAlpha.ContainsKey(widget))
        {
            widgetsOriginalAlpha[widget] = color.a;
        }
        float a = widgetsOriginalAlpha[widget];
        color.a = a * alpha;
        widget.color = color;
    }
}
