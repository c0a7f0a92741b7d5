/*
 * Registers the mediator for the "sevenloginrewarddialog" dialog. When the dialog is created, it
 * assigns the proxy's sign-in response to the panel's Data, which starts the panel's rebuild.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class SevenLoginRewardDialogMediator : DialogMediator<SevenLoginRewardDialog>
{
    #region CONSTANTS

    public new const string NAME = "SevenLoginRewardDialog";

    #region NOTIFICATION CONSTANTS

    #endregion

    #endregion

    #region Fields

    // Local reference to the dialog component
    public SevenLoginRewardDialog _panel;
    #endregion

    #region CONSTRUCTORS

    public SevenLoginRewardDialogMediator()
    : base(NAME, "sevenloginrewarddialog")
    {
    }

    #endregion

    #region Utils

    /// <summary>
    /// Looks the proxy up by name in the facade on every access instead of caching it.
    /// </summary>
    private SevenLoginRewardProxy sevenLoginRewardProxy
    {
        get
        {
            return (SevenLoginRewardProxy) Facade.RetrieveProxy("sevenLoginRewardProxy");
        }
    }

    #endregion

    #region IMPLEMENTATIONS

    #region INTERESTS

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _panel = DialogContentComponent;

        _panel.Data = sevenLoginRewardProxy.signInInfiResVO;
    }

    #endregion
    #endregion
}
