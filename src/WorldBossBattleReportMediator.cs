/*
 * Dialog mediator for a world boss battle report. Once the dialog is built, it titles it with the
 * boss level and fills the army and title sections from the report carried in the opening
 * request's MessageVO. When a general in the army list is clicked, it opens a general detail
 * dialog.
 */
using System.Collections.Generic;

using UnityEngine;
using PureMVC.Interfaces;

public class WorldBossBattleReportMediator : DialogMediator<WorldBossBattleReportPanel>
{
	public new const string NAME = "worldbossbattlereport";
	
	public WorldBossBattleReportMediator() : base(NAME, "WorldBossReportPopu")
	{
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("level", WorldBossProxy.Instance.WorldBossActivityVo.bossLevel);	
		Dialog.Title = PrivetorUtilities.DI18n.T("worldboss.name",param);
		
		MessageVO messageVO = request.Data as MessageVO;
		WorldBossBattleReportVO reportVO = messageVO.MessageDetailVo<WorldBossBattleReportVO>();
		// Troop recovery is offered only while the message's recovery state is 0 and the report
		// lists at least one unit to recover.
		bool enableRecover = messageVO !=null && messageVO.troop_recovery_state == 0 && reportVO.RecoverTroopUnits().Count > 0 ;
		DialogContentComponent.army.SetData(reportVO,false, enableRecover);
		DialogContentComponent.title.SetData(reportVO);
		
		DialogContentComponent.army.GeneralDetailClickHandler += HandleGeneralDetailClickHandler;
	}
	
	private void HandleGeneralDetailClickHandler(object sender, ListItem.ItemEventArgs e)
	{
		DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		// The clicked item's body is passed through as the GeneralVO to show.
		proxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest(){general=e.body as GeneralVO}, false);
	}
	
	
}
