/*
 * Fills one sign-in reward block. SetData clones the rewardItem template once for each personal
 * entry and once for each alliance entry, and labels each clone from the item manifest using the
 * entry key. It then stacks the alliance block under the personal block. Each block's background
 * is stretched vertically to fit its item rows, and the alliance block's offset is taken from the
 * personal background height, so the personal background must be sized before the alliance block
 * is placed.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class AllianceSignInRewardItemDialog : MonoBehaviour
{
    /// <summary>
    /// Template cloned for every reward entry; each clone is parented under personGrid or
    /// allianceGrid.
    /// </summary>
    public QuestRewardItem rewardItem;
    public GameObject personReward;
    public GameObject allianceReward;
    public UISprite personBg;
    public UISprite allianceBg;
    public UIGrid personGrid;
    public UIGrid allianceGrid;
    public UILabel rewardsLevelTitle;
    /// <summary>
    /// Counts are kept from the latest SetData call, and each one sets the row count used for its
    /// background height.
    /// </summary>
    private int personCount;
    private int allianceCount;
	public float itemPosition;

    /// <summary>
    /// Builds one threshold's personal and alliance item grids and sizes each background to its
    /// rows. keyLevel fills the {number} field of the title.
    /// </summary>
    public void SetData(AllianceSignInVO.AllianceSignInContain vo, string keyLevel = "")
    {
        // This only hides the alliance block; it is still positioned and its background is still
        // sized below.
        if (vo.alliance.Count == 0)
        {
            allianceReward.SetActive(false);
        }

        personCount = vo.player.Count;
        var data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("number", keyLevel);
        rewardsLevelTitle.text = DI18n.T("alliancesignin.signin_rewards",data);
        foreach (var item in vo.player)
        {
            // Each entry's Key names a manifest item and its Value is the quantity. The clone
            // keeps its own x and y but is given a z of -2.
            var reward = UnityEngine.Object.Instantiate(rewardItem) as QuestRewardItem;
            reward.transform.parent = personGrid.transform;
            reward.transform.localScale = UnityEngine.Vector3.one;
            reward.transform.localPosition = new UnityEngine.Vector3(reward.transform.localPosition.x,
                                                                     reward.transform.localPosition.y,
                                                                     -2);
            // The manifest is looked up twice per entry, once for the icon and once for the title.
            reward.Icon.spriteName = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.Key).icon;
            reward.TitleLabel.text = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.Key).title;
            reward.TitleLabel.transform.localScale = new UnityEngine.Vector3(20, 20, 1);
            // A value of 3 shows as X 3.
            reward.QuantityLabel.text = "X " + item.Value.ToString();
        }

        // Background height is rows times cellHeight plus 80. For 5 items at 4 per line, that is 2
        // rows, so 2*cellHeight+80.
        personBg.transform.localScale = new UnityEngine.Vector3(personBg.transform.localScale.x,
                                                                (float)Math.Ceiling(personCount/(double)personGrid.maxPerLine)*personGrid.cellHeight + 80,
                                                                personBg.transform.localScale.z);

        if (vo.player.Count == 0)
        {
            personReward.SetActive(false);
            // With no personal rewards, the alliance block moves into the personal block's slot.
            allianceReward.transform.localPosition = personReward.transform.localPosition;

        }
        else
        {
            // The alliance block sits 10 below the bottom of the personal background. With
            // personReward at y 0 and a personBg height of 280, it lands at y -290, so personBg's
            // scale must already be set above.
            allianceReward.transform.localPosition = new UnityEngine.Vector3(allianceReward.transform.localPosition.x,
                                                                             personReward.transform.localPosition.y -
                                                                             +personBg.transform.localScale.y - 10,
                                                                             allianceReward.transform.localPosition.z);
        }

        allianceCount = vo.alliance.Count;
        // Alliance entries are built exactly like the personal ones, but under allianceGrid.
        foreach (var item in vo.alliance)
        {
            var reward = UnityEngine.Object.Instantiate(rewardItem) as QuestRewardItem;
            reward.transform.parent = allianceGrid.transform;
            reward.transform.localScale = UnityEngine.Vector3.one;
            reward.transform.localPosition = new UnityEngine.Vector3(reward.transform.localPosition.x,
                                                                     reward.transform.localPosition.y,
                                                                     -2);
            reward.Icon.spriteName = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.Key).icon;
            reward.TitleLabel.text = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.Key).title;
            reward.TitleLabel.transform.localScale = new UnityEngine.Vector3(20, 20, 1);
            reward.QuantityLabel.text = "X " + item.Value.ToString();
        }


        // The alliance rows are computed with personGrid's maxPerLine and cellHeight, not
        // allianceGrid's.
        allianceBg.transform.localScale = new UnityEngine.Vector3(allianceBg.transform.localScale.x,
                                                       (float)Math.Ceiling(allianceCount / (double)personGrid.maxPerLine) * personGrid.cellHeight + 80,
                                                                 allianceBg.transform.localScale.z);
    }
}
