/*
 * Fills the arena dialog's rank page from ArenaProxy and PlayerProxy. Opening the dialog loads the
 * reward tab. arenarefreshranklist fills the top-20 table and the player's own row,
 * arenarefreshcompetitor refreshes only the player's own row, and heartBeatCmd updates the reward
 * countdown. Every update needs rankPage, so the handler ignores these events once
 * arenaDialogClosed has set it to null. The player's own row reuses the single rankData instance
 * across refreshes.
 */
using i18n = PrivetorUtilities.DI18n;
using PureMVC.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

public class ArenaRankMediator : Mediator
{
    public new const string NAME = "arenaRankMediator";

    private ArenaRankPage rankPage;

    /// <summary>
    /// Last rank list read from the proxy; replaced on every UpdateRankList.
    /// </summary>
    private List<ArenaProxy.ArenaRankVO> subRankData;

    private privetor.ArenaVO subRewardData;

    /// <summary>
    /// One instance reused for the player's own row; fields not written by a refresh keep their
    /// earlier values.
    /// </summary>
    private ArenaSubRankItem.RankVO rankData = new ArenaSubRankItem.RankVO();

    public ArenaRankMediator() : base(NAME)
	{
	}

    public override void OnRegister()
	{
		base.OnRegister();
	}

    public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("arenaDialogOpened");
		notifications.Add("arenaDialogClosed");
		notifications.Add("heartBeatCmd");
		notifications.Add("arenarefreshranklist");
		notifications.Add("arenarefreshcompetitor");
		return notifications;
	}

    public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		string name = notification.Name;
		if (name == null)
		{
			return;
		}
		if (!(name == "arenaDialogOpened"))
		{
			if (!(name == "arenaDialogClosed"))
			{
				if (!(name == "heartBeatCmd"))
				{
					// The rank list and competitors may come after the dialog closed: no page to fill.
					if (null == this.rankPage)
					{
						return;
					}
					if (!(name == "arenarefreshranklist"))
					{
						if (!(name == "arenarefreshcompetitor"))
						{
							return;
						}
						ArenaProxy.ArenaBaseInfoVO competitorBaseInfo = ArenaProxy.Instance.GetBaseInfoVO();
						this.rankData.rank = (competitorBaseInfo != null) ? competitorBaseInfo.rank : 0;
						this.UpdateSelfRank();
					}
					else
					{
						this.UpdateSubRank();
					}
				}
				else if (null != this.rankPage)
				{
					// heartBeatCmd only redraws the countdown label, and only while the page
					// exists.
					this.UpdateRewardLeftTime();
				}
			}
			else
			{
				this.rankPage = null;
			}
		}
		else
		{
			this.rankPage = ((ArenaDialog)notification.Body).rankPage;
			// Only the reward tab is filled on open; the rank table waits for
			// arenarefreshranklist.
			this.UpdateSubReward();
		}
	}

    private void UpdateSubRank()
	{
		this.UpdateRankList();
		this.UpdateSelfRank();
	}

    private void UpdateSubReward()
	{
		this.UpdateSubRewardData();
		this.UpdateSubRewardView();
	}

    private void UpdateRankList()
	{
		this.subRankData = ArenaProxy.Instance.GetArenaRankList();
		this.rankPage.subRankPage.InitSubRankPage();
		List<ArenaSubRankItem.RankVO> list = this.rankPage.subRankPage.subRankItem;
		// Always writes exactly 20 rows, so subRankItem needs at least 20 entries. With 5 ranked
		// players, rows 0–4 get ranks 1–5 and rows 5–19 get a null playername; their other fields
		// keep old values.
		for (int i = 0; i < 20; i++)
		{
			if (i < this.subRankData.Count)
			{
				list[i].rank = i + 1;
				list[i].playername = this.subRankData[i].player_name;
				list[i].alliancename = this.subRankData[i].alliance_name;
				list[i].might = this.subRankData[i].power;
				list[i].playerrank = this.subRankData[i].level;
				list[i].rankicon = this.subRankData[i].arena_title;
			}
			else
			{
				list[i].playername = null;
			}
		}
		this.rankPage.subRankPage.tableView.ReloadData();
	}

    private void UpdateSelfRank()
	{
		PlayerVO playerVO = PlayerProxy.Instance.PlayerVO;
		this.rankData.playerrank = playerVO.level;
		this.rankData.playername = playerVO.name;
		if (playerVO.alliance != null)
		{
			this.rankData.alliancename = playerVO.alliance.name;
		}
		else
		{
			this.rankData.alliancename = null;
		}
		// Starts from the player's overall might, but when base info exists it is replaced by the
		// power of the current troop, looked up by troop_index as a string key.
		this.rankData.might = (int)playerVO.might;
		ArenaProxy.ArenaBaseInfoVO baseInfoVO = ArenaProxy.Instance.GetBaseInfoVO();
		if (baseInfoVO == null)
		{
			// Without base info, rank becomes 0 and rankicon keeps whatever value it had before.
			this.rankData.rank = 0;
		}
		else
		{
			this.rankData.rank = baseInfoVO.rank;
			this.rankData.rankicon = baseInfoVO.arena_title;
			int index = baseInfoVO.troop_index;
			this.rankData.might = baseInfoVO.troops[Convert.ToString(index)].power;
		}
		this.rankPage.subRankPage.itemTemplate.Data = this.rankData;
	}

    private void UpdateSubRewardData()
	{
		this.subRewardData = ArenaProxy.Instance.GetRewardManifest();
		this.rankPage.subRewardPage.InitSubRewardPage();
	}

    private void UpdateSubRewardView()
	{
		List<privetor.ArenaMillitaryVO> arena_millitary = this.subRewardData.arena_millitary;
		// Each reward item shows three tiers: i / 3 picks the item and i % 3 picks the slot (0 is
		// badgePrefab, 1 is badges[0], 2 is badges[1]). For example, i = 4 lands in item 1,
		// badges[0], with sprite "rank5".
		for (int i = 0; i < arena_millitary.Count; i++)
		{
			int item = i / 3;
			ArenaSubRewardBadge arenaSubRewardBadge;
			if (i % 3 == 0)
			{
				arenaSubRewardBadge = this.rankPage.subRewardPage.subRewardItem[item].badgePrefab;
			}
			else if (i % 3 == 1)
			{
				arenaSubRewardBadge = this.rankPage.subRewardPage.subRewardItem[item].badges[0];
			}
			else
			{
				arenaSubRewardBadge = this.rankPage.subRewardPage.subRewardItem[item].badges[1];
			}
			arenaSubRewardBadge.lblRankName.text = i18n.T("arenapvp." + arena_millitary[i].name + ".title");
			arenaSubRewardBadge.lblMight.text = Convert.ToString(arena_millitary[i].points);
			arenaSubRewardBadge.rankIcon.spriteName = "rank" + (i + 1);
			// Only a max_rank of 1, 2 or 3 gets a localized ordinal; any other range prints as
			// "min-max", for example min 4 and max 10 give "4-10".
			if (arena_millitary[i].max_rank == 1)
			{
				arenaSubRewardBadge.lblRank.text = i18n.T("dialogs.arena.reward.1st");
			}
			else if (arena_millitary[i].max_rank == 2)
			{
				arenaSubRewardBadge.lblRank.text = i18n.T("dialogs.arena.reward.2nd");
			}
			else if (arena_millitary[i].max_rank == 3)
			{
				arenaSubRewardBadge.lblRank.text = i18n.T("dialogs.arena.reward.3rd");
			}
			else
			{
				string name = arena_millitary[i].min_rank + "-" + arena_millitary[i].max_rank;
				arenaSubRewardBadge.lblRank.text = name;
			}
		}
	}

    private void UpdateRewardLeftTime()
	{
		// Time left is the arena end time minus the current server time; once it is negative, only
		// the label text is shown, with no formatted duration.
		int num = ArenaProxy.Instance.Arena_end_at - ApplicationVO.CurrentServerTime;
		if (num < 0)
		{
			this.rankPage.subRewardPage.lefttime.text = "[291e10]" + i18n.T("dialogs.arena.reward.timeleft") + string.Empty;
		}
		else
		{
			this.rankPage.subRewardPage.lefttime.text = "[291e10]" + i18n.T("dialogs.arena.reward.timeleft") + "[941715]" + StringFormatter.FormatTime2(num);
		}
	}
}
