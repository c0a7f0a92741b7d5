/*
 * Shows one alliance base on the map: its name, overlord, formatted power and flag, all read from
 * the tile's alliance base info. The enter and donate buttons appear only when the player belongs
 * to the alliance that owns the base. Bookmark, donate and enter presses are reported through
 * callbacks that the hosting popup assigns.
 */
using UnityEngine;
using System;

public class AllianceBaseInfoPanel : MonoBehaviour{

    public UILabel labelNameValue;
    public UILabel labelRoleValue;
    public UILabel labelPowerValue;

    public GameObject btnEnter;
    public GameObject btnDonate;

    public AllianceFlagView allianceFlagView;

    public Action OnClickBookMark;
    public Action OnClickDonate;
    public Action OnEnterAlliancebase;

    public void SetContent(MapTerrainVO terrainVo) {
        NewMapResponse.AllianceBaseInfo allianceBaseInfo = terrainVo.allianceBaseInfo;
        // Without base info the panel logs an error and keeps whatever it showed before.
        if (allianceBaseInfo == null) {
            Debuger.LogError("Error : the alliancebaseinfo is null");
            return;
        }
        labelNameValue.text = allianceBaseInfo.name;
        labelRoleValue.text = allianceBaseInfo.overlord;
        labelPowerValue.text = PrivetorUtilities.Utils.FormattedNumber(allianceBaseInfo.power);
        allianceFlagView.SetFlag(allianceBaseInfo.flag);

        // A player with no alliance never matches, so both buttons are hidden.
        bool inAlliance = PlayerProxy.Instance.PlayerVO.alliance == null ? false : (terrainVo.allianceBaseInfo.alliance_id == PlayerProxy.Instance.PlayerVO.alliance.id);      
        btnEnter.SetActive(inAlliance);
        btnDonate.SetActive(inAlliance);
    }

    public void OnClickBookMarkBtn() {
        if (OnClickBookMark != null) {
            OnClickBookMark();
        }
    }

    public void OnClickDonateBtn() {
        if (OnClickDonate != null) {
            OnClickDonate();
        }
    }

    public void OnClickEnterAlliancebase() {
        if (OnEnterAlliancebase != null) {
            OnEnterAlliancebase();
        }
    }
}
