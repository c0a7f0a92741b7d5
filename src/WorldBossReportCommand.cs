/*
 * Opens the report popup for a WorldBossReport message only while in the world boss scene, and not
 * when either WordBossResultDialog or the popup is already open.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class WorldBossReportCommand : SimpleCommand
{

    public WorldBossReportCommand() : base()
	{
	}

    public override void Execute(INotification notification)
    {
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		
		if(dialogsProxy.IsDialogOpened("WordBossResultDialog")) return;
		
        MessageVO vo = notification.Body as MessageVO;
		
		if(vo != null && vo.message_type == "WorldBossReport" && SceneSwitch.IsInWorldBoss() && !dialogsProxy.IsDialogOpened("WorldBossReportPopu"))
			dialogsProxy.OpenDialog("WorldBossReportPopu", vo, false);
    }

}
