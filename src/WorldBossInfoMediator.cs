/*
 * Mediator for the world boss information dialog. On creation it either closes the dialog with the
 * server's error message or fills the panel from the proxy's activity data and hooks the panel's
 * enter button. While the dialog is open, it refreshes the panel on state and battle log
 * notifications and updates the countdown on each heartbeat. It closes itself when the event is
 * over, and entering the event switches the app to the world boss scene.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using PureMVC.Interfaces;

public class WorldBossInfoMediator : DialogMediator<WorldBossInfoPanel>
{
	public new const string NAME = "worldbossinfomediator";
	
	public WorldBossInfoMediator() : base(NAME, "WorldBossInfoDialog")
	{
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// An inactive activity or state "none" means there is nothing to show, so the dialog is
		// closed and the method returns before the panel is filled.
		if(!WorldBossProxy.Instance.WorldBossActivityVo.status || WorldBossProxy.Instance.WorldBossActivityVo.state == "none")
		{
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			dialogsProxy.CloseCurrentDialog();
			
			ConfirmationVO errorConfirmation= new ConfirmationVO(WorldBossProxy.Instance.WorldBossActivityVo.error_msg, string.Empty, false, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
			ApplicationFacade.Instance.PopupConfirmDialog(errorConfirmation);
			return;
		}
		
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("level", WorldBossProxy.Instance.WorldBossActivityVo.bossLevel);	
		Dialog.Title = PrivetorUtilities.DI18n.T("worldboss.name",param);
		
		WorldBossPanel.SetData(WorldBossProxy.Instance.WorldBossActivityVo);
		WorldBossPanel.OnEnterAction = OnEnter;
	}
	
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> result = base.ListNotificationInterests();
		result.Add ("world_boss_statechanged");
		result.Add("world_boss_battlelog_updated");
		result.Add("heartBeatCmd");
		return result;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch(notification.Name)
		{
			case "world_boss_statechanged":
			{
				string action = string.Empty;
				if(notification.Body!=null)
				{
					// A non-string body becomes null and, like any action other than "over", falls
					// through to a full refresh.
					action = notification.Body as string;
				}
				if(action == "over" )
				{
					DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
					// This is the dialog ID passed to the base constructor, so the info dialog
					// closes itself.
					dialogsProxy.CloseDialogByID("WorldBossInfoDialog");
				}
				else
				{
					DServerConnection.instance.showScreenLoading (true, true);
					WorldBossPanel.SetData(WorldBossProxy.Instance.WorldBossActivityVo);
					// The coroutine runs on the panel's MonoBehaviour and hides the loading
					// overlay half a second after the synchronous refresh.
					WorldBossPanel.StartCoroutine(HideScreenLoading());
				}
			}
				break;
			
			case "world_boss_battlelog_updated":
				WorldBossPanel.SetData(WorldBossProxy.Instance.WorldBossActivityVo);
				break;
			
			case "heartBeatCmd":
				// Heartbeats update only the remaining time, not the rest of the panel.
				WorldBossPanel.FreshRemainTime(WorldBossProxy.Instance.WorldBossActivityVo.endTimeStamp);
				break;
		}
	}
	
	
	
	private IEnumerator HideScreenLoading()
	{
		yield return new WaitForSeconds(0.5f);
		DServerConnection.instance.showScreenLoading (false, true);
	}
	
	public WorldBossInfoPanel WorldBossPanel
	{
		get
		{
			return DialogContentComponent;
		}
	}
	
	private void OnEnter()
	{
		// Dialogs are closed and the world boss scene and view are switched in only after the
		// server accepts the enter request. No failure callback is passed.
		WorldBossProxy.Instance.RustEnter(new SocketRequestVO.OnSucCallBack( delegate(object enterInfo)
		{
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			dialogsProxy.CloseAllDialogs();
			MainContainer.Instance.sceneSwitch.EnterScene("world_boss");
			MainContainer.Instance.mainchrome.SetInWorldBoss();
			ApplicationFacade.Instance.SendNotification("switchView", SceneSwitch.ViewType.WORLDBOSS);
		}), null);
	}
}
