/*
 * Fills the leaderboard page of the world boss dialog. It shows the top five ranks, the player's
 * own rank and three reward chests with a progress bar. SetData stores the activity object, and
 * CloseChestEffect, OpenChestEffect and OnClickChest read from it later, so SetData must run
 * before any of them.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

public class WorldBossMainBoardsPanel : MonoBehaviour
{
    public WorldBossChestTip chest1;
    public WorldBossChestTip chest2;
    public WorldBossChestTip chest3;

    public WorldBossRankItem selfRankItem;
    public UILabel lblEmptyRankTxt;

    public UISprite chestProgress;

    public List<WorldBossRankItem> rankItemList;

    private WorldBossActivityVO worldBossInfoVo;

    public void SetData(WorldBossActivityVO vo)
    {
        this.worldBossInfoVo = vo;
        SetRankList(vo.rank_list, vo.self_rank_info);
        SetChest(vo.self_reward_info);
    }

    public void SetRankList(List<WorldBossVO.RankInfo> rankList, WorldBossVO.RankInfo selfRankInfo)
    {
        // Always fills exactly five rows, so rankItemList needs at least five entries. For
        // example, with 3 ranks, rows 0 to 2 get data and rows 3 and 4 are cleared with null.
        int count = Mathf.Min(5, rankList.Count);
        for (int i = 0; i < count; ++i)
        {
            this.rankItemList[i].SetData(rankList[i], false);
        }

        for (int i = count; i < 5; ++i)
        {
            this.rankItemList[i].SetData(null, false);
        }

        lblEmptyRankTxt.gameObject.SetActive(count == 0);
        // The second argument tells the self row whether the board is empty.
        selfRankItem.SetData(selfRankInfo, count == 0);
    }

    public void SetChest(WorldBossVO.RewardOfSelf selfReward)
    {
        SetChestState(selfReward);
        SetChestProgress(selfReward);
    }

    public void CloseChestEffect()
    {
        // Chest numbers 1, 2 and 3 match the reward names participate, rank and damage. Passing
        // false here for all three turns their effect off.
        chest1.SetState(1, this.worldBossInfoVo.self_reward_info.receive_rewards, false);
        chest2.SetState(2, this.worldBossInfoVo.self_reward_info.receive_rewards, false);
        chest3.SetState(3, this.worldBossInfoVo.self_reward_info.receive_rewards, false);
    }

    public void OpenChestEffect()
    {
        // Uses the same values as SetChestState, but reads them from the stored activity object
        // instead of a passed reward.
        chest1.SetState(1, this.worldBossInfoVo.self_reward_info.receive_rewards, this.worldBossInfoVo.self_reward_info.reward_names.Contains("participate"));
        chest2.SetState(2, this.worldBossInfoVo.self_reward_info.receive_rewards, this.worldBossInfoVo.self_reward_info.reward_names.Contains("rank"));
        chest3.SetState(3, this.worldBossInfoVo.self_reward_info.receive_rewards, this.worldBossInfoVo.self_reward_info.reward_names.Contains("damage"));
    }

    private void SetChestState(WorldBossVO.RewardOfSelf selfReward)
    {
        chest1.SetState(1, selfReward.receive_rewards, selfReward.reward_names.Contains("participate"));
        chest2.SetState(2, selfReward.receive_rewards, selfReward.reward_names.Contains("rank"));
        chest3.SetState(3, selfReward.receive_rewards, selfReward.reward_names.Contains("damage"));
    }

    private void SetChestProgress(WorldBossVO.RewardOfSelf selfReward)
    {
        int count = 0;
        if (selfReward.reward_names.Contains("participate"))
        {
            ++count;
        }
        if (selfReward.reward_names.Contains("damage"))
        {
            ++count;
        }
        if (selfReward.reward_names.Contains("rank"))
        {
            ++count;
        }

        // One third of the bar per earned reward. For example, participate and rank together give
        // 2/3, about 0.67.
        chestProgress.fillAmount = (float)count / 3f;
    }

    public void OnClickChest()
    {
        DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        proxy.OpenDialog("WorldBossRewardDialog", this.worldBossInfoVo.rewards, false);
    }
}
