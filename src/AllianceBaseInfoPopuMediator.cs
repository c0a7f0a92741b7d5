/// <summary>
/// Drives an info popup for an existing alliance base on a map tile: the request's MapTerrainVO
/// supplies the title and content, and the three UI callbacks save a bookmark, enter the base, or
/// open donations. Entering and donating both wait for an AllianceBaseProxy request to complete
/// before closing dialogs.
/// </summary>
public class AllianceBaseInfoPopuMediator : DialogMediator<AllianceBaseInfoPopu>
{
	public new const string NAME = "AllianceBaseInfoPopuMediator";

	public AllianceBaseInfoPopuMediator()
		: base("AllianceBaseInfoPopuMediator", "AllianceBaseInfoPopuDialog")
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		DialogContentComponent.OnSaveMark = OnSaveBookMark;
		DialogContentComponent.OnEnterAlliancebase = OnEnterAlliancebase;
		DialogContentComponent.OnDonate = OnDonate;
		MapTerrainVO mapTerrainVO = request.Data as MapTerrainVO;
		// Reads the base name, so the terrain passed in must carry allianceBaseInfo.
		Dialog.Title = mapTerrainVO.allianceBaseInfo.name;
		DialogContentComponent.SetContent(mapTerrainVO);
	}

	protected override AllianceBaseInfoPopu DialogContentComponent => base.DialogContentComponent;

	private void OnSaveBookMark(ListItem.ItemEventArgs e)
	{
		BookmarksVO.CustomBookmarkVO custombookmark = e.body as BookmarksVO.CustomBookmarkVO;
		BookmarkProxy bookmarkProxy = ApplicationFacade.Instance.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
		bookmarkProxy.AddCustomBookmark(custombookmark, delegate
		{
			// After the bookmark is stored, the panel returns to its first page.
			DialogContentComponent.swapPanel.OpenPageAt(0);
		});
	}

	private void OnEnterAlliancebase()
	{
		// The popup closes only in the completion callback, after the enter request finishes.
		AllianceBaseProxy.Instance.EnterAllianceBase(delegate
		{
			(Facade.RetrieveProxy("dialogs") as DialogsProxy).CloseCurrentDialog();
		});
	}

	private void OnDonate()
	{
		// Base detail info is fetched first. After it arrives, the current dialog closes, the
		// donation panel opens, and the popup is also closed by its id.
		AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id, delegate
		{
			DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
			dialogsProxy.CloseCurrentDialog();
			dialogsProxy.OpenDialog("allianceDonatePanel");
			(Facade.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("AllianceBaseInfoPopuDialog");
		});
	}
}
