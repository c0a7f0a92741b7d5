/*
 * Second step of creating an alliance base. It fills a requirements table with the build
 * requirements for the player's city 0 and enables the create button only for an overlord who
 * meets them. It returns a panel size that grows with the table. When the table has more than four
 * rows, the description label and create button move below the table's bottom edge. Back and
 * create presses go out through two callbacks, so a parent decides what each one does.
 */
using PrivetorUtilities;
using System.Collections.Generic;
using UnityEngine;

public class AllianceBaseCreateStepSecond : MonoBehaviour {

    public System.Action OnBackStepFirst;        
    public RequirementsTable requirementsTabel;
    public UIImageButton btnCreate;       
    public UILabel labelCreateDesc;
    public System.Action OnCreateAllianceBase;

    /// <summary>
    /// Returns the size the container needs: 520 by 450 for up to four rows, plus 35 in height for
    /// each extra row, so seven rows give 450 + 3 * 35 = 555.
    /// </summary>
    public Vector3 SetContent(){
        btnCreate.isEnabled = IsAbleCreate;
        RequirementsVO vo = AllianceBaseProxy.Instance.GetBuildAllianceBaseRequirements();
        CityProxy cityProxy = ApplicationFacade.Instance.RetrieveProxy("cityProxy") as CityProxy;
        CityDetail cityDetail = cityProxy.GetCityById(0).city;     
        requirementsTabel.SetData(vo, cityDetail, PlayerProxy.Instance.PlayerVO, false, string.Empty);

        // Rows are counted as children of the table's scroll, so this must run after SetData has
        // built them.
        int totalCount = requirementsTabel.Scroll.transform.childCount;
        if (totalCount > 4) {
            UpdatePosition();
        }

        if (totalCount <= 4) {
            return new Vector3(520f, 450f, 0f);
        } else {
            return new Vector3(520f, 450 + (totalCount - 4) * 35, 0f);
        }
    }

    /// <summary>
    /// Places the label 10 units and the button 90 units below the lowest point of the table's
    /// widget bounds, measured relative to this object.
    /// </summary>
    void UpdatePosition() {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, requirementsTabel.transform, true);

        Vector3 labelPos = labelCreateDesc.transform.localPosition;
        labelPos.y = bounds.min.y - 10f;
        labelCreateDesc.transform.localPosition = labelPos;

        Vector3 pos = btnCreate.transform.localPosition;
        pos.y = bounds.min.y - 90f;
        btnCreate.transform.localPosition = pos;
    }

    public bool IsAbleCreate {
        get {
            return PlayerProxy.Instance.PlayerVO.alliance_role == "overlord" && CheckCondition;
        }
    }

    /// <summary>
    /// True when alliance might reaches the required power and every required item is held in at
    /// least the required quantity; an empty item list passes on power alone.
    /// </summary>
    bool CheckCondition {
        get {
            RequirementsVO vo = AllianceBaseProxy.Instance.GetBuildAllianceBaseRequirements();
            bool a = PlayerProxy.Instance.PlayerVO.alliance.might >= vo.alliancepower;
            if (!a) {
                return false;
            }
            foreach (KeyValuePair<string, int> pair in vo.items) {
                int num = PlayerProxy.Instance.PlayerVO.GetItemQuantity(pair.Key);
                if (num < pair.Value) {
                    return false;
                }
            }
            return true;
        }
    }

    public void OnGoBackButtonPressed() {
        if (OnBackStepFirst != null) {
            OnBackStepFirst();
        }
    }

    public void CreateAllianceBase() {
        if (OnCreateAllianceBase != null) {
            OnCreateAllianceBase();
        }
    }
}
