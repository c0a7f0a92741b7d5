/*
 * Shows, inside a scroll view, the reward block for the first tier whose score equals needPoint.
 * The block's target title, banner and point label are hidden, and its rank title shows the points
 * needed. The loop stops at the first match, so each call adds at most one block.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PrivetorUtilities;

public class FiveRewardInfoPanel : MonoBehaviour
{
    public FiveRewardDetail itemTemplate;
    public ScrollView scrollView;
    public event EventHandler OkButtonPressed;
    public UILabel btnOkLabel;

    /// <summary>
    /// startY starts at 0 and carries over between calls, so each added block lands below the
    /// previous one.
    /// </summary>
    float startY;

    void Awake()
    {
        this.btnOkLabel.text = /*the text on the button*/DI18n.T("common.ok");
    }

    public void UpdateContent(List<PrizeItem> vo,long needPoint)
    {
        for (var i = 0; i < vo.Count; i++)
        {
            if(long.Parse(vo[i].score) == needPoint)
            {
                // For example, from 0 the block is placed at 50. If its bounds.min.y is -200,
                // startY becomes 50 - 200 - 15 = -165.
                startY += 50;
                var item = UnityEngine.Object.Instantiate(this.itemTemplate) as FiveRewardDetail;
                item.UpdateContent(vo[i].reward);
                var transform = item.transform.localScale;
                item.lbltargetTitle.gameObject.SetActive(false);
                item.banner.gameObject.SetActive(false);
                item.Point.gameObject.SetActive(false);
                item.transform.parent = this.scrollView.dragPanel.transform;
                item.transform.localScale = transform;
                item.lblRankTitle.text = DI18n.T("pointevent.needpoint.common")+":"+ Utils.FormattedNumber(long.Parse(vo[i].score));
                item.transform.localPosition = new Vector3(0f, startY, 0f);
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(item.transform);
                startY = startY + bounds.min.y - 15;
                break;
            }
        }

        // The scroll bounds are recomputed so that the new block can be scrolled into view.
        this.scrollView.UpdateBounds();

    }

    public void OnOkClick()
    {

        if (this.OkButtonPressed != null)
            this.OkButtonPressed(this, EventArgs.Empty);
    }
}
