/*
 * Form for founding an alliance with a name and a description. InitUI localizes the labels, clears
 * both inputs, and hides the two warning labels and the back button. The create press is raised as
 * OnCreateAllianceHandler for a listener to act on. SetCreateState switches the create button's
 * component on or off.
 */
using PrivetorUtilities;
using System;

public class CreateAlliancePanel : BasicUIPage {
    public UILabel lblNoName;
    public UILabel lblNoDesc;
    public UILabel lblName;
    public UIInput txtName;
    public UILabel lblDesc;
    public UIInput txtDesc;
    public UIImageButton btnCreateAlliance;

    public event EventHandler OnCreateAllianceHandler;

    void Awake() {
        base.Awake();
        // Placeholder tip shown in both inputs until text is entered.
        txtName.label.text = DI18n.T("common.typeheretip");
        txtDesc.label.text = DI18n.T("common.typeheretip");
    }

    public void InitUI() {
        lblName.text = DI18n.T("common.name");
        lblDesc.text = DI18n.T("common.description");
        lblNoName.text = DI18n.T("dialogs.ceatealliance.warning-name");
        lblNoDesc.text = DI18n.T("dialogs.createalliance.warning-desc");
        btnCreateAlliance.GetComponentInChildren<UILabel>().text = DI18n.T("common.createalliance");
        txtName.text = string.Empty;
        txtDesc.text = string.Empty;
        lblNoName.gameObject.SetActive(false);
        lblNoDesc.gameObject.SetActive(false);
        GoBackButton.gameObject.SetActive(false);
    }

    public void CreateAlliance() {
        OnCreateAllianceHandler(this, EventArgs.Empty);
    }

    public void SetCreateState(bool flag) {
        btnCreateAlliance.enabled = flag;
    }
}
