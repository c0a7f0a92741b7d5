/*
 * Stacks world boss reward entries vertically in a scroll view. UpdateContent adds the last-hit,
 * rank, damage-target and participation sections in that order, each built from itemTemplate.
 * startY carries the next entry's y position across calls and is never reset, so a second
 * UpdateContent appends below the existing entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossRewardPanel : MonoBehaviour
{
    public WorldBossRewardDetail itemTemplate;
    public ScrollView scrollView;
    float startY = 0f;

    public void Awake ()
    {
        scrollView = GetComponent<ScrollView>();
    }

    public void UpdateContent (WorldBossVO.Reward rewards)
    {
        AddRewardDetail (PrivetorUtilities.DI18n.T ("worldboss.reward_lasthit"), rewards.last_hit, WorldBossVO.RewardType.Last_Hit);
        AddRewardDetail (PrivetorUtilities.DI18n.T ("worldboss.reward_rank"), rewards.rank);
        AddRewardDetail (PrivetorUtilities.DI18n.T ("worldboss.reward_target"), rewards.damage.rewards, WorldBossVO.RewardType.Damage, rewards.damage.limit);
        AddRewardDetail (PrivetorUtilities.DI18n.T ("worldboss.reward_participate"), rewards.participate.rewards, WorldBossVO.RewardType.Participate, rewards.participate.limit);
        scrollView.UpdateBounds();
    }

    /// <summary>
    /// Adds one entry for a reward dictionary, with its title shown and the type and limit passed
    /// through; the limit defaults to 0 for last-hit. The next y is the entry's bottom edge minus a
    /// 15-unit gap. For example, an entry whose bounds reach y -120 moves startY from 0 to -135.
    /// </summary>
    private void AddRewardDetail (string titleLabel, Dictionary<string, int> rewards, WorldBossVO.RewardType type, long limit = 0)
    {
        WorldBossRewardDetail item = Instantiate (itemTemplate) as WorldBossRewardDetail;
        item.lbltargetTitle.gameObject.SetActive(true);
        item.lbltargetTitle.text = titleLabel;
        item.UpdateContent (rewards, type, limit);

        Vector3 scaleTmp = item.transform.localScale;
        item.transform.parent = scrollView.dragPanel.transform;
        item.transform.localScale = scaleTmp;
        item.transform.localPosition = new Vector3 (0, startY, 0);
        Bounds panelBounds = NGUIMath.CalculateRelativeWidgetBounds (item.transform);
        startY += panelBounds.min.y - 15f;
    }

    /// <summary>
    /// Adds one entry per rank RewardItem, showing the title only on the first. Between entries, 50
    /// units are added back, so each entry sits 35 below the previous bottom instead of 15. Only
    /// the last entry uses the full gap before the next section, and an empty list adds nothing.
    /// </summary>
    private void AddRewardDetail (string titleLabel, List<WorldBossVO.RewardItem> rewardItem)
    {
        for (int i = 0; i < rewardItem.Count; i++)
        {
            WorldBossRewardDetail item = Instantiate (itemTemplate) as WorldBossRewardDetail;
            item.lbltargetTitle.gameObject.SetActive(i == 0);
            item.lbltargetTitle.text = titleLabel;
            item.UpdateContent (rewardItem [i]);
            
            Vector3 scaleTmp = item.transform.localScale;
            item.transform.parent = scrollView.dragPanel.transform;
            item.transform.localScale = scaleTmp;
            item.transform.localPosition = new Vector3 (0, startY, 0);
            Bounds panelBounds = NGUIMath.CalculateRelativeWidgetBounds (item.transform);
            if (i == rewardItem.Count - 1)
            {
                startY += panelBounds.min.y - 15f;
            }
            else
            {
                startY += panelBounds.min.y - 15f + 50f;
            }
        }
    }
}
