/*
 * Bookmark form for one map tile, showing a name, a comment and three tag checkboxes. They are
 * prefilled from an existing bookmark or from the tile's localized type name. Saving builds a new
 * bookmark value from whatever the fields hold and passes it to the OnSaveMark callback, and going
 * back is likewise handed to a callback. The tile must be given through SetContent before saving,
 * because the saved coordinates come from it.
 */
using UnityEngine;
using System;

public class BookMarkSinglePanel : MonoBehaviour{
    public UILabel lblPlayerInfo;
    public UILabel txtPlayerInfo;

    public UIInput txtMapTypeName;
    public UILabel lblComment;
    public UIInput txtComment;
    public UILabel lblSelectType;

    public UICheckbox cbxStar;
    public UICheckbox cbxSword;
    public UICheckbox cbxBird;
    public UIImageButton btnSave;

    public Action OnClickGoBackBtn;
    public Action<ListItem.ItemEventArgs> OnSaveMark;

    MapTerrainVO mapTerrainVo;

    // Use this for initialization
    void Awake () {
        // Labels and placeholder text are localized once, when the object wakes.
        lblPlayerInfo.text = PrivetorUtilities.DI18n.T("common.bookmarkname") + ":";
        lblComment.text = PrivetorUtilities.DI18n.T("common.comments") + ":";
        lblSelectType.text = PrivetorUtilities.DI18n.T("common.selecttype") + ":";

        txtMapTypeName.text = PrivetorUtilities.DI18n.T("common.typeheretip");
        txtComment.label.text = PrivetorUtilities.DI18n.T("common.typeheretip");

        btnSave.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.save");
    }

    /// <summary>
    /// With no saved bookmark, the name falls back to the tile's type name and the tags are
    /// cleared, and so is the comment.
    /// </summary>
    public void SetContent(MapTerrainVO terrainVo,BookmarksVO.CustomBookmarkVO bookmark) {
        mapTerrainVo = terrainVo;
        // Written before the branch so that a saved bookmark's name, when there is one, overwrites
        // it.
        txtMapTypeName.text = GetTitleName();

        if (bookmark == null) {
            cbxBird.isChecked = false;
            cbxStar.isChecked = false;
            cbxSword.isChecked = false;
            txtComment.text = "";
        } else {
            // The bird checkbox maps to the pigeon tag; star and sword map by name.
            cbxBird.isChecked = bookmark.tag_pigeon;
            cbxStar.isChecked = bookmark.tag_star;
            cbxSword.isChecked = bookmark.tag_sword;

            txtMapTypeName.text = bookmark.name;
            txtComment.text = bookmark.comment;
        }
    }

    string GetTitleName() {
        string type = mapTerrainVo.type;
        // "Reserved" tiles show the Bog name, and Bog shows the Plain name when the
        // wild-production flag is on, so a Reserved tile also ends up as Plain.
        if (mapTerrainVo.type == "Reserved") {
            type = "Bog";
        }
        if (type == "Bog" && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE)) {
            type = "Plain";
        }
        // The localization key is built from the type, so a Plain tile reads "map.Plain.name".
        string umapType = PrivetorUtilities.DI18n.T("map." + type + ".name");
        return umapType;
    }

    public void OnGoBackButtonPressed() {
        if (OnClickGoBackBtn != null) {
            OnClickGoBackBtn();
        }
    }

    /// <summary>
    /// The bookmark travels as the data of an item event whose second value is 1.
    /// </summary>
    public void OnSaveBookMark() {
        BookmarksVO.CustomBookmarkVO vo = GetSaveBookMark();
        if (OnSaveMark != null) {
            OnSaveMark(new ListItem.ItemEventArgs(vo, 1));
        }
    }

    /// <summary>
    /// Always returns a fresh object, so later edits to the form do not change a bookmark already
    /// handed out.
    /// </summary>
    BookmarksVO.CustomBookmarkVO GetSaveBookMark() {
        BookmarksVO.CustomBookmarkVO vo = new BookmarksVO.CustomBookmarkVO();
        string name = txtMapTypeName.text;
        bool isStar = cbxStar.isChecked;
        bool isSword = cbxSword.isChecked;
        bool isBird = cbxBird.isChecked;

        vo.x = mapTerrainVo.x;
        vo.y = mapTerrainVo.y;
        vo.name = name;
        vo.tag_pigeon = isBird;
        vo.tag_sword = isSword;
        vo.tag_star = isStar;
        vo.comment = txtComment.text;
        return vo;
    }
}
