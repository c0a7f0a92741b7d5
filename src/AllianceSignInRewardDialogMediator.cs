/*
 * Opens the reward list dialog and passes the request data, expected to be an AllianceSignInVO, to
 * the panel, whose Data setter builds the rows.
 */
using Debug = Debuger;

public class AllianceSignInRewardDialogMediator: DialogMediator<AllianceSignInRewardDialog>
{
    public const string NAME = "AllianceSignInRewardDialog";

    private AllianceSignInRewardDialog _panel;

    public AllianceSignInRewardDialogMediator() : base(NAME, "alliancesigninrewarddialog"){}

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _panel = DialogContentComponent;
        _panel.Data = request.Data as AllianceSignInVO;
    }
}
