using System;
using System.Collections.Generic;

/// <summary>
/// The link game dialog ("LinkGameMediator_DIALOG"): shows the running event's board from the
/// server's state and hands the board's requests (open a slot, open all, a new board) to
/// LinkGameProxy, giving each answer back to the dialog. A refused request shows the server's
/// message.
/// </summary>
public class LinkGameMediator : DialogMediator<LinkGameDialog>
{
	public new const string NAME = "LinkGameMediator";
	public const string DIALOG_ID = "LinkGameMediator_DIALOG";

	public LinkGameMediator() : base(NAME, DIALOG_ID)
	{
	}

	private LinkGameProxy LinkGameProxy
	{
		get { return Facade.RetrieveProxy(LinkGameProxy.NAME) as LinkGameProxy; }
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		LinkGameDialog dialog = DialogContentComponent;
		dialog.Data = LinkGameProxy.CurrentEvent;
		dialog.onClickChestItem = OpenChest;
		dialog.onClickRefreshChest = Refresh;
		dialog.onClickAllChest = OpenAllChests;
		dialog.IsNewLocalCache();
		LinkGameProxy.RequestCurrentState(state =>
		{
			if (DialogContentComponent != null)
			{
				DialogContentComponent.UpdatePanelState(state);
			}
		}, ShowError);
	}

	private void OpenChest(LinkGameItem item)
	{
		int index = Array.IndexOf(DialogContentComponent.ItemSlots, item);
		LinkGameProxy.RequestOpenChest(index, result =>
		{
			if (DialogContentComponent != null)
			{
				DialogContentComponent.OpenItemComplate(result, item);
			}
		}, ShowError);
	}

	private void Refresh(string payType)
	{
		LinkGameProxy.RequestRefresh(payType, result =>
		{
			if (DialogContentComponent != null)
			{
				DialogContentComponent.OnClickRefreshBtn(result);
			}
		}, ShowError);
	}

	private void OpenAllChests()
	{
		LinkGameProxy.RequestOpenAllChests(result =>
		{
			if (DialogContentComponent != null)
			{
				DialogContentComponent.OpenAllComplate(result);
			}
		}, ShowError);
	}

	private void ShowError(ErrorVO error)
	{
		if (DialogContentComponent != null && error != null && error.result != null)
		{
			DialogContentComponent.ShowErr(error.result.title);
		}
	}
}
