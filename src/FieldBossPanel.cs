/*
 * Shows the field boss event description in a popup and sends the player to the world map. Awake
 * disables the go button. Start localizes the button label and, only when FieldBossProxy already
 * holds event data, fills the description with its name, round, duration, cooldown and attempt
 * values and uses the name as the popup title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FieldBossPanel : DialogContent {
    public UILabel desLbl;
    public UILabel lbl;
    public GameObject UIButtonGO;
    private void Awake() {
        this.UIButtonGO.GetComponent<UIImageButton>().isEnabled = false;
    }
    private void Start() {
        this.lbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto");

        Dictionary<string, object> param = new Dictionary<string, object>();
        if (FieldBossProxy.Instance.fieldBossVO != null) {
            param.Add("eventname", PrivetorUtilities.DI18n.T(FieldBossProxy.Instance.fieldBossVO.result.name));
            param.Add("roundtime", FieldBossProxy.Instance.fieldBossVO.result.roundtime.ToString());
            param.Add("lasttime", FieldBossProxy.Instance.fieldBossVO.result.lasttime.ToString());
            param.Add("cooldowntime", FieldBossProxy.Instance.fieldBossVO.result.colddowntime.ToString());
            param.Add("times", FieldBossProxy.Instance.fieldBossVO.result.max_times.ToString());
            this.desLbl.text = PrivetorUtilities.DI18n.T("wildboss.decription", param);
            (Dialog as PopupDialog).Title = PrivetorUtilities.DI18n.T(FieldBossProxy.Instance.fieldBossVO.result.name);
        }
    }

    public FieldBossVO fieldBossVO;

    public event EventHandler OnSwitchToCity;

    /// <summary>
    /// OnSwitchToCity is raised first; the map switch path then depends on whether the current
    /// scene is the city view or not.
    /// </summary>
    public void GotoMap() {
        OnSwitchToCity(this, EventArgs.Empty);
        if (MainContainer.Instance.sceneSwitch.CurSceneName == "cityview") {
            (ApplicationFacade.Instance.RetrieveMediator("mainchrome") as MainchromeMediator).Mainchrome.SwitchToMap();
        } else {
            (ApplicationFacade.Instance.RetrieveMediator("mainchrome") as MainchromeMediator).Mainchrome.SwitchToMapFromIsland();
        }
    }
}
