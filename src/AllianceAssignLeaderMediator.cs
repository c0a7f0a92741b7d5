using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// The list of members a role can be given to (allianceAssignLeader, from the officers page's add
/// button or the overlord's leaving): its data holds the role and the members. A row's assign
/// button gives that member the role (AllianceProxy.AssignLeaderRequest) and closes the list; with
/// "close" "1" (the overlord hands the alliance over on leaving) the list stays until the server
/// has answered, then closes with the alliance dialog, which the player opens again on the
/// alliance as it now is (its new overlord, his own role).
/// </summary>
public class AllianceAssignLeaderMediator : DialogMediator<AllianceAssignLeaderList>
{
	public new const string NAME = "allianceAssignLeader";
	public const string DIALOG_ID = "allianceAssignLeader";

	// The member made overlord, while the server's answer is awaited.
	AllianceMemberVO handingOver;

	public AllianceAssignLeaderMediator() : base(NAME, DIALOG_ID)
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("updateAllianceMemberList");
		return list;
	}

	// The assign's answer names the member given the role.
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		AllianceMemberVO answered = notification.Body as AllianceMemberVO;
		if (notification.Name == "updateAllianceMemberList" && handingOver != null && answered != null && answered.id == handingOver.id)
		{
			handingOver = null;
			DialogsProxy.CloseAllDialogs();
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		Dictionary<string, object> data = (Dictionary<string, object>)request.Data;
		string role = (string)data["role"];
		handingOver = null;
		AllianceAssignLeaderList dialog = DialogContentComponent;
		dialog.assignHandler = member =>
		{
			AllianceProxy alliance = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
			alliance.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, member.id, role);
			if ((string)data["close"] == "1")
				handingOver = member;
			else
				DialogsProxy.CloseDialogByID(DIALOG_ID);
		};
		dialog.UpdateContent((List<AllianceMemberVO>)data["list"]);
	}
}
