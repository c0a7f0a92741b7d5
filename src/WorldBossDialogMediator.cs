/*
 * Connects the world boss main dialog to application notifications and to the shared world boss
 * proxy. When the dialog is shown, the mediator hands its attack and speed-up callbacks to the
 * view and fills it from WorldBossProxy. Later notifications refresh the boss, the leaderboards,
 * the history, the countdowns and the speed-up button. OnAttack and OnSpeedUp decide from proxy
 * state whether to open the attack dialog, show a confirmation or open the speed-up panel.
 */
using System.Collections;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class WorldBossDialogMediator : Mediator
{
	public new const string NAME = "worldbossmaindialog";

	private bool remainTimeZero;

	public WorldBossDialogMediator( WorldBossMainDialog jobView ) : base( NAME, jobView ) {

	}

	public override void OnRegister() {
        // Reuses a buy-rubies mediator that is already registered and gives it this header's
        // button. Otherwise it registers a new one for that button.
        IMediator mediator = ApplicationFacade.Instance.RetrieveMediator("buyRubiesButton");
        if (mediator != null)
        {
            BuyRubiesButtonMediator brbMediator = mediator as BuyRubiesButtonMediator;
            brbMediator.RegisterButton(bossMainDialog.worldBossHeader.btnBuyRubies);
        }
        else
        {
            ApplicationFacade.Instance.RegisterMediator(new BuyRubiesButtonMediator(bossMainDialog.worldBossHeader.btnBuyRubies));
        }
	}

	public WorldBossMainDialog bossMainDialog
	{
		get { return m_viewComponent as WorldBossMainDialog; }
	}

	/// <summary>
	///     List all notifications our mediator is interested in.
	/// </summary>
	/// <returns></returns>
	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		interests.Add("world_boss_battlelog_updated");
		interests.Add("woldboss_add_history");

		interests.Add("heartBeatCmd");
		interests.Add("worldboss_main_dialog_show");
        interests.Add("JOB_RUST_ADDED");
        interests.Add("JOB_RUST_COMPLETED");
		return interests;
	}

	/// <summary>
	///     Handle all notifications this mediator is interested in.
	/// </summary>
	/// <param name="notification"></param>
	public override void HandleNotification(PureMVC.Interfaces.INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
            case "worldboss_main_dialog_show":
                // The view only gets its button callbacks here, so clicks before this notification
                // do nothing.
                bossMainDialog.OnAttackAction = OnAttack;
                bossMainDialog.OnSpeedUpAction = OnSpeedUp;
                bossMainDialog.LayoutHeader();
                bossMainDialog.SetData(WorldBossProxy.Instance.WorldBossActivityVo);
                break;
		case "world_boss_battlelog_updated":
			bossMainDialog.FreshBoss(WorldBossProxy.Instance.WorldBossActivityVo);
			bossMainDialog.FreshLeaderBoards(WorldBossProxy.Instance.WorldBossActivityVo);
			break;
		case "woldboss_add_history":
			bossMainDialog.UpdateHistory();
			break;

		case "heartBeatCmd":
			// Timers update only while the activity state is "attack".
			if (WorldBossProxy.Instance.WorldBossActivityVo.state != "attack")
				return;

            bossMainDialog.FreshRemainTime(WorldBossProxy.Instance.WorldBossActivityVo.endTimeStamp);
            // The cooldown is clamped at zero. For example, with coolEndTimeStamp 1000 and server
            // time 990 the label shows 10, and at 1005 it gets 0, which hides it.
            int remainTime = WorldBossProxy.Instance.WorldBossActivityVo.coolEndTimeStamp - ApplicationVO.CurrentServerTime;
            if (remainTime > 0)
            {
				bossMainDialog.FreshCoolDownTimeLabel(remainTime);
            }
            else
            {
				bossMainDialog.FreshCoolDownTimeLabel(0);
            }
			break;
        case "JOB_RUST_COMPLETED":
        case "JOB_RUST_ADDED":
            if (notification.Body != null)
			{
				job.Job rustJob = notification.Body as job.Job;
				// Only jobs in the world boss queue change the button state; jobs in other queues
				// are ignored.
				if (rustJob != null && rustJob.job_queue == job.JobQueue.JOB_QUEUE_WORLD_BOSS)
				{
					bossMainDialog.SetAttackBtnState(WorldBossProxy.Instance.bAbleAttack);
				}
			}
            break;
		}
	}

    /// <summary>
    /// When attacking is allowed, it asks for the attack dialog with a fresh boss object. Otherwise
    /// it does nothing while the cooldown is running, and it shows the march-limit message while
    /// world boss jobs exist.
    /// </summary>
    private void OnAttack()
    {
        if (WorldBossProxy.Instance.bAbleAttack)
        {
            ApplicationFacade.Instance.SendNotification("openWorldBossAttackDailog", new WorldBossVO.Boss());
        }
        else
        {
            //冷却时间
            if (WorldBossProxy.Instance.WorldBossActivityVo.coolEndTimeStamp > ApplicationVO.CurrentServerTime)
                return;

            //行军队列查询
            if (WorldBossProxy.Instance.rustJobs.Count > 0)
            {
                ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("wordlboss.error_march_limit"), string.Empty, false, ConfirmationVO.CONFIRM_BIT,
                string.Empty, null, null, false, false, "", null, string.Empty);
                ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
            }
        }
    }

    /// <summary>
    /// Does nothing while attacking is allowed. When speed-up is not enabled, it shows a limit
    /// message that includes the configured max_speedup_time. When it is enabled, it opens the
    /// speed-up game panel.
    /// </summary>
    private void OnSpeedUp()
    {
        if (!WorldBossProxy.Instance.bAbleAttack)
        {
            if (!WorldBossProxy.Instance.enableSpeed)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("time", WorldBossProxy.Instance.Config.max_speedup_time);
                ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("worldboss.boss_speedup_limit", param), string.Empty, true, ConfirmationVO.CONFIRM_BIT,
                string.Empty, null, null, false, false, "", null, string.Empty);
                ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
            }
            else
            {
                bossMainDialog.gamePanel.Show();
            }
        }
    }

	public override void OnRemove()
	{
		// Removing the mediator also destroys the dialog's game object.
		GameObject.Destroy(bossMainDialog.gameObject);
	}
}
