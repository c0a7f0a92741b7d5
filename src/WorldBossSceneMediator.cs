/*
 * Runs the world boss scene on top of the city scene mediator. Registering it also registers the
 * march mediator and spawns the main panel under the main chrome with its own dialog mediator;
 * removal unregisters both by name. It reacts to show, state-change, march job and reactivation
 * notifications. Whenever the activity is off or over, its end time has passed, the boss has no
 * HP, or re-entry fails, it closes all dialogs and switches back to the city. ShowView activates
 * the scene if needed and sends the main-dialog notification one frame later through a coroutine.
 */
using UnityEngine;
using PureMVC.Interfaces;
using System.Collections.Generic;
using System.Collections;

public class WorldBossSceneMediator : CitySceneMediator
{
    public new const string NAME = "world_boss";

    public WorldBossSceneMediator(string name, GameObject view) : base(name, view)
    {}

    public override void OnRegister ()
    {
        base.OnRegister ();
        ApplicationFacade.Instance.RegisterMediator (new WorldBossMarchMediator ());

        // The panel is placed under mainchrome at z -10 with unit scale. Its WorldBossMainDialog
        // component is then handed to the dialog mediator.
        GameObject prefab = UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/Dialogs/DialogContents/WorldBoss/WorldBossMainPanel")) as GameObject;
        prefab.transform.parent = MainContainer.Instance.mainchrome.transform;
        prefab.transform.localPosition = new Vector3 (0, 0, -10);
        prefab.transform.localScale = Vector3.one;
        prefab.gameObject.SetActive (true);
        WorldBossMainDialog dialog = prefab.GetComponent<WorldBossMainDialog> ();
        Facade.RegisterMediator (new WorldBossDialogMediator (dialog));
    }

    public override void OnRemove ()
    {
        base.OnRemove ();
        // These literal names must match the names the two mediators register under, or they stay
        // registered.
        Facade.RemoveMediator ("worldBossMarchMediator");
        Facade.RemoveMediator ("worldbossmaindialog");
    }

    DialogsProxy DialogProxy {
        get { return Facade.RetrieveProxy ("dialogs") as DialogsProxy; }
    }

    public override IList<string> ListNotificationInterests ()
    {
        IList<string> list = new List<string>(){
            "world_boss_show",
            "world_boss_hide",
            "world_boss_statechanged",
            "JOB_RUST_UPDATED",
            "JOB_RUST_COMPLETED",
            "applicationActive",
            "socket_observe_cmd"
        };
        return list;
    }

    public override void HandleNotification (INotification notification)
    {
        switch (notification.Name) {
        case "world_boss_show":
            this.ShowView ();
            break;
        // Hide is subscribed to but triggers no action here.
        case "world_boss_hide":
            break;
        case "world_boss_statechanged":
            // Leaves the scene when the activity status is false or its state is "over".
            if (!WorldBossProxy.Instance.WorldBossActivityVo.status || WorldBossProxy.Instance.WorldBossActivityVo.state == "over") {
                DialogProxy.CloseAllDialogs();
                MainContainer.Instance.mainchrome.SwitchToCityFromWorldBoss();
            }
            break;
        case "JOB_RUST_UPDATED":
            this.WorldBossHome.UpdateMarchLine(WorldBossProxy.Instance.rustJobs);
            break;
        case "JOB_RUST_COMPLETED":
            // The body is cast to job.Job. Only jobs in the world boss queue remove a march line.
            job.Job completedJob = notification.Body as job.Job;
            if (completedJob.job_queue == job.JobQueue.JOB_QUEUE_WORLD_BOSS)
            {
                this.WorldBossHome.RemoveMarch(completedJob.id);
            }
            break;
        case "applicationActive":
        case "socket_observe_cmd":
            DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            // While the result dialog is open, nothing is refreshed.
            if (proxy.IsDialogOpened("WordBossResultDialog"))
            {
                break;
            }
            // For socket_observe_cmd the body is a bool array. Processing continues only when
            // index 1 is true and index 0 is false: {false, true} refreshes, while {true, true}
            // and {any, false} stop here.
            if (notification.Name == "socket_observe_cmd")
            {
                if (!(notification.Body as bool [])[1])
                {
                    break;
                }
                if((notification.Body as bool [])[1] && (notification.Body as bool [])[0])
                {
                    break;
                }
            }   
            this.WorldBossHome.RemoveMarchWhenAapplicationActive(WorldBossProxy.Instance.rustJobs);
           
            // Remaining time is the end timestamp minus the current server time. At zero or below,
            // the handler returns to the city and exits without re-entering.
            int remidentTime = WorldBossProxy.Instance.WorldBossActivityVo.endTimeStamp - ApplicationVO.CurrentServerTime;
            if (remidentTime <=0)
            {
                DialogProxy.CloseAllDialogs();
                MainContainer.Instance.mainchrome.SwitchToCityFromWorldBoss();
                return;
            }
            
            // Re-enters the activity. On success, it reopens the main dialog unless the boss HP is
            // 0 or below; the failure callback returns to the city.
            WorldBossProxy.Instance.RustEnter (
                (object enter) => {
                    if (WorldBossProxy.Instance.WorldBossActivityVo.bossCurrentHp <= 0)
                    {
                        DialogProxy.CloseAllDialogs ();
                        MainContainer.Instance.mainchrome.SwitchToCityFromWorldBoss ();
                    }
                    else
                    {
                        ApplicationFacade.Instance.SendNotification ("worldboss_main_dialog_show");
                    }
                },
                () => {
                    DialogProxy.CloseAllDialogs ();
                    MainContainer.Instance.mainchrome.SwitchToCityFromWorldBoss ();
                });
            break;
        }
    }

    public WorldBossHome WorldBossHome {
        get { return GetCityView () as WorldBossHome; }
    }

    /// <summary>
    /// Logs an error and returns when city is null. Only an inactive city is activated and set up:
    /// design height 1600, camera region, then Show or ReLoadAssets depending on isRefresh. The
    /// main-dialog notification is scheduled in either case.
    /// </summary>
    public override void ShowView (bool isRefresh = true)
    {
        if (city == null)
        {
            Debuger.LogError ("WorldBoss GameObject is null");
            return;
        }
        if (!city.activeSelf)
        {
            city.SetActive (true);
            GetCityView ().designHeight = 1600;
            GetCityView ().AdjustCameraRegion ();
            if (isRefresh)
            {
                GetCityView ().Show ();
            }
            else
            {
                GetCityView().ReLoadAssets();
            }
        }
        GetCityView().StartCoroutine(OpenMainUI());

    }        
    /// <summary>
    /// Yielding null delays the notification until the frame after ShowView runs.
    /// </summary>
    private IEnumerator OpenMainUI(){

        yield return null;
        ApplicationFacade.Instance.SendNotification ("worldboss_main_dialog_show");

    }

}
