/*
 * Drives the popup for creating an alliance base on a map tile, using the MapTerrainVO passed in
 * the request. It wires the UI callbacks for a swap panel whose pages are 0 (first step), 1
 * (second step) and 2 (bookmark). Each navigation sets the popup title again before switching
 * pages. Saving a bookmark goes through BookmarkProxy, and its completion returns the UI from the
 * bookmark page.
 */
using PrivetorUtilities;

public class AllianceBaseCreateDialogMediator : DialogMediator<AllianceBaseCreate>
{
	public new const string NAME = "AllianceBaseCreateDialogMediator";

	private MapTerrainVO vo;

	public AllianceBaseCreateDialogMediator(string name, string id)
		: base(name, id)
	{
	}

	public AllianceBaseCreateDialogMediator()
		: base("AllianceBaseCreateDialogMediator", "AllianceBaseCreateDialog")
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// vo must be set here before GetTitleName runs, since the title is derived from its type.
		vo = (request.Data as MapTerrainVO);
		(Dialog as PopupDialog).Title = GetTitleName();
		AllianceBaseCreateUI.createStepFirstGroup.OnGoToStepSecond = GoCreateStepSecond;
		AllianceBaseCreateUI.createStepFirstGroup.OnGoToBookMark = OnGoToBookMark;
		AllianceBaseCreateUI.createStepSecondGroup.OnBackStepFirst = OnGoBackStepFirst;
		AllianceBaseCreateUI.bookMarkSingleGroup.OnClickGoBackBtn = OnBookMarkBack;
		AllianceBaseCreateUI.OnSaveMarkSuc = OnSaveBookMark;
		AllianceBaseCreateUI.SetContent(vo);
	}

	private string GetTitleName()
	{
		string text = vo.type;
		// "Reserved" is shown as "Bog", and with the feature flag on "Bog" becomes "Plain", so a
		// "Reserved" tile with the flag gives key "map.Plain.name".
		if (vo.type == "Reserved")
		{
			text = "Bog";
		}
		if (text == "Bog" && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
		{
			text = "Plain";
		}
		return DI18n.T("map." + text + ".name");
	}

	public AllianceBaseCreate AllianceBaseCreateUI => DialogContentComponent;

	private void OnSaveBookMark(ListItem.ItemEventArgs e)
	{
		BookmarksVO.CustomBookmarkVO custombookmark = e.body as BookmarksVO.CustomBookmarkVO;
		BookmarkProxy bookmarkProxy = ApplicationFacade.Instance.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
		bookmarkProxy.AddCustomBookmark(custombookmark, delegate
		{
			AllianceBaseCreateUI.OnBookMarkBack();
		});
	}

	public void OnGoBackStepFirst()
	{
		(Dialog as PopupDialog).Title = GetTitleName();
		AllianceBaseCreateUI.swapPanel.OpenPageAt(0);
	}

	public void GoCreateStepSecond()
	{
		// Only step two uses a fixed title instead of the terrain name.
		string text = DI18n.T("map.plain_creat_alliancebase.title");
		(Dialog as PopupDialog).Title = text;
		AllianceBaseCreateUI.swapPanel.OpenPageAt(1);
	}

	public void OnGoToBookMark()
	{
		(Dialog as PopupDialog).Title = GetTitleName();
		AllianceBaseCreateUI.swapPanel.OpenPageAt(2);
	}

	public void OnBookMarkBack()
	{
		(Dialog as PopupDialog).Title = GetTitleName();
		AllianceBaseCreateUI.swapPanel.OpenPageAt(0);
	}
}
