/*
 * Registers the mediator for the "loginrewardgetdialog" dialog. When the dialog is created, it
 * hands the request's data to the panel, which triggers the panel's rebuild, and stores the
 * current server time in PlayerPrefs under "SevenSigninGetReward".
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class LoginRewardGetDialogMediator : DialogMediator<LoginRewardGetDialog>
{
    #region CONSTANTS

    public new const string NAME = "LoginRewardGetDialog";

    #region NOTIFICATION CONSTANTS

    #endregion

    #endregion

    #region Fields

    // Local reference to the dialog component
    private LoginRewardGetDialog _panel;
    #endregion

    #region CONSTRUCTORS

    public LoginRewardGetDialogMediator()
    : base(NAME, "loginrewardgetdialog")
    {
    }

    #endregion

    #region IMPLEMENTATIONS

    #region INTERESTS

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _panel = DialogContentComponent;

        // The `as` cast yields null when the request data is not a SevenLoginGetInfo, and the
        // panel's UpdateState then dereferences it.
        _panel.Data = request.Data as SevenLoginGetInfo;
        PlayerPrefs.SetInt("SevenSigninGetReward", ApplicationVO.CurrentServerTime);
    }

    #endregion
    #endregion
}
