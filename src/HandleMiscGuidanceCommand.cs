/*
 * Starts the "misc_<event>" task for notifications listed in MiscGuidanceTaskVOs. It does so only
 * after the first-time experience is complete and only when no guidance task is running. The two
 * bool fields carry HandleDragonHurt's decisions back to Execute.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class HandleMiscGuidanceCommand : SimpleCommand
{
    private const string DRAGON_HURT_GUIDANCE_TASK_RUN_COUNT_KEY = "dragon_hurt_guidanceTaskRunCount";

    private const int DRAGON_HURT_MAX_COUNT = 1;

    private bool startGuidance;

    private bool saveGuidanceTaskAsComplete;

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        string eventName = notification.Name;
        if (!ApplicationVO.fte_complete || !MiscGuidanceTaskVOs.GuidancesMap.ContainsKey(eventName))
        {
            return;
        }
        GuidanceProxy guidanceProxy = (GuidanceProxy)Facade.RetrieveProxy("guidance");
        if (guidanceProxy.HasTaskRunning)
        {
            return;
        }
        // Both fields are reset before each call: start the task and save it as complete.
        // HandleDragonHurt may clear either one.
        saveGuidanceTaskAsComplete = true;
        startGuidance = true;
        HandleDragonHurt(notification.Name);
        if (startGuidance)
        {
            guidanceProxy.StartTask("misc_" + eventName, saveGuidanceTaskAsComplete);
        }
    }

    private void HandleDragonHurt(string notificationName)
    {
        if (notificationName != "dragon_injured_fte")
        {
            return;
        }
        DialogsProxy dialogsProxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
        // An open dialog holds back the dragon-injured guidance, and that call is not counted as a
        // run.
        if (dialogsProxy.HasOpenedDialog)
        {
            startGuidance = false;
            return;
        }
        int dragonHurtGuidanceTaskRunCount = (!PlayerPrefs.HasKey("dragon_hurt_guidanceTaskRunCount")) ? 0 : PlayerPrefs.GetInt("dragon_hurt_guidanceTaskRunCount");
        // With DRAGON_HURT_MAX_COUNT at 1 the threshold is 0, so only a stored count below 0 stops
        // the task being saved as complete. Every run that gets this far increments the stored
        // count.
        if (dragonHurtGuidanceTaskRunCount < DRAGON_HURT_MAX_COUNT - 1)
        {
            saveGuidanceTaskAsComplete = false;
        }
        PlayerPrefs.SetInt("dragon_hurt_guidanceTaskRunCount", dragonHurtGuidanceTaskRunCount + 1);
    }
}
