using System.Collections.Generic;

/// <summary>
/// The list of members a role can be given to (allianceAssignLeader, from the officers page's add
/// button or the overlord's leaving): its data holds the role and the members. A row's assign
/// button gives that member the role (AllianceProxy.AssignLeaderRequest) and closes the list.
/// </summary>
public class AllianceAssignLeaderMediator : DialogMediator<AllianceAssignLeaderList>
{
	public new const string NAME = "allianceAssignLeader";
	public const string DIALOG_ID = "allianceAssignLeader";

	public AllianceAssignLeaderMediator() : base(NAME, DIALOG_ID)
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		Dictionary<string, object> data = (Dictionary<string, object>)request.Data;
		string role = (string)data["role"];
		AllianceAssignLeaderList dialog = DialogContentComponent;
		dialog.assignHandler = member =>
		{
			AllianceProxy alliance = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
			alliance.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, member.id, role);
			DialogsProxy.CloseDialogByID(DIALOG_ID);
		};
		dialog.UpdateContent((List<AllianceMemberVO>)data["list"]);
	}
}
