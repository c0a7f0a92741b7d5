using System;
using System.Collections.Generic;

/// <summary>
/// One alliance's details, opened as "allianceDetailsInfo" from the alliance search and browse
/// lists, the chat, the map and the alliance dialog with a dictionary holding the alliance ("vo")
/// and, from some, the opening dialog's id ("dialogId"). Applying joins an alliance open to all at
/// once and opens the application form for another, messaging the leader opens a mail to the
/// overlord, and diplomacy opens the diplomacy dialog.
/// </summary>
public class AllianceDetailsInfoMediator : DialogMediator<AllianceDetailsInfo>
{
	public new const string NAME = "AllianceDetailsInfoMediator";

	private DialogsProxy dialogProxy;

	public AllianceDetailsInfoMediator() : base(NAME, "allianceDetailsInfo")
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		var data = request.Data as Dictionary<string, object>;
		AllianceVO allianceVO = data["vo"] as AllianceVO;
		object dialogId;
		data.TryGetValue("dialogId", out dialogId);

		Dialog.Title = allianceVO.name;
		DialogContentComponent.InitUI();
		DialogContentComponent.UpdateData(allianceVO, dialogId as string);

		DialogContentComponent.OnApplyForJoin += HandleApplyForJoin;
		DialogContentComponent.OnMessageLeaderHandler += HandleMessageLeader;
		DialogContentComponent.OnChangeDiplomacyHandler += HandleChangeDiplomacy;
	}

	// An alliance open to all is joined at once ("join now"); another is asked by the application
	// form, which reads the alliance under "vo", as this dialog does.
	private void HandleApplyForJoin(object sender, EventArgs e)
	{
		AllianceVO allianceVO = (e as ListItem.ItemEventArgs).body as AllianceVO;
		if (allianceVO.open_enrollment)
		{
			(Facade.RetrieveProxy(AllianceProxy.NAME) as AllianceProxy).JoinAlliance(allianceVO.id);
			return;
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["vo"] = allianceVO;
		dialogProxy.OpenDialog("applyjoinalliancepanel", data);
	}

	private void HandleMessageLeader(object sender, EventArgs e)
	{
		AllianceVO allianceVO = (e as ListItem.ItemEventArgs).body as AllianceVO;
		SendMessageVO message = new SendMessageVO();
		if (allianceVO.overlord != null)
			message.to = allianceVO.overlord.name;
		dialogProxy.OpenDialog("composeMessageDialog", message, false);
	}

	private void HandleChangeDiplomacy(object sender, EventArgs e)
	{
		dialogProxy.OpenDialog("setDiplymaticdialog", (e as ListItem.ItemEventArgs).body as AllianceVO);
	}
}
