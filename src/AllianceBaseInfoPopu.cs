/*
 * Popup for an alliance base tile that slides between two pages: page 0 is the base info panel and
 * page 1 the bookmark form. Awake registers the pages and wires their callbacks. The info panel's
 * bookmark button opens page 1, the bookmark panel's back button returns to page 0, and donate,
 * enter and save presses pass on through this popup's own callbacks. Each time a page opens, or
 * SetContent supplies a new tile, the open page is refilled from the stored tile.
 */
using UnityEngine;
using System;

public class AllianceBaseInfoPopu : MonoBehaviour {

    public AllianceBaseInfoPanel allianceBaseInfoPanel;
    public BookMarkSinglePanel bookMarkPanel;
    public SliderSwapPanel swapPanel;
    public UILabel lbTileXY;

    public Action<ListItem.ItemEventArgs> OnSaveMark;
    public Action OnEnterAlliancebase;
    public Action OnDonate;

    MapTerrainVO mapTerrainVO;

    void Awake() {
        InitPage();
    }


    void Start() {
        // Hard clipping with a fixed rectangle hides the page that is sliding out of view.
        swapPanel.clipping = UIDrawCall.Clipping.HardClip;
        swapPanel.clipRange = new Vector4(260, -180, 510, 900);
    }

    void InitPage() {
        swapPanel.AddPageAt(0, "AllianceBaseInfoPanel", string.Empty, allianceBaseInfoPanel.gameObject);
        swapPanel.AddPageAt(1, "BookMarkInfoPanel", string.Empty, bookMarkPanel.gameObject);

        allianceBaseInfoPanel.OnClickBookMark = OnClickBookMarkBtn;
        allianceBaseInfoPanel.OnClickDonate = OnClickDonateBtn;
        allianceBaseInfoPanel.OnEnterAlliancebase = OnClickEnterAllianceBaseBtn;

        bookMarkPanel.OnClickGoBackBtn = OnClickBackBtn;
        // The bookmark panel saves through this popup, so the handler the mediator sets later is used.
        bookMarkPanel.OnSaveMark = e => { if (OnSaveMark != null) OnSaveMark(e); };
    }

    /// <summary>
    /// Subscribed only while enabled; OnDisable removes the handler and forgets the tile, so
    /// SetContent must run again after re-enabling before a page opens, as both pages read
    /// mapTerrainVO.
    /// </summary>
    void OnEnable() {
        swapPanel.PageOpened += OnPageOpened;
    }

    void OnDisable() {
        swapPanel.PageOpened -= OnPageOpened;
        mapTerrainVO = null;
    }

    void OnPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e) {
        Debuger.Log("AllianceBaseInfoPopu : index " + e.PageIndex);
        FreshOpendPageUI(e.PageIndex);
    }

    void FreshOpendPageUI(int pageIndex) {
        if (pageIndex == 0) {
            allianceBaseInfoPanel.SetContent(mapTerrainVO);
        } else if (pageIndex == 1) {
            BookmarkProxy bookMarkProxy = ApplicationFacade.Instance.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
            // The bookmark form is prefilled with any custom bookmark already saved at this tile's
            // coordinates.
            bookMarkPanel.SetContent(mapTerrainVO, bookMarkProxy.GetCustomizeBookmark(mapTerrainVO.x, mapTerrainVO.y));
        }
    }

    public void SetContent(MapTerrainVO vo) {
        // Stored before the refresh because FreshOpendPageUI reads the field, not the argument.
        mapTerrainVO = vo;
        FreshOpendPageUI(swapPanel.CurrentPageIndex);
        lbTileXY.text = "[" + vo.x + ", " + vo.y + "]";
    }

    void OnClickBookMarkBtn() {
        swapPanel.OpenPageAt(1);
    }

    void OnClickBackBtn() {
        swapPanel.OpenPageAt(0);
    }

    void OnClickDonateBtn() {
        if (OnDonate != null) {
            OnDonate();
        }
    }

    void OnClickEnterAllianceBaseBtn() {
        if (OnEnterAlliancebase != null) {
            OnEnterAlliancebase();
        }
    }
}
