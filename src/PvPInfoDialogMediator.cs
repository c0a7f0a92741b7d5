/// <summary>
/// Shows a fixed informational PvP dialog. Once the panel is created, it looks up the dialogs
/// proxy, fills each label with localized text, and leaves only the OK button visible. Pressing OK
/// closes the panel by the same ID that is passed to the base constructor.
/// </summary>
public class PvPInfoDialogMediator : DialogMediator<PvPInfoPanel>
{
    public const string NAME = "PvPInfoDialogMediator";
    public DialogsProxy dialogProxy;
    public AllianceProxy allianceProxy;

    public PvPInfoDialogMediator() : base(NAME, "PVPInfoPanel")
    {
    }
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The proxy is assigned before the OK handler is attached, so HandleOKHandler always has a
        // proxy to call.
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        UpdatePvP();
        DialogContentComponent.OKHandler += HandleOKHandler;
    }

    public void UpdatePvP()
    {
        DialogContentComponent.lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.pvp.desc");
        DialogContentComponent.lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.pvp.banner");
        DialogContentComponent.lblitem0.text = PrivetorUtilities.DI18n.T("dialogs.pvp.row-a");
        DialogContentComponent.lblitem1.text = PrivetorUtilities.DI18n.T("dialogs.pvp.row-b");
        DialogContentComponent.lblitem2.text = PrivetorUtilities.DI18n.T("dialogs.pvp.row-c");
        DialogContentComponent.lblitem3.text = PrivetorUtilities.DI18n.T("dialogs.pvp.row-d");
        DialogContentComponent.lblOK.text = PrivetorUtilities.DI18n.T("common.ok");
        // The OK button is shown and the warning and button group are hidden, so OK is the only
        // action left on the panel.
        DialogContentComponent.btnOK.gameObject.SetActive(true);
        DialogContentComponent.lblWarning.gameObject.SetActive(false);
        DialogContentComponent.buttonGroup.gameObject.SetActive(false);
    }

    private void HandleOKHandler(object sender, System.EventArgs e)
    {
        dialogProxy.CloseDialogByID("PVPInfoPanel");
    }
}
