/*
 * Fills the world boss result dialog from a WorldBossResultVO: outcome labels and icon, damage and
 * rank, a merged list of reward items and the boss level change text. Rewards from the last hit,
 * damage, rank and participation groups are summed per item name. One row per item is then added
 * to the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossResultPanel : DialogContent
{
    public UISprite spriteResult;
    public UILabel lblResult;
    public UILabel lblResultText;
    public UILabel lbltotalDamage;
    public UILabel lblRank;
    public UILabel lblBossResult;
    public UILabel lblPrizesTxt;
    public UITable table;
    public UILabel lblBossLevelChanged;
    public WorldBossResultItem resultItemPrefab;
    public System.Action OnClose;
    public TableView tableView;

    public void SetData(WorldBossResultVO vo)
    {
        // Both outcome texts follow vo.defeat, and the last-hit line is shown only when it is
        // true.
        lblResult.text =  vo.defeat == true ? PrivetorUtilities.DI18n.T("common.win") : PrivetorUtilities.DI18n.T("common.upsell-name");
        lblResultText.text = vo.defeat == true ? PrivetorUtilities.DI18n.T("worldboss.battle_result_win") : PrivetorUtilities.DI18n.T("worldboss.battle_result_lose");
        lbltotalDamage.text = PrivetorUtilities.Utils.NumSimlify(vo.damage);
        lblRank.text = vo.rank.ToString();
        lblBossResult.gameObject.SetActive(vo.defeat);

        if (vo.defeat)
        {
            spriteResult.spriteName = "report_win_icon";
            Dictionary<string, object> para = new Dictionary<string, object>();
            para.Add("player", vo.defeat_player);
            lblBossResult.text = PrivetorUtilities.DI18n.T("worldboss.battle_result_lasthit", para);
        }
        else
        {
            spriteResult.spriteName = "report_lose_icon";

            // On a loss the last-hit line is hidden and the prizes label is moved up 20 units.
            Vector3 lblPrizesTxtLocPos = lblPrizesTxt.transform.localPosition;
            lblPrizesTxtLocPos.y += 20;
            lblPrizesTxt.transform.localPosition = lblPrizesTxtLocPos;
        }

        // Groups that are null are skipped. For example, 5 of an item from last hit and 10 of it
        // from rank become one row showing x15.
        Dictionary<string, int> rewards = new Dictionary<string, int>();
        if(vo.rewards.last_hit != null)
            ParseRewards(ref rewards, vo.rewards.last_hit);
        
        if(vo.rewards.damage != null)
            ParseRewards(ref rewards, vo.rewards.damage);

        if(vo.rewards.rank != null)
            ParseRewards(ref rewards, vo.rewards.rank);

        if(vo.rewards.participate != null)
            ParseRewards(ref rewards, vo.rewards.participate);

        foreach (KeyValuePair<string, int> item in rewards)
        {
            // Each row is parented to the table with a zeroed position and unit scale;
            // table.Reposition at the end lays them out.
            WorldBossResultItem itemObj = Instantiate(resultItemPrefab) as WorldBossResultItem;
            itemObj.transform.parent = table.transform;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            ShopItemVO shopItem = ItemProxy.getInstance().GetShopItemByName(item.Key, string.Empty, false);
            itemObj.Set(shopItem, item.Value);
        }

        string strLeveled = string.Empty;
        Dictionary<string, object> para1 = new Dictionary<string, object>();
        // All three texts receive the next level; which text is used depends on comparing it with
        // the current level.
        para1.Add("level", vo.boss_next_level);

        if (vo.boss_next_level > vo.boss_cur_level)
        {
            strLeveled = PrivetorUtilities.DI18n.T("worldboss.battle_result_levelup",para1);
        }
        else if (vo.boss_next_level < vo.boss_cur_level)
        {
            strLeveled = PrivetorUtilities.DI18n.T("worldboss.battle_result_leveldown",para1);
        }
        else
        {
            strLeveled = PrivetorUtilities.DI18n.T("worldboss.battle_result_levelconstant",para1);
        }

        lblBossLevelChanged.text = strLeveled;

        table.Reposition();
    }

    /// <summary>
    /// Adds each count from typeRewards into rewards, summing the counts for names already present.
    /// </summary>
    void ParseRewards(ref Dictionary<string, int> rewards, Dictionary<string, int> typeRewards)
    {
        foreach(KeyValuePair<string, int> item in typeRewards)
        {
            if (rewards.ContainsKey(item.Key))
            {
                rewards[item.Key] = rewards[item.Key] + item.Value;
            }
            else
            {
                rewards.Add(item.Key, item.Value);
            }
        }
    }

    /// <summary>
    /// Forwards to OnClose when the mediator has set it.
    /// </summary>
    void OnClickOK()
    {
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
