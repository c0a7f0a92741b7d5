/*
 * Mediates the job bar view. On register it wires the view's speedup buttons, registers the build
 * tab with guidance and loads the bar. Notifications about job and rust-job changes, city updates
 * or finished preloading reload the view's data or redraw it. Area notifications switch the bar
 * between city, AvA, alliance base and world boss modes. Button handlers open the speedup dialog
 * for the running job; when no job is running, they open the dialog where one can be started.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class JobMediator : Mediator
{
    #region Constants

    /// <summary>
    /// The new keyword hides the NAME member inherited from Mediator.
    /// </summary>
    public new const string NAME = "jobmediator";

    #endregion

    #region Member Variables

    public DialogsProxy dialogProxy;
    /// <summary>
    /// Holds the last job passed to the building speedup handler, including null.
    /// </summary>
    public JobVO jobvo = null;

    #endregion

    #region PureMVC Mediator

    public JobMediator(JobView jobView)
        : base(NAME, jobView)
    {
    }

    public override void OnRegister()
    {
        JobView.ResearchJobSpeedupButtonClicked += HandleResearchJobSpeedupButtonClicked;
        JobView.AlliancebaseResearchJobSpeedupButtonClicked += HandleAlliancebaseResearchSpeedupButtonClicked;
        JobView.TrainJobSpeedupButtonClicked += HandleTrainJobSpeedupButtonClicked;

        JobView.MarchJobSpeedupButtonClicked += HandleMarchJobSpeedupButtonClicked;
        JobView.MarchWorldBossJobInstantClicked += HandleMarchWorldBossJobInstantClicked;
        JobView.AltarReviveJobSpeedupButtonClicked += HandleAltarReviveJobSpeedupButtonClicked;

        // Cached here because the button handlers open their dialogs through this field.
        dialogProxy = (DialogsProxy)Facade.RetrieveProxy(DialogsProxy.NAME);

        // Guidance registration comes before the first InitData and RefreshJob pass; InitData
        // always runs before RefreshJob.
        RegisterGuidanceObjects();
        JobView.InitData();
        JobView.RefreshJob();
    }

    private void RegisterGuidanceObjects()
    {
        GuidanceProxy gp = (GuidanceProxy)Facade.RetrieveProxy(GuidanceProxy.NAME);
        gp.RegisterDisplayObject(JobView.buildTab, GuidanceDisplayObjectID.JOB_PROGRESS);
    }

    public JobView JobView
    {
        get
        {
            // Casts the stored view component, so this yields null if that component is not a
            // JobView.
            return m_viewComponent as JobView;
        }
    }

    public override IList<string> ListNotificationInterests()
    {
        // Builds a new list on each call, without the base class's interests.
        return new List<string>
        {
            MsgListUtil.CITY_UPDATED,
            MsgListUtil.PreloadingCompleted,
            MsgListUtil.JOB_UPDATED,
            MsgListUtil.JOB_ADDED,
            MsgListUtil.JOB_COMPLETED,
            MsgListUtil.ToggleJobView,

            MsgListUtil.ShowAvaView,
            MsgListUtil.HideAvaView,

            MsgListUtil.OpenAllianceBaseHome,
            MsgListUtil.CloseAllianceBaseHome,

            MsgListUtil.OpenWorldBossHome,
            MsgListUtil.CloseWorldBossHome,

            MsgListUtil.JOB_RUST_ADDED,
            MsgListUtil.JOB_RUST_COMPLETED,
            MsgListUtil.JOB_RUST_CANCELED,
            MsgListUtil.JOB_RUST_INIT,
            MsgListUtil.JOB_RUST_UPDATED,
        };
    }

    #endregion

    #region Event Handlers

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case NotiConst.SWITCH_JOB_BAR:
            {
            }
            break;
            case MsgListUtil.ToggleJobView:
            {
                // This toggle notification only ever hides the bar; nothing here shows it again.
                JobView.HideJob();
            }
            break;

            case "preloadingCompleted":
                {
                    JobView.InitData();
                    JobView.RefreshJob();
                    break;
                }

            case MsgListUtil.JOB_ADDED:
                {
                    // Adds the new job and reloads the data without calling RefreshJob.
                    JobVO jobVO = notification.Body as JobVO;
                    JobView.AddJob(jobVO);
                    JobView.InitData();
                    break;
                }

            case MsgListUtil.JOB_RUST_ADDED:
                {
                    job.Job jobVO = notification.Body as job.Job;
                    JobView.AddRustJob(jobVO);
                    JobView.InitData();
                    break;
                }

            // Events that change which jobs exist both reload the data and redraw the bar.
            case MsgListUtil.JOB_RUST_INIT:
            case MsgListUtil.JOB_RUST_CANCELED:
            case MsgListUtil.JOB_COMPLETED:
            case MsgListUtil.JOB_RUST_COMPLETED:
                {
                    JobView.InitData();
                    JobView.RefreshJob();
                    break;
                }

            // Progress updates only redraw the existing entries and skip InitData.
            case MsgListUtil.JOB_UPDATED:
            case MsgListUtil.JOB_RUST_UPDATED:
                {
                    JobView.RefreshJob();
                    break;
                }

            case MsgListUtil.CITY_UPDATED:
                {
                    JobView.InitData();
                    JobView.RefreshJob();
                    break;
                }

            // Each close notification below returns the bar to city mode, whichever area was open.
            case MsgListUtil.ShowAvaView:
                {
                    JobView.ToAvAType();
                    break;
                }

            case MsgListUtil.HideAvaView:
                {
                    JobView.ToCityType();
                    break;
                }

            case MsgListUtil.OpenAllianceBaseHome:
                {
                    JobView.ToAlliancebaseType();
                    break;
                }

            case MsgListUtil.CloseAllianceBaseHome:
                {
                    JobView.ToCityType();
                    break;
                }

            case MsgListUtil.OpenWorldBossHome:
                {
                    JobView.ToWorldBossType();
                    break;
                }

            case MsgListUtil.CloseWorldBossHome:
                {
                    JobView.ToCityType();
                    break;
                }
        }
    }

    /// <summary>
    /// A null job shows a build warning. A free job is sped up directly, and its job notification
    /// is cancelled through NotificationProxy once that call reports back. Any other job opens the
    /// speedup dialog.
    /// </summary>
    private void HandleBuildingJobSpeedupButtonClicked(JobVO jobVO)
    {
        jobvo = jobVO;
        if (jobVO == null)
        {
            SendNotification(MsgListUtil.CmdShowConfirmation, new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.build-warning.description"),
            PrivetorUtilities.DI18n.T("confirm.build-warning.title")));
        }
        else
        {
            if (jobVO.IsFreeJob())
            {
                PlayerProxy.Instance.FreeSpeedUp(jobVO, delegate
                {
                    NotificationProxy np = (NotificationProxy)Facade.RetrieveProxy(NotificationProxy.NAME);
                    np.CancelJobNotification(jobVO.id);
                }
                );
            }
            else
            {
                OpenSpeedupDialog(jobVO);
            }
        }
    }

    private void HandleResearchJobSpeedupButtonClicked(object sender, System.EventArgs e)
    {
        // With no running research job, the ScienceCenter's research dialog opens on its jump tab;
        // if there is no ScienceCenter, the click does nothing.
        JobVO jobVO = CityProxy.GetInstance().City.GetJob(DataConstUtil.RESEARCH, true);
        if (jobVO == null)
        {
            BuildingVO buildingVO = CityProxy.GetInstance().City.GetBuildingByType("ScienceCenter");
            if (buildingVO != null)
            {
                buildingVO.jumpTab = true;
                dialogProxy.OpenDialog("researchDialog", buildingVO);
            }
        }
        else
        {
            OpenSpeedupDialog(jobVO);
        }
    }

    private void HandleAlliancebaseResearchSpeedupButtonClicked(object sender, System.EventArgs e)
    {
        // This button opens the alliance research dialog for the alliance ScienceCenter and never
        // opens a speedup dialog.
        BuildingVO buildingVO = AllianceBaseProxy.Instance.GetBuildingVO("ScienceCenter");
        dialogProxy.OpenDialog(AllianceResearchmediator.NAME, buildingVO);
    }

    private void HandleTrainJobSpeedupButtonClicked(object sender, System.EventArgs e)
    {
        // With no running units job, the garrison's troop dialog opens on its jump tab; without a
        // garrison, a warning popup appears instead.
        JobVO jobVO = CityProxy.GetInstance().City.GetJob(DataConstUtil.UNITS, true);
        if (jobVO == null)
        {
            BuildingVO buildingVO = CityProxy.GetInstance().City.GetBuildingByType(DataConstUtil.GARRISON);
            if (buildingVO != null)
            {
                buildingVO.jumpTab = true;
                dialogProxy.OpenDialog(TroopDialog.NAME, buildingVO);
            }
            else
            {
                SendNotification(MsgListUtil.CmdShowConfirmation, new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.have-no-garrison.description"),
                PrivetorUtilities.DI18n.T("common.warning")));
            }
        }
        else
        {
            OpenSpeedupDialog(jobVO);
        }
    }

    private void HandleMarchJobSpeedupButtonClicked(object sender, MarchTab.SpeedupJobEventArgs args)
    {
        // A null march job opens the muster point dialog. Building-queue jobs go through the
        // building handler, so free jobs finish without opening a dialog.
        JobVO jobVO = args.SpeedupJobVo;
        if (jobVO == null)
        {
            // open musterPointDialog
            dialogProxy.OpenDialog("musterPointDialog");
        }
        else
        {
            if (jobVO.queue == DataConstUtil.BUILDING)
            {
                HandleBuildingJobSpeedupButtonClicked(jobVO);
            }
            else
            {
                OpenSpeedupDialog(jobVO);
            }
        }
    }

    private void HandleMarchWorldBossJobInstantClicked(object sender, MarchTab.RustSpeedupJobEventArgs args)
    {
        job.Job jobVO = args.SpeedupJobVo;
        if (jobVO != null)
        {
            // If the cost exceeds the player's rubies, for example a cost of 50 with 30 rubies,
            // the payment list is requested and no confirmation appears; an equal balance is
            // enough to continue.
            int cost = WorldBossProxy.Instance.Config.instant_finish_cost;
            if (cost > PlayerProxy.Instance.PlayerVO.rubies)
            {
                ApplicationFacade.Instance.SendNotification(NotificationConstants.REQUEST_PAYMENT_LIST);
                return;
            }
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("rubies", WorldBossProxy.Instance.Config.instant_finish_cost);
            string confirmation = PrivetorUtilities.DI18n.T("worldboss.boss_speedup_confirm", dict);

            // The instant finish is requested only when the player confirms; the cost is passed to
            // the text as "rubies".
            var vo = new ConfirmationVO(confirmation, string.Empty,
                false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty,
                    () =>
                    {
                        WorldBossProxy.Instance.RustInstantFinish();
                    }, null);

            ApplicationFacade.Instance.PopupConfirmDialog(vo);
        }
    }

    private void HandleAltarReviveJobSpeedupButtonClicked(object sender, MarchTab.RustSpeedupJobEventArgs args)
    {
        job.Job jobVO = args.SpeedupJobVo;
        // Opens the sanctuary speedup dialog with the rust job as its data; a null job does
        // nothing.
        if (jobVO != null && jobVO != null)
        {
            dialogProxy.OpenDialog("sanctuary_speedup_dialog", jobVO);
        }
    }
    #endregion

    /// <summary>
    /// Retrieves DialogsProxy from the facade on each call instead of using the cached dialogProxy
    /// field.
    /// </summary>
    private void OpenSpeedupDialog(JobVO jobVO)
    {
        DialogsProxy dp = (DialogsProxy)Facade.RetrieveProxy(DialogsProxy.NAME);
        dp.OpenDialog(JobSpeedupDialogMediator.NAME, jobVO);
    }
}
