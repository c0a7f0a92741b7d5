using System;
using System.Collections.Generic;

/// <summary>
/// One alliance's details, opened as "allianceDetailsInfo" from the alliance search and browse
/// lists, the chat, the map and the alliance dialog with a dictionary holding the alliance ("vo")
/// and, from some, the opening dialog's id ("dialogId"). Applying opens the application form,
/// messaging the leader opens a mail to the overlord, and diplomacy opens the diplomacy dialog.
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

	// The application form reads the alliance under "vo", as this dialog does.
	private void HandleApplyForJoin(object sender, EventArgs e)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["vo"] = (e as ListItem.ItemEventArgs).body as AllianceVO;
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
