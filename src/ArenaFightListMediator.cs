/*
 * Connects the arena dialog's fight-list page to ArenaProxy and PlayerProxy. When the dialog
 * opens, the mediator stores the page, points the page's troop, list, battle and animation
 * callbacks at its own private methods, and asks the proxy for competitors. Later arena
 * notifications redraw the page through RefreshFightList. _fightListPage is the shared state: it
 * is null while the dialog is closed, so handlers that touch the page check it first. A fight goes
 * through BattleHandler's checks, and after the response the win or fail animation ends by opening
 * the first stored battle report.
 */
using i18n = PrivetorUtilities.DI18n;
using UnityEngine;
using System.Collections.Generic;
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class ArenaFightListMediator : Mediator
{
    /// <summary>
    /// The new modifier hides the base NAME, and this mediator is registered under this value.
    /// </summary>
    public new const string NAME = "arenaFightListMediator";

    /// <summary>
    /// Set on arenaDialogOpened and cleared on arenaDialogClosed; null means there is no page to
    /// update.
    /// </summary>
    private ArenaFightListPage _fightListPage;

    public ArenaFightListMediator() : base(NAME) { }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    /// <summary>
    /// Keeps the base interests and adds the dialog lifecycle plus arena events; HandleNotification
    /// only receives names listed here, matched by exact string.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();

        notifications.Add("arenaDialogOpened");
        notifications.Add("arenaDialogClosed");

        notifications.Add("arenafightresponse");
        notifications.Add("arenatroopschanged");
        notifications.Add("arenarefreshcompetitor");
        notifications.Add("arenateamindexchanged");

        return notifications;
    }

    /// <summary>
    /// The key includes the player id, so the first-open flag is stored separately for each account
    /// on the same device; player id 42 gives "HasOpenArena42".
    /// </summary>
    private string GetHasOpenArenaKey()
    {
        return "HasOpenArena" + ApplicationVO.playerId;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "arenaDialogOpened":

                // The body must be an ArenaDialog, otherwise the cast throws; each open replaces
                // the page and the delegates wired below.
                _fightListPage = ((ArenaDialog)notification.Body).fightListPage;

                _fightListPage.troopSetting.setTroop = new Action(this.SetTroop);
                _fightListPage.troopSetting.setTroopIndex = new Action(this.SetTroopIndex);
                _fightListPage.troopSetting.dismissTroop = new Action(this.DismissTroop);
                _fightListPage.requestFightList = new Action(this.RequestFightList);
                _fightListPage.fightList.battleHandler = new ArenaFightList.BattleHandler(this.BattleHandler);

                // Win and fail both end in OpenBattleReport, so the report opens whatever the
                // result.
                _fightListPage.winAnimation.completeHandler = new ArenaFightAnimation.AnimationCompleteHandler(this.OpenBattleReport);
                _fightListPage.failAnimation.completeHandler = new ArenaFightAnimation.AnimationCompleteHandler(this.OpenBattleReport);

				string key = GetHasOpenArenaKey();
				// PlayerPrefs.GetInt returns 0 for a missing key, so help shows only when the flag
				// was never written and rank is 0; writing 1 stops it showing on later opens.
				int openedTime = PlayerPrefs.GetInt(key);
				if(openedTime == 0 && ArenaProxy.Instance.GetBaseInfoVO().rank == 0)
				{
					PlayerPrefs.SetInt(key, 1);
					_fightListPage.SetHelpInfoVisible(true);
				}

                // Competitors are requested on every open, not only the first.
                RequestFightList();

                break;

            case "arenaDialogClosed":

                _fightListPage = null;

                break;

            case "arenafightresponse":
                {
                    ArenaProxy.ArenaBaseInfoVO baseInfo = ArenaProxy.Instance.GetBaseInfoVO();
                    // The body is read as a bool: true plays the win animation and the "victory"
                    // sound, false plays "defeat".
                    bool battleResult = (bool)notification.Body;

                    if (_fightListPage != null)
                    {
                        // The response can arrive after the dialog closed; the sound and the
                        // refresh call still run, and RefreshFightList does nothing without a
                        // page.
                        _fightListPage.ShowAnimation(battleResult, baseInfo.prevRank, baseInfo.rank);
                    }
                    string soundName = "BGM/" + (battleResult ? "victory" : "defeat");
                    SoundManager.Instance.PlaySound(soundName, null, 0, false);

                    RefreshFightList();
                }
                break;

            case "arenatroopschanged":
            case "arenarefreshcompetitor":
                {
                    RefreshFightList();
                }
                break;

            case "arenateamindexchanged":
                {
                    // Passes true so SetData knows the refresh comes from a team index change
                    // rather than from new troops or competitors.
                    RefreshFightList(true);
                }
                break;
        }
    }

    /// <summary>
    /// Collects competitors, base info, arena end time and the ArenaChance item count at call time
    /// and hands them to the page in a single SetData call.
    /// </summary>
    private void RefreshFightList(bool teamIndexChanged = false)
    {
        if (_fightListPage != null)
        {
            List<ArenaProxy.ArenaCompetitor> competitorList = ArenaProxy.Instance.GetCompetitorsVO();
            ArenaProxy.ArenaBaseInfoVO baseInfo = ArenaProxy.Instance.GetBaseInfoVO();
            int chance = PlayerProxy.Instance.PlayerVO.GetItemQuantity("ArenaChance");
            _fightListPage.SetData(competitorList, baseInfo, ArenaProxy.Instance.Arena_end_at, chance, teamIndexChanged);
        }
    }

    private void RequestFightList()
    {
        ArenaProxy.Instance.RequestCompetitor(0);
    }

    /// <summary>
    /// Checks run in order and the first failure shows a warning: the current troop has no general,
    /// then it has no units, then there are no free fights and no ArenaChance items. Troops are
    /// looked up by troop_index as a string, so index 1 reads troops["1"]. Only when every check
    /// passes is the fight requested for the given rank.
    /// </summary>
    private void BattleHandler(int rank)
    {
        ArenaProxy.ArenaBaseInfoVO baseInfo = ArenaProxy.Instance.GetBaseInfoVO();

        if (baseInfo.troops[baseInfo.troop_index.ToString()].general == 0)
        {
            // Confirming the warning runs SetTroop, which opens troop setup for the current troop.
            ConfirmationVO cfVO = new ConfirmationVO(i18n.T("dialogs.arena.fightlist.no-general.tip"), i18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT, string.Empty, new ConfirmationVO.ConfirmCallback(SetTroop), null, false, false, string.Empty, null, string.Empty);
            SendNotification("showConfirmation", cfVO);
        }
        else if (baseInfo.troops[baseInfo.troop_index.ToString()].units.Count == 0)
        {
            ConfirmationVO cfVO = new ConfirmationVO(i18n.T("dialogs.arena.fightlist.no-troop.tip"), i18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT, string.Empty, new ConfirmationVO.ConfirmCallback(SetTroop), null, false, false, string.Empty, null, string.Empty);
            SendNotification("showConfirmation", cfVO);
        }
        else if (baseInfo.free_times <= 0 && PlayerProxy.Instance.PlayerVO.GetItemQuantity("ArenaChance") <= 0)
        {
            // With free_times at 0 and no ArenaChance item, a buy prompt shows pvp_times_price. On
            // confirm, a price above the player's rubies sends requestPaymentList; otherwise the
            // fight is requested with the rank captured here.
            ConfirmationVO cfVO = new ConfirmationVO(i18n.T("dialogs.arena.fightlist.no-times.tip"), i18n.T("common.warning"), false, ConfirmationVO.BUY_BUTTON_BIT, baseInfo.pvp_times_price.ToString(),
                delegate
                {
                    if (baseInfo.pvp_times_price > PlayerProxy.Instance.PlayerVO.rubies)
                    {
                        SendNotification("requestPaymentList");
                    }
                    else
                    {
                        ArenaProxy.Instance.RequestFight(rank);
                    }
                },
                null, false, false, string.Empty, null, string.Empty);
            SendNotification("showConfirmation", cfVO);
        }
        else
        {
            ArenaProxy.Instance.RequestFight(rank);
        }
    }

    private void SetTroop()
    {
        ArenaProxy.ArenaBaseInfoVO baseInfo = ArenaProxy.Instance.GetBaseInfoVO();
        if (baseInfo != null)
        {
            // The troop is read from the dictionary by the current troop_index and passed as the
            // dialog's body.
            ArenaProxy.ArenaTroopVO tvo = baseInfo.troops[Convert.ToString(baseInfo.troop_index)];
            ApplicationFacade.Instance.SendNotification("openPvpTroopSettingDialog", tvo);
        }
    }

    private void SetTroopIndex()
    {
        ArenaProxy.ArenaBaseInfoVO baseInfo = ArenaProxy.Instance.GetBaseInfoVO();
        if (baseInfo != null)
        {
            int index = baseInfo.troop_index;
            // Cycles through three team slots: 0→1, 1→2, 2→(3 % 3)=0.
            int newIndex = (index + 1) % 3;

            ArenaProxy.Instance.RequestSetTroopIndex(newIndex);
        }
    }

    private void DismissTroop()
    {
        ArenaProxy.ArenaBaseInfoVO baseInfo = ArenaProxy.Instance.GetBaseInfoVO();
        ArenaProxy.ArenaTroopVO stvo = baseInfo.troops[baseInfo.troop_index.ToString()];
        // The confirmation only appears when the current troop has a general; with general 0 the
        // call does nothing.
        if (stvo.general != 0)
        {
            ConfirmationVO cfVO = new ConfirmationVO(i18n.T("dialogs.arena.fightlist.dismisstroop.tip"), i18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, i18n.T("common.ok"), new ConfirmationVO.ConfirmCallback(this.DismissTroopHandler), null, false, false, string.Empty, null, string.Empty);
            base.SendNotification("showConfirmation", cfVO);
        }
    }

    private void DismissTroopHandler()
    {
        // troop_index is read again when the player confirms, so the troop dismissed is the one
        // current at confirmation time.
        ArenaProxy.Instance.RequestDismissTroop(ArenaProxy.Instance.GetBaseInfoVO().troop_index);
    }

    private void OpenBattleReport()
    {
        if (_fightListPage != null)
        {
            // Hides the page's mask before the report opens; skipped when the dialog has already
            // closed.
            _fightListPage.mask.gameObject.SetActive(false);
        }

        // Opens the entry at index 0 of the proxy's report list, and only when that entry is not
        // null.
        ArenaProxy.ArenaReportVO vo = ArenaProxy.Instance.GetArenaReports()[0];
        if (vo != null)
        {
            DialogsProxy dialog = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            dialog.OpenDialog("battlereportDialog", vo, false);
        }
    }
}
