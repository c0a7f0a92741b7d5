/*
 * Connects the guidance mask panel to PureMVC notifications. Open and close notifications are
 * forwarded to the panel, and starting a new guidance task closes a visible mask. Opening any
 * dialog during task, dragon type or dragon armor guidance closes the mask and clears the guidance
 * state. When a dialog finishes closing and no others are queued, guidance resumes: a running task
 * after the quests dialog, or resource guidance after one of the listed building dialogs.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;

public class GuidanceTaskMaskMediator : Mediator
{
    public new const string NAME = "GuidanceTaskMaskDialog";
    private GuidanceTaskMask _panel = null;
	
    public GuidanceTaskMaskMediator() : base(NAME, "GUIDANCETASKDIALOG") 
    {
    }

    public GuidanceTaskMaskMediator(GuidanceTaskMask guidanceTask)
        : base(NAME, guidanceTask)
    {
    }

    protected GuidanceTaskMask guidanceTask
    {
        // The cast yields null when the view component isn't a GuidanceTaskMask, as with the
        // string passed by the parameterless constructor.
        get { return m_viewComponent as GuidanceTaskMask; }
    }

    public override IList<string> ListNotificationInterests()
    {
        // These interests are appended to whatever the base mediator already registers.
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("opendialog_guidance_task");
        notificationList.Add("closedialog_guidance_task");
		notificationList.Add("startGuidanceTask");
		notificationList.Add("dialogClosingComplete");
		notificationList.Add("dialogSystem_openDialog");
        return notificationList;
    }
	
    public override void HandleNotification(INotification notification)
    {
        // The base handler runs first for every notification, before the cases below.
        base.HandleNotification(notification);
		switch(notification.Name)
		{
            case "dialogSystem_openDialog":
                {
                    if (PrivetorUtilities.Utils.WhesherTaskGuidance || GuidanceTaskMeditor.Instance.IsDragonType || GuidanceTaskMeditor.Instance.IsDragonArmor)
                    {
                        ApplicationFacade.Instance.SendNotification("closedialog_guidance_task");
                        GuidanceTaskMeditor.Instance.clearState();
                    }
                }
                break;
			case "opendialog_guidance_task":
			{
				TaskGuidanceVO TaskVO = notification.Body as TaskGuidanceVO;
				// A body of any other type is ignored, and the mask stays as it was.
				if(TaskVO != null)
				{ 
					this.guidanceTask.OpenGuidanceTask(TaskVO);
				}
			}
			break;
			case "closedialog_guidance_task":
			    this.guidanceTask.CloseGuidanceTask();
            break;
			case "startGuidanceTask":
				// Closing only a visible mask avoids re-enabling movement and clearing the running
				// task when nothing is shown.
				if(guidanceTask.gameObject.activeSelf)
				{
    				this.guidanceTask.CloseGuidanceTask();
				}
			break;
			
			case "dialogClosingComplete":
			
				DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
				// Queued open requests mean another dialog is about to appear, so guidance stays
				// suspended.
				if(dialogsProxy.OpenDialogRequestQueue.Count > 0)
				{
					return;
				}
				
				// The notification's Type holds the name of the dialog that just closed.
				if(notification.Type == "quests" && GuidanceTaskMeditor.Instance.taskGuidanceRunningVO != null)
				{
					MainContainer.Instance.OpenGuidanceTask(GuidanceTaskMeditor.Instance.taskGuidanceRunningVO);
				}
				else if(GuidanceTaskMeditor.Instance.resourceVO != null &&
					("troopDialog" == notification.Type || 
					"researchDialog" == notification.Type ||
					"buildingDetails" == notification.Type ||
					"fortressDlg" == notification.Type ||
					"hospitalDialog" == notification.Type ||
					"generalDlg" == notification.Type ||
					"musterPointDialog" == notification.Type ||
					"wallDialog" == notification.Type || 
					"soul_dialog" == notification.Type ||
					"sanctuary_dialog" == notification.Type))
				{
					// Resource guidance resumes only after a building-related dialog closes, and
					// only while a resource guidance item is pending.
					MainContainer.Instance.OpenGuidanceResource(GuidanceTaskMeditor.Instance.resourceVO);
				}
			break;	
		}
    }
}
