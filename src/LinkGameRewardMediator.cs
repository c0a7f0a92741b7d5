using System.Collections.Generic;
using PrivetorUtilities;

/// <summary>
/// Fills the link game's prize panels from the LinkGameShowInfo the dialog opens them with; the
/// title is the event's.
/// </summary>
public class LinkGameRewardMediator : DialogMediator<LinkGameRewardPanel>
{
	public new const string NAME = "LinkGameRewardMediator";

	public LinkGameRewardMediator() : base(NAME, new List<string> { "linkGameRewardInfoPanel", "linkGameRewardPanel" })
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		LinkGameShowInfo info = request.Data as LinkGameShowInfo;
		Dialog.Title = DI18n.T(info.title + ".title");
		DialogContentComponent.SetData(info);
	}
}
