/*
 * Provides the content of the point-event dialog. InitList and UpdateList fill the player and
 * realm reward groups and score labels and pick the cake image. UpdateList also refreshes the
 * countdowns. FreshRemainTime shows the time left in the event and the time left in the current
 * server day. Reward-group clicks reach the mediator through the clickRewardHandler delegate, and
 * the three buttons raise events only when someone has subscribed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using System.Linq;

public class FivePanel : DialogContent
{
    public delegate void ClickRewardHandler(List<PrizeItem> prizeItemList, long needPoint);

    public UILabel headerLabel;
    public UILabel timeLabel;
    public UILabel RemainLabel;
    public UILabel rewardLabel;
    public UILabel donateLabel;
    public UILabel playerScore;
    public UILabel realmScore;
    public LoadTexture cake;
    public LoadTexture cakeBg;
    public Color DialogTitleColor;
    public FiveRewardScoreGroup yourRewardGroup;
    public FiveRewardScoreGroup totaiRewardGroup;

    public event EventHandler RewardButtonPressed;
    public event EventHandler DonateButtonPressed;
    public event EventHandler DisplayDescriptionPressed;
    public ClickRewardHandler clickRewardHandler;
    
    public override void Open()
    {
        base.Open();
        this.rewardLabel.text = DI18n.T("common.reward");
        this.donateLabel.text = DI18n.T("common.donate");
        this.yourRewardGroup.OpenDetailsHandler = this.ClickReward;
        // Both groups report tier clicks through the same handler, so the mediator cannot tell
        // which group was clicked.
        this.totaiRewardGroup.OpenDetailsHandler = this.ClickReward;
        (this.Dialog as BasicDialog).TitleLabel.color = this.DialogTitleColor;

    }

    public void ClickReward(List<PrizeItem> prizeItemList, long needPoint = -1)
    {
        // needPoint defaults to -1 when a group passes no value.
        this.clickRewardHandler(prizeItemList,needPoint);
    }

    public void InitList(FivePointVo vo)
    {
        this.yourRewardGroup.InitData(vo.player_prize_datas, vo.player_score,false);
        this.totaiRewardGroup.InitData(vo.realm_prize_datas, vo.realm_score,true);
        UpdateCake(vo.realm_prize_datas, vo.realm_score, vo.picture);
        this.playerScore.text = DI18n.T("pointevent.mypoint.common") + "("+DI18n.T("pointevent.reset.common")+"):" + vo.player_score;
        this.realmScore.text = DI18n.T("pointevent.totalpoint.common") + ":" + vo.realm_score;
    }

    public void UpdateList(FivePointVo vo)
    {
        this.yourRewardGroup.UpdateData(vo.player_prize_datas, vo.player_score);
        this.totaiRewardGroup.UpdateData(vo.realm_prize_datas, vo.realm_score);
        UpdateCake(vo.realm_prize_datas, vo.realm_score, vo.picture);
        FreshRemainTime(vo.end_at);

        this.playerScore.text = DI18n.T("pointevent.mypoint.common") + "("+DI18n.T("pointevent.reset.common")+"):" + vo.player_score;

        this.realmScore.text = DI18n.T("pointevent.totalpoint.common") + ":" + vo.realm_score;
    }

    public void FreshRemainTime(int timeEnd)
    {
        // After the end time passes, the remaining time is clamped to 0.
        int timeLeft = Mathf.Max(timeEnd - ApplicationVO.CurrentServerTime, 0);


        timeLabel.text = DI18n.T("pointevent.eventtime.common")+":" + StringFormatter.FormatTime6(timeLeft,2);

        // The daily countdown measures from the server time to 23:59:59 of its UTC date, the game's
        // day (see MainContainer's ServerDay), whatever the client's time zone.
        DateTime dt = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToUniversalTime();
        DateTime dt_end = dt.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
        TimeSpan _TimeSpan = dt_end - dt;
        // Only the hours, minutes and seconds parts are shown, which is enough because the span is
        // always under a day. For example, a server time of 18:30:00 shows 5H29M59S.
        RemainLabel.text = DI18n.T("pointevent.lefttime.common") + ":" + _TimeSpan.Hours.ToString() + "H" + _TimeSpan.Minutes.ToString() + "M" + _TimeSpan.Seconds + "S";
    }

	/// <summary>
	/// Picks the last reward whose score is strictly below the realm score. For example, tiers 100,
	/// 200 and 300 with a score of 250 give index 1 and the sprite picture_1. A score of exactly
	/// 200 gives index 0, and a score of 100 or below hides the cake.
	/// </summary>
	private void UpdateCake(List<PrizeItem> rewards,long score,string picture)
    {
        var index = -1;
        for(var i=0;i<rewards.Count;i++)
        {
            // Each reward score is a numeric string, so a non-numeric value makes long.Parse
            // throw.
            if(long.Parse(rewards[i].score)<score)
            {
                index = i;
            }
        }

        if(index>=0)
        {
            this.cake.gameObject.SetActive(true);
            this.cake.spriteName = picture+"_"+index;
        }
        else
        {
            this.cake.gameObject.SetActive(false);
        }

    }

    public void OnRewardClick()
    {	
        if (this.RewardButtonPressed != null)
            this.RewardButtonPressed(this, EventArgs.Empty);
    }
    
    public void OnDonateCilck()
    {
        if (this.DonateButtonPressed != null)
            this.DonateButtonPressed(this, EventArgs.Empty);
    }
    
    public void DisplayDescription()
    {
        if (this.DisplayDescriptionPressed != null)
            this.DisplayDescriptionPressed(this, EventArgs.Empty);
    }
}
