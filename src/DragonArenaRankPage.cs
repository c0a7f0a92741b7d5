/*
 * Shows the dragon arena leaderboard, the current player's own rank row and a countdown to the
 * arena's end. SeedData is the entry point: it rebuilds the list, stores the arena info, fills the
 * player row and then draws the time once. UpdateTime can be called again later to refresh the
 * countdown. Every version of the time label uses the same colour tag built from
 * RemainingTimeColor.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class DragonArenaRankPage : BasicUIPage
{
    [AutoBind] public UILabel lblRemainingTime;
    [AutoBind] public SimpleBufferList tbRankListView;
    [AutoBind] public DragonArenaRankPageListItem goPlayerRankItem;

    public Color RemainingTimeColor;

    private DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo;
    public DragonArenaRankPageListItem ListItemTemplate;

    public override void Awake()
    {
        // ColorToInt packs the colour as RGBA, "X8" writes 8 hex digits and the first 6 keep RGB
        // without alpha, giving an NGUI tag such as opaque white FFFFFFFF to [FFFFFF]. The label
        // shows "-" until data is seeded.
        string sTimeColor = NGUIMath.ColorToInt(RemainingTimeColor).ToString("X8").Substring(0, 6);
        lblRemainingTime.text = DI18n.T("dialogs.dragonarena.rank.arenatimeleft") + ": " +
                                "[" + sTimeColor + "]-";
    }

    public void UpdateTime(DateTime currentTime)
    {
        // This reads arenaInfo, so SeedData must have stored it first. The seconds are truncated
        // toward zero, so 0.9 s left becomes 0.
        int timeLeft = (int)(Utils.FromUnixTime(arenaInfo.end_at) - currentTime).TotalSeconds;
        string sTimeColor = NGUIMath.ColorToInt(RemainingTimeColor).ToString("X8").Substring(0, 6);

        // Zero or negative time left, meaning the arena has ended, falls through to the "-" text.
        if (timeLeft > 0)
        {
            uint bit = 3;
            string timeString = StringFormatter.FormatTime4(timeLeft, bit);
            lblRemainingTime.text = DI18n.T("dialogs.dragonarena.rank.arenatimeleft") + ": " +
                                    "[" + sTimeColor + "]" +
                                    timeString;
        }
        else
        {
            lblRemainingTime.text = DI18n.T("dialogs.dragonarena.rank.arenatimeleft") + ": " +
                                    "[" + sTimeColor + "]-";
        }
    }

    public DragonArenaProxy.DragonArenaBaseInfoVO ArenaInfo
    {
        get { return arenaInfo; }
    }

    public void SeedData(List<DragonArenaProxy.DragonArenaRankResponseVO.DragonArenaRankVO> rankList, DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo,
        PlayerVO player, DateTime currentServerTime)
    {
        // The field is assigned before UpdateTime, which reads the field rather than the
        // parameter.
        SeedListData(rankList);
        this.arenaInfo = arenaInfo;
        SeedPlayerRank(arenaInfo, player);
        UpdateTime(currentServerTime);
    }

    private void SeedPlayerRank(DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo, PlayerVO player)
    {
        // The player's own row takes its rank and points from the arena info, and its name and
        // alliance from the player. A missing alliance becomes an empty name, which the list item
        // shows as "(-)".
        DragonArenaRankPageListItem.DataValue data = new DragonArenaRankPageListItem.DataValue()
        {
            Rank = arenaInfo.rank,
            PlayerName = player.name,
            Points = arenaInfo.point,
            AllianceName = player.alliance == null ? string.Empty : player.alliance.name
        };

        goPlayerRankItem.Data = data;
    }

    private void SeedListData(List<DragonArenaProxy.DragonArenaRankResponseVO.DragonArenaRankVO> data)
    {
        // The list is cleared first, so seeding again replaces the rows instead of appending to
        // them.
        tbRankListView.RemoveAll();

        foreach (DragonArenaProxy.DragonArenaRankResponseVO.DragonArenaRankVO rankItem in data)
        {
            DragonArenaRankPageListItem.DataValue itemData = new DragonArenaRankPageListItem.DataValue()
            {
                Rank = rankItem.rank,
                PlayerName = rankItem.name,
                Points = rankItem.point,
                AllianceName = rankItem.alliance_name
            };

            // Each row is queued as content for the template, not as a built item.
            ListContent C = new ListContent(ListItemTemplate, itemData, false);
            tbRankListView.AddData(C);
        }
    }
}
