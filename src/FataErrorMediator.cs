/*
 * Opens a development error dialog and, once the dialog is created, shows the string passed as the
 * request's data in the panel's label.
 */
using UnityEngine;

public class FataErrorMediator : DialogMediator<FataErrorPanel>
{
    public const string NAME = "FataErrorMediator";

    public FataErrorMediator()
        : base(NAME, "Error dialog for development")
    {
    }

    protected override void OnDialogCreated( DialogOpeningRequestVO request )
    {
        base.OnDialogCreated(request);
        // A non-string Data gives null here.
        string text = request.Data as string;
        ErrorPanel.text.text = text;
    }

    public FataErrorPanel ErrorPanel { get { return DialogContentComponent; }}
}
