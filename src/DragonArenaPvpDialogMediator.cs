/*
 * Drives the battle HUD dialog with the id "DRAGON_ARENA_PVP_DIALOG". Battle notifications pop up
 * damage numbers and skill displays, and create, update or remove per-index status widgets that
 * take buffs. Widgets come from the dialog's pools and go back to them through its Release
 * methods. Notifications are only handled while the dialog is open. The skip button records the
 * skip through the proxy and then sends "DragonArenaBattleSkip".
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class DragonArenaPvpDialogMediator : DialogMediator<DragonArenaPvpDialog>
{
    public new const string NAME = "dragonArenaPvpDialog";

    DragonArenaPvpDialog _dlg;

    /// <summary>
    /// The keys are the index values carried in notification bodies. The map is cleared on both
    /// create and close, so no widget carries over from another battle.
    /// </summary>
    private Dictionary<int, DragonStatus> _statusList = new Dictionary<int, DragonStatus>();

    public DragonArenaPvpDialogMediator()
        : base(NAME, "DRAGON_ARENA_PVP_DIALOG")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _statusList.Clear();
        _dlg = DialogContentComponent;
        _dlg.skipHandler = OnSkip;  
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
        _dlg = null;
        _statusList.Clear();
    }

    public override IList<string> ListNotificationInterests()
    {
        var notifications = base.ListNotificationInterests();
        notifications.Add("dragonArenaPvpPopupDamageNumber");
        notifications.Add("dragonArenaPvpShowButton");
        notifications.Add("dragonArenaPvpAddStatus");
        notifications.Add("dragonArenaPvpRmvStatus");
        notifications.Add("dragonArenaPvpUpdateHp");
        notifications.Add("dragonArenaPvpUpdateMp");
        notifications.Add("dragonArenaPvpUpdateStatusPos");
        notifications.Add("DragonArenaBattleReplay");
        notifications.Add("dragonArenaPvpPopupSkill");
        notifications.Add("dragonArenaPvpAddBuf");
        notifications.Add("dragonArenaPvpRmvBuf");
        notifications.Add("dragonArenaPvpClearBuf");
        return notifications;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "dragonArenaPvpPopupDamageNumber":
                var damage = notification.Body as JalroVo.DamageInfoPara;
                // A damage type with no template shows nothing, and nothing is taken from the
                // pool.
                var tmp = _dlg.GetDamageNumberTemplate(damage.type);
                if (tmp == null)
                {
                    break;
                }
                var number = _dlg.GetNextDamageNumber();
                // ReleaseDamageNumber is handed over so the number can return itself to the pool.
                number.Play(damage.value, _dlg.ConvertHudPos(damage.screenPos), tmp, _dlg.ReleaseDamageNumber);
                break;
            case "dragonArenaPvpShowButton":
                _dlg.ShowButtons((bool)notification.Body);
                break;
            case "dragonArenaPvpAddStatus":
                var info = notification.Body as JalroVo.StatusInfoPara;
                // Adding an index that already exists updates its widget. For example, index 3
                // sent twice updates one widget twice and adds it to the map only once.
                var status = _statusList.ContainsKey(info.index) ? _statusList[info.index] : _dlg.GetNextDragonStatus();
                status.SetData(info.name, info.maxHp, info.curHp, (int)info.curMp,
                    _dlg.ConvertHudPos(info.screenPos), info.skillIcon);

                if (!_statusList.ContainsKey(info.index))
                {
                    _statusList.Add(info.index, status);
                }
                break;
            case "dragonArenaPvpRmvStatus":
                // The body is the bare int index. An unknown index is ignored; a known one is
                // released to the dialog and removed from the map.
                int index = (int)notification.Body;
                if (_statusList.ContainsKey(index))
                {
                    _dlg.ReleaseDragonStatus(_statusList[index].gameObject);
                    _statusList.Remove(index);
                }
                break;
            case "dragonArenaPvpUpdateHp":
                var hpInfo = notification.Body as JalroVo.StatusInfoPara;
                // HP, MP, position and buff updates all skip indices that have no widget yet.
                if (_statusList.ContainsKey(hpInfo.index))
                {
                    _statusList[hpInfo.index].SetHp(hpInfo.curHp);
                }  
                break;
            case "dragonArenaPvpUpdateMp":
                var mpInfo = notification.Body as JalroVo.StatusInfoPara;
                if (_statusList.ContainsKey(mpInfo.index))
                {
                    _statusList[mpInfo.index].SetMp((int)mpInfo.curMp);
                }
                break;
            case "dragonArenaPvpUpdateStatusPos":
                var posInfo = notification.Body as JalroVo.StatusInfoPara;
                if (_statusList.ContainsKey(posInfo.index))
                {
                    _statusList[posInfo.index].SetPos(_dlg.ConvertHudPos(posInfo.screenPos));
                }
                break;
            case "DragonArenaBattleReplay":
                (this.Dialog as TransparentDialog).HideMask();
                break;
            case "dragonArenaPvpPopupSkill":
                var skillInfo = notification.Body as JalroVo.SkillInfoPara;
                var skill = _dlg.GetNextSkillDisplay();
                // skillName is a localization key passed through DI18n.T. The skill display is
                // released to the pool and completeHandler is called when it finishes.
                skill.Play(DI18n.T(skillInfo.skillName), skillInfo.icon, _dlg.ConvertHudPos(skillInfo.screenPos), 
                    _dlg.ReleaseSkillDisplay, skillInfo.completeHandler);
                break;
            case "dragonArenaPvpAddBuf":
                var bufInfoAdd = notification.Body as JalroVo.BufInfoPara;
                if (_statusList.ContainsKey(bufInfoAdd.index))
                {
                    _statusList[bufInfoAdd.index].AddBuf(bufInfoAdd.buf);
                }
                break;
            case "dragonArenaPvpRmvBuf":
                var bufInfoRmv = notification.Body as JalroVo.BufInfoPara;
                if (_statusList.ContainsKey(bufInfoRmv.index))
                {
                    _statusList[bufInfoRmv.index].RmvBuf(bufInfoRmv.buf);
                }
                break;
            case "dragonArenaPvpClearBuf":
                var index2 = (int)notification.Body;
                if (_statusList.ContainsKey(index2))
                {
                    _statusList[index2].ClearBufs();
                }
                break;
            default:
                break;
        }
    }

    private void OnSkip()
    {
        DragonArenaProxy dragonArenaProxy = ApplicationFacade.Instance.RetrieveProxy("DragonArenaProxy") as DragonArenaProxy;
        // The skip count is saved before the skip notification is sent.
        dragonArenaProxy.SaveSkipCountForBi();
        ApplicationFacade.Instance.SendNotification("DragonArenaBattleSkip");
    }
}
