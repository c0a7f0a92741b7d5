/*
 * Edits either the alliance description or the message of the day in one dialog, picked by the
 * opening request's data. Creation sets the title, character limit and current text for that mode;
 * saving closes the dialog and passes the text, alliance id and stored mode to the alliance proxy.
 */
using UnityEngine;
using PrivetorUtilities;

public class AllianceMessageOfDayMediator : DialogMediator<AllianceMessageOfDay> {
    public new const string NAME = "allianceMessageOfDayMediator";
    /// <summary>
    /// Character limits for description and message text respectively.
    /// </summary>
    public const int MAXCHAR_DESC = 90;
    public const int MAXCHAR_MSG = 180;

    private AllianceProxy allianceProxy;
    private DialogsProxy dialogProxy;
    /// <summary>
    /// Set on dialog creation; only the exact string "description" selects description mode, and
    /// any other value, null included, selects the message of the day.
    /// </summary>
    private string flag;

    #region DialogMediator implementation
    public AllianceMessageOfDayMediator() : base(NAME, "allianceMessageOfDay") {
    }

    public override void OnRegister() {
        base.OnRegister();
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request) {
        base.OnDialogCreated(request);
        flag = (string) request.Data;

        if (flag == "description"){
            Dialog.Title = DI18n.T("dialogs.title.alliance-description");
            DialogContentComponent.SetMaxCharacterInput(MAXCHAR_DESC);
            DialogContentComponent.input.text = PlayerProxy.Instance.PlayerVO.alliance.description;
        }else {
            Dialog.Title = DI18n.T("dialogs.alliance.message-of-day");
            DialogContentComponent.SetMaxCharacterInput(MAXCHAR_MSG);
            DialogContentComponent.input.text = PlayerProxy.Instance.PlayerVO.alliance.message;
        }


        DialogContentComponent.saveEditHandler = SaveMessageOrDescription;
    }
    #endregion

    private void SaveMessageOrDescription(string s){
        dialogProxy.CloseCurrentDialog();

        allianceProxy.SaveAllianceDescription(s, PlayerProxy.Instance.PlayerVO.alliance.id, flag);
    }
}
