/*
 * Shows one leaderboard row, its rank, name and gain or loss, from the item set through Data.
 */
using System;
using UnityEngine;

public class TournamentAlliancePowerListItem : ListItem {

    public UILabel number;
    public UILabel contributors;
    public UILabel gain;

    #region implemented abstract members of ListItem

    public new static string TypeName = "TournamentAlliancePowerListItem";

    public override string Type {
        get {
            return TypeName;
        }
    }

    public override object Data {
        get {
            return vo;
        }
        // Stores the value and fills the labels from it; it is read as a LeaderBoardPlayerVO, so a
        // value of another type reaches SetData as null.
        set {
            vo = value;
            SetData(vo as LeaderBoardPlayerVO);
        }
    }

    #endregion

    #region Public Methods

    public void SetData(LeaderBoardPlayerVO vo) {
        contributors.text = vo.name;
        gain.text = vo.might_change + string.Empty;
        number.text = vo.rank;
    }

    #endregion

}
