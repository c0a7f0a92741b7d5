/*
 * Fills one list row with a troop's icon, localized name, level label, star count and owned count,
 * then shifts the name and count labels depending on whether the troop has a level. Assigning Data
 * stores the value and reruns SetData with it cast to TroopVO.
 */
using System;
using UnityEngine;

public class DeploymentTroopListItem : ListItem
{
    public LoadTexture image;
    public UILabel name;
    public UILabel level;
    public UILabel owned;
    public TroopLevelStar troopLevelStar;

    public static string TypeName = "DeploymentTroopListItem";
    public override string Type { get { return TypeName; } }

    void Start()
    {
    }

    public void SetData(TroopVO vo)
    {
        image.spriteName = vo.type.ToLower();
        name.text = PrivetorUtilities.DI18n.T("troops." + vo.type.ToLower() + ".name");
        int lv = vo.lv;
        // A level of zero or below leaves the label empty; level 3 shows the abbreviation followed
        // by 3.
        level.text = (lv <= 0) ? string.Empty : PrivetorUtilities.DI18n.T("common.level-abbreviation") + lv;
        level.color = NGUITools.ParseColor(TroopConstants.ColorByLv(lv), 0);
        owned.text = vo.num + string.Empty;

        troopLevelStar.SetStarCount(TroopConstants.LevelToStar(lv));

        // placement
        Vector3 namePosition = name.transform.localPosition;
        Vector3 ownPosition = owned.transform.localPosition;
        // Unlevelled rows anchor the name by its bottom edge and pull the count up to -70, while
        // levelled rows anchor by the top edge and push the count down to -100.
        if (lv <= 0)
        {
            name.pivot = UIWidget.Pivot.BottomLeft;
            namePosition.y = -52;
            ownPosition.y = -70;
        }
        else
        {
            name.pivot = UIWidget.Pivot.TopLeft;
            namePosition.y = -18;
            ownPosition.y = -100;
        }
        // Vector3 is a struct, so the edited copies must be written back for the labels to move.
        name.transform.localPosition = namePosition;
        owned.transform.localPosition = ownPosition;
    }

    #region implemented abstract members of ListItem

    public override object Data { get{ return _data; } set{ _data = value; SetData(_data as TroopVO); } }

    #endregion
}
