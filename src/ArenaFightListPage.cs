/*
 * Arena opponent page that shows the player's rank, medals, remaining free fights, ticket count
 * and a countdown, hosts the troop setting and opponent list, and plays a win or defeat animation.
 * Data is requested through requestFightList, and the owner answers through SetData. A one-second
 * timer redraws the countdown, and a 300-second timer requests the fight list again; Open restarts
 * both and Close stops both. Each SetData restarts the 300-second wait, so the automatic refresh
 * fires only after five minutes without new data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class ArenaFightListPage : MonoBehaviour, IUIPage
{
    private object data;
    public Action requestFightList;
    public UILabel lblRank;
    public UILabel lblTimeLeft;
    public UILabel lblTimeLeftValue;
    public UILabel lblPvpPoint;
    public UISprite sprPvpPoint;
    public UILabel lblTimesRemain;
    public UILabel lblTicket;
    public UISprite sprTicket;
    public UnityEngine.GameObject troopSettingPrefab;
    public UnityEngine.GameObject troopSettingParent;
    public ArenaFightListTroopSetting troopSetting;
    public ArenaDetailHelp arenaDetailHelp;
    private ArenaProxy.ArenaBaseInfoVO _baseInfo;
    public ArenaFightList fightList;
    public ArenaFightAnimation winAnimation;
    public ArenaFightAnimation failAnimation;
    public UITexture mask;
    /// <summary>
    /// UpdateTime subtracts the current server time from this value, so it acts as an end time; 0
    /// or less leaves the countdown blank.
    /// </summary>
    private int _endAt = -1;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    public object Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }

    public void Awake()
    {
        // Skips all setup when the game is not running, such as when the component wakes in the
        // editor.
        if (!Application.isPlaying)
        {
            return;
        }
        this.lblRank.text = DI18n.T("common.ranking");
        this.lblTimeLeft.text = DI18n.T("dialogs.arena.reward.timeleft");
        this.lblPvpPoint.text = DI18n.T("common.medals");
        // The troop setting is built from the prefab at runtime. Without a prefab or parent,
        // troopSetting keeps its assigned value, and SetTroop skips it when that is null.
        if (this.troopSettingPrefab != null && this.troopSettingParent != null)
        {
            GameObject o = Instantiate(this.troopSettingPrefab) as GameObject;
            Utils.AddChild(this.troopSettingParent.transform, o);
            this.troopSetting = o.GetComponent<ArenaFightListTroopSetting>();
        }
        this.arenaDetailHelp.gameObject.SetActive(false);
        // With the assistant switch on, the list sits 20 units lower, at y -25 instead of -5.
        if (GeneralProxy.Instance.IsAssistantSwitch)
        {
            this.fightList.transform.localPosition = new Vector3(5f, -25f, -1f);
        }
        else
        {
            this.fightList.transform.localPosition = new Vector3(5f, -5f, -1f);
        }
        // UpdateTime runs at once and then every second. RefreshFightList first runs after 300
        // seconds and then every 300 seconds.
        base.InvokeRepeating("UpdateTime", 0f, 1f);
        base.InvokeRepeating("RefreshFightList", 300f, 300f);
    }

    public void ResetRefreshCounter()
    {
        // Cancelling first means the next automatic refresh comes a full 300 seconds from now,
        // instead of a second timer running beside the first.
        base.CancelInvoke("RefreshFightList");
        base.InvokeRepeating("RefreshFightList", 300f, 300f);
    }

    public void Open()
    {
        if (this.requestFightList != null)
        {
            this.requestFightList();
        }
        // Open requests data right away, then restarts the five-minute wait.
        this.ResetRefreshCounter();
        base.InvokeRepeating("UpdateTime", 0f, 1f);
    }

    public void Close()
    {
        // Stops both timers; Open starts them again.
        base.CancelInvoke("RefreshFightList");
        base.CancelInvoke("UpdateTime");
    }

    private void OnHelpClicked()
    {
        this.arenaDetailHelp.gameObject.SetActive(true);
    }

    private void OnHelpOKClicked()
    {
        this.arenaDetailHelp.gameObject.SetActive(false);
    }

    public void SetHelpInfoVisible(bool vis)
    {
        this.arenaDetailHelp.gameObject.SetActive(vis);
    }

    private void AdjustUIToAnchor()
    {
        // Lays out three widget groups through UIAnchorAdjustor, each widget list paired with a
        // float list of the same length and order. The medal label and icon get 480 and 5, the
        // countdown label and value 24 and 5, and the ticket label, ticket icon and
        // remaining-times label 610, 0 and 10.
        List<UIWidget> list = new List<UIWidget>();
        List<float> ps = new List<float>();
        list.Add(lblPvpPoint as UIWidget);
        list.Add(sprPvpPoint as UIWidget);
        ps.Add(480f);
        ps.Add(5f);
        UIAnchorAdjustor.AdjustUIToAnchor(true, list, ps);
        // Both lists are cleared and reused, so each group must add its widgets and floats again
        // in matching order.
        list.Clear();
        ps.Clear();
        list.Add(lblTimeLeft as UIWidget);
        list.Add(lblTimeLeftValue as UIWidget);
        ps.Add(24f);
        ps.Add(5f);
        UIAnchorAdjustor.AdjustUIToAnchor(false, list, ps);
        list.Clear();
        ps.Clear();
        list.Add(lblTicket as UIWidget);
        list.Add(sprTicket as UIWidget);
        list.Add(lblTimesRemain as UIWidget);
        ps.Add(610f);
        ps.Add(0f);
        ps.Add(10f);
        UIAnchorAdjustor.AdjustUIToAnchor(true, list, ps);
    }

    public void SetData(List<ArenaProxy.ArenaCompetitor> competitors, ArenaProxy.ArenaBaseInfoVO baseInfo, int timeLeft, int ticketCount, bool teamIndexChanged)
    {
        this._baseInfo = baseInfo;
        this._endAt = timeLeft;
        this.lblTicket.text = ticketCount.ToString();
        this.RefreshBaseInfo(teamIndexChanged);
        // A null competitors list keeps the current rows and refreshes only the header, troop
        // setting and timer.
        if (competitors != null)
        {
            this.fightList.CreateList(competitors);
        }
        // New data restarts the five-minute wait before the next automatic request.
        this.ResetRefreshCounter();
    }

    private void RefreshBaseInfo(bool teamIndexChanged)
    {
        if (this._baseInfo != null)
        {
            this.lblRank.gameObject.SetActive(true);
            this.lblPvpPoint.gameObject.SetActive(true);
            // Rank 0 means unranked and shows the no-rank text instead of a number.
            if (this._baseInfo.rank == 0)
            {
                this.lblRank.text = DI18n.T("common.ranking") + ": " + DI18n.T("common.norank");
            }
            else
            {
                this.lblRank.text = DI18n.T("common.ranking") + ": " + this._baseInfo.rank;
            }
            // The medal count comes from ArenaProxy.Instance.Point, not from _baseInfo.
            this.lblPvpPoint.text = DI18n.T("common.medals") + ": " + ArenaProxy.Instance.Point;
            this.lblTimesRemain.text = DI18n.T("dialogs.arena.fightlist.timesremain") + ": " + this._baseInfo.free_times;
            this.SetTroop(teamIndexChanged);
            // Runs after the label texts change, since the groups it places hold these labels.
            this.AdjustUIToAnchor();
        }
    }

    private void SetTroop(bool teamIndexChanged)
    {
        if (this.troopSetting != null)
        {
            this.troopSetting.SetData(this._baseInfo, teamIndexChanged);
        }
    }

    private void UpdateTime()
    {
        if (this._endAt > 0)
        {
            // Example: with _endAt 1000 and server time 940, 60 seconds remain and FormatTime4
            // formats them with factor 3; once server time passes 1000, the label is blanked.
            int num = this._endAt - ApplicationVO.CurrentServerTime;
            if (num < 0)
            {
                this.lblTimeLeftValue.text = string.Empty;
            }
            else
            {
                uint factor = 3u;
                string str = StringFormatter.FormatTime4(num, factor);
                this.lblTimeLeftValue.text = str;
            }
        }
        else
        {
            this.lblTimeLeftValue.text = string.Empty;
        }
    }

    /// <summary>
    /// Called by name through InvokeRepeating. It only asks the owner for data, and the owner
    /// answers through SetData.
    /// </summary>
    private void RefreshFightList()
    {
        if (this.requestFightList != null)
        {
            this.requestFightList();
        }
    }

    public void ShowAnimation(bool win, int prevRank, int rank)
    {
        // Each branch sets the title and rank change on its own animation, then shows it together
        // with the mask; nothing in this class hides them again.
        if (win)
        {
            this.winAnimation.titleLabel.text = DI18n.T("dialogs.report.win");
            this.winAnimation.SetNumber(prevRank, rank);
            this.winAnimation.gameObject.SetActive(true);
            this.mask.gameObject.SetActive(true);
        }
        else
        {
            this.failAnimation.titleLabel.text = DI18n.T("dialogs.report.defeated");
            this.failAnimation.SetNumber(prevRank, rank);
            this.failAnimation.gameObject.SetActive(true);
            this.mask.gameObject.SetActive(true);
        }
    }
}
