/*
 * Fills in and submits the apply-to-join-alliance dialog. On creation it reads the target alliance
 * from the request's Data dictionary under "vo". It then fills the proxy's CreateAllianceVO with
 * the player's name, might and level, the alliance id, and a distance derived from the alliance's
 * distance level. Both records are handed to the view. When the view raises its apply event, the
 * event body is sent as the join request, the dialog closes and a step log is saved.
 */
using System;
using PureMVC.Interfaces;
using System.Collections;
using System.Collections.Generic;

public class ApplyJoinAllianceMediator : DialogMediator<ApplyAlliance>
{
	new public const string NAME = "ApplyJoinAllianceMediator";

	public DialogsProxy dialogProxy;
	public AllianceProxy allianceProxy;
	private AllianceVO allianceVO;
	private CreateAllianceVO createAllianceVO;

	public ApplyJoinAllianceMediator () : base( ApplyJoinAllianceMediator.NAME, "applyjoinalliancepanel")
	{
	}
	
	protected override void OnDialogCreated( DialogOpeningRequestVO request )
	{
		base.OnDialogCreated( request );
		dialogProxy = Facade.RetrieveProxy( "dialogs" ) as DialogsProxy;
		allianceProxy = Facade.RetrieveProxy( "AllianceProxy" ) as AllianceProxy;
		// Data must be a dictionary holding key "vo". A missing key throws, and a value that is
		// not an AllianceVO leaves allianceVO null, so the reads below throw.
		var data = request.Data as Dictionary<string,object>;
		allianceVO = data["vo"] as AllianceVO;
		createAllianceVO = allianceProxy.CreateAllianceVO;

		createAllianceVO.UpdatePlayerStyle();

		DialogContentComponent.OnApplyJoinHandler += HandleDialogContentComponentOnApplyJoinHandler;

		Dialog.Title = PlayerProxy.Instance.PlayerVO.name;
		createAllianceVO.PlayerName = PlayerProxy.Instance.PlayerVO.name;
		createAllianceVO.distance = AllianceVO.GetDistanceByLevel( allianceVO.distance_level );
		createAllianceVO.allianceId = allianceVO.id;
		createAllianceVO.playerMight = PlayerProxy.Instance.PlayerVO.might;
		createAllianceVO.playerLevel = PlayerProxy.Instance.PlayerVO.level;
		DialogContentComponent.UpdateData( createAllianceVO,allianceVO, allianceProxy.isViewAllAlliance );


	}

	void HandleDialogContentComponentOnApplyJoinHandler (object sender, EventArgs e)
	{
		// The handler expects ListItem.ItemEventArgs whose body is a CreateAllianceVO. The join
		// request is sent before the dialog closes, and the step is logged last.
		var args = e as ListItem.ItemEventArgs;

		allianceProxy.AskToJoinAlliance( args.body as CreateAllianceVO );
		dialogProxy.CloseCurrentDialog();
        allianceProxy.SaveAllianceStepLogs( "request_apply_join_alliance" );
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();


		return list;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
	}

}
