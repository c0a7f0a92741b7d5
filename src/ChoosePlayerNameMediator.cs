/*
 * Lets the player choose a new name. When the player submits, leading whitespace is stripped and
 * the length is checked. A name within the limits goes to PlayerProxy.Rename. On success the
 * dialog closes, "playerNameSaved" is sent and the optional callback runs. A name outside the
 * limits shows an error confirmation, and a rejected rename only clears the input.
 */
using System;
using PureMVC.Interfaces;

public class ChoosePlayerNameMediator : DialogMediator<ChoosePlayerName>
{
    public const string NAME = "choosePlayerName";
    private const int NAME_MIN_LENGTH = 2;
    private const int NAME_MAX_LENGTH = 16;

    private Action onNameChangeSuccessCallback;

    public ChoosePlayerNameMediator() : base(NAME, NAME)
    {
    }

    private void Clear()
    {
        DialogContentComponent.Clear();
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The callback is optional: if Data is not an Action, the field is null and the success
        // path skips it.
        onNameChangeSuccessCallback = request.Data as Action;

        DialogContentComponent.Submited += (sender, e) =>
        {
            //don't want players to be able to specify spaces at the start to look like other players (i.e. " Admin")
            string names = e.PlayerName.TrimStart(null);

            // Only leading characters were trimmed, so "  Ab " is checked as "Ab " with length 3.
            if (PrivetorUtilities.Validations.ValidStringLength(names, NAME_MIN_LENGTH, NAME_MAX_LENGTH))
            {
                PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
                playerProxy.Rename(names, PlayerNameValidCallback, PlayerNameInvalidCallback);
            }
            else
            {
                // The error message key states the same 2 to 16 limit as the constants.
                ConfirmationVO confirmation = new ConfirmationVO(PrivetorUtilities.DI18n.T("common.inputlimit-2-16"), PrivetorUtilities.DI18n.T("confirm.error.title"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
                SendNotification("showConfirmation", confirmation);
                Clear();
            }
        };
    }

    private void PlayerNameValidCallback()
    {
        DialogsProxy.CloseCurrentDialog();
        SendNotification("playerNameSaved");

        if (onNameChangeSuccessCallback != null)
        {
            onNameChangeSuccessCallback();
        }
    }

    private void PlayerNameInvalidCallback(ErrorVO error)
    {
        Clear();
    }
}
