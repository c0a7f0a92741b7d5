/*
 * Connects the alliance sign-in dialog to PureMVC. Once the dialog exists, it hands the panel the
 * proxy's sign-in state; after that, each alliance_signin_update notification refreshes the
 * chests, bars and button.
 */
using Debug = Debuger;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class AllianceSignInDialogMediator: DialogMediator<AllianceSignInDialog>
{
	public const string NAME = "AllianceSignInDialog";
	
	public AllianceSignInDialog _panel;

    public AllianceSignInDialogMediator() : base(NAME, "alliancesignindialog"){}
    /// <summary>
    /// Last state received by notification. The panel is created from the proxy's signInfoVO, not
    /// from this field.
    /// </summary>
    public SignInInfoRes signInfoVO;

    private AllianceSignInProxy allianceSignInProxy
    {
        get { return Facade.RetrieveProxy("allianceSignInProxy") as AllianceSignInProxy; }
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // _panel stays null until the dialog is created. An update notification arriving before
        // that is only stored in signInfoVO by HandleNotification.
        _panel = DialogContentComponent;
        _panel.SignInStateData = AllianceSignInProxy.Instance.signInfoVO;

    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
        // Added to the base interests so HandleNotification receives sign-in updates.
        interests.Add("alliance_signin_update");

        return interests;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "alliance_signin_update":
                signInfoVO = notification.Body as SignInInfoRes;
                if (_panel != null)
                {
                    // The two calls read different data: UpdateSignInBoxReward uses the
                    // notification body, while UpdateSignInButtonState reads the proxy's
                    // signInfoVO.
                    _panel.UpdateSignInBoxReward(signInfoVO);
                    _panel.UpdateSignInButtonState();
                }
                break;
        }
    }
	
}
