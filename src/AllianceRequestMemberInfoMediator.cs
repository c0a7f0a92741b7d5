/*
 * Backs the dialog for one alliance membership request. When the dialog is created, the member
 * record from the opening request fills the view, and two callbacks are wired into it. One
 * callback turns the chosen decision into a form field and sends it through the alliance proxy.
 * The other opens a compose-message dialog prefilled with the member's name. Both proxies are
 * fetched in OnRegister, so registration must happen before either callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// approve or reject the request
/// </summary>
public class AllianceRequestMemberInfoMediator : DialogMediator<AllianceRequestMemberInfo>
{
	public new const string NAME = "allianceRequestMemberInfoMediator";
	private AllianceProxy allianceProxy;
	private DialogsProxy dialogProxy;

	public AllianceRequestMemberInfoMediator()
		: base(NAME, "allianceRequestMemberInfo")
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
		// Both lookups use as casts, so a proxy missing under these names leaves its field null
		// and the callbacks below then throw.
		allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// Data is cast with as, so a payload that is not an AllianceMemberVO reaches UpdateContent
		// as null.
		DialogContentComponent.UpdateContent(request.Data as AllianceMemberVO);
		DialogContentComponent.requestCallBack = RequestMemberShip;
		DialogContentComponent.forwardCallBack = ForwardHandler;
	}


	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();


		return list;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
	}

	/// <summary>
	/// The decision maps to one form field: REJECT sends remove=1, PASS sends approved=1 and MAYBE
	/// sends approved=-1. Any other value sends an empty dictionary. The request is keyed by the
	/// current player's alliance id and the shown member's id.
	/// </summary>
	private void RequestMemberShip(AllianceRequestMemberType type)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		if (type == AllianceRequestMemberType.REJECT)
		{
			data.Add("remove", "1");
		}
		else if (type == AllianceRequestMemberType.PASS)
		{
			data.Add("approved", "1");
		}
		else if (type == AllianceRequestMemberType.MAYBE)
		{
			data.Add("approved", "-1");
		}
        allianceProxy.ApproveOrRejectRequest(PlayerProxy.Instance.PlayerVO.alliance.id, DialogContentComponent.vo.id, data);
	}
	private void ForwardHandler()
	{
		var dataDict = new Dictionary<string, AllianceMemberVO>();


		dataDict.Add("vo", DialogContentComponent.vo);
		SendMessageVO messageVO = new SendMessageVO();

		// The body is the localized name label, a colon, a space and the member's name, ending in
		// CRLF so the author can type below it.
		messageVO.body = PrivetorUtilities.DI18n.T("common.name") + ": " + DialogContentComponent.vo.name + "\r\n";


		dialogProxy.OpenDialog("composeMessageDialog", messageVO, false);
	}
}
