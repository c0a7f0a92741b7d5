using System;
using PrivetorUtilities;
using UnityEngine;

/// <summary>
/// The dialog for founding the alliance base on a map tile: the tile summary (page 0), the
/// founding step with its requirements (page 1) and a bookmark of the tile (page 2). The
/// mediator switches the pages; founding is asked here, for the player's alliance on the tile.
/// </summary>
public class AllianceBaseCreate : DialogContent
{
	public SliderSwapPanel swapPanel;
	public AllianceBaseCreateStepFirst createStepFirstGroup;
	public AllianceBaseCreateStepSecond createStepSecondGroup;
	public BookMarkSinglePanel bookMarkSingleGroup;

	public Action<ListItem.ItemEventArgs> OnSaveMarkSuc;

	private MapTerrainVO terrain;

	public override void Awake()
	{
		base.Awake();
		swapPanel.AddPageAt(0, "AllianceBaseCreateStepFirst", string.Empty, createStepFirstGroup.gameObject);
		swapPanel.AddPageAt(1, "AllianceBaseCreateStepSecond", string.Empty, createStepSecondGroup.gameObject);
		swapPanel.AddPageAt(2, "BookMarkInfoPanel", string.Empty, bookMarkSingleGroup.gameObject);
		swapPanel.PageOpened += OnPageOpened;
		createStepSecondGroup.OnCreateAllianceBase = CreateAllianceBase;
		// The bookmark panel saves through this dialog, so the mediator's handler set later is used.
		bookMarkSingleGroup.OnSaveMark = e =>
		{
			if (OnSaveMarkSuc != null)
				OnSaveMarkSuc(e);
		};
	}

	public void SetContent(MapTerrainVO vo)
	{
		terrain = vo;
		createStepFirstGroup.SetContent("[" + vo.x + ", " + vo.y + "]", DI18n.T("map.plain_creat_alliancebase.desc"));
	}

	/// <summary>
	/// Back from the bookmark page to the tile summary.
	/// </summary>
	public void OnBookMarkBack()
	{
		swapPanel.OpenPageAt(0);
	}

	private void OnPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		if (e.PageIndex == 1)
		{
			createStepSecondGroup.SetContent();
		}
		else if (e.PageIndex == 2 && terrain != null)
		{
			BookmarkProxy bookmarkProxy = ApplicationFacade.Instance.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
			bookMarkSingleGroup.SetContent(terrain, bookmarkProxy.GetCustomizeBookmark(terrain.x, terrain.y));
		}
	}

	private void CreateAllianceBase()
	{
		AllianceBaseProxy.Instance.BuildAllianceBase(PlayerProxy.Instance.PlayerVO.alliance.id, terrain.x, terrain.y, response =>
		{
			// The map asks again for what stands on the tile: the base now.
			MapProxy map = ApplicationFacade.Instance.RetrieveProxy(MapProxy.NAME) as MapProxy;
			map.LoadMapJson(new Vector4(terrain.x, terrain.y, terrain.x + 1, terrain.y + 1));
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			dialogsProxy.CloseCurrentDialog();
		});
	}
}
