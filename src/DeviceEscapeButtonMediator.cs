/*
 * Handles the device back button through a DeviceEscapeButtonManager view component created at
 * registration. A restricted path applies while onboarding is incomplete, the loading screen is
 * showing or missing, or a guidance task is running. On that path, back only acts on an open
 * confirmation dialog or offers to quit. Otherwise the manager's registered back behaviour runs
 * first. The quit confirmation opens only when nothing handled the press and either no dialog is
 * open with global escape enabled or the current state is a specific PvP state.
 */
using PureMVC.Patterns;
using PrivetorUtilities;

/// <summary>
/// This mediator can be used to guarantee the device back button does not interfers with penques.
/// It guarantees that when the back button is pressed, the game will go to its previous state.
/// </summary>
public class DeviceEscapeButtonMediator : Mediator
{
    public new const string NAME = "navigationGoBack";

    public DeviceEscapeButtonMediator() : base( NAME )
    {
    }

    protected DialogsProxy DialogsProxy
    {
        get { return this.Facade.RetrieveProxy( "dialogs" ) as DialogsProxy; }
    }

    public override void OnRegister()
    {
        base.OnRegister();
        this.ViewComponent = DeviceEscapeButtonManager.Create();
        /**
         * The order to handle the back button is:
         * 1) Close the highest opened dialog
         * 2) Open the GameQuit dialog
         */
        DeviceEscapeButtonManager.GoBack = () =>
        {
            // The null checks come before reading Visible, so a missing container or loading
            // screen falls into this restricted branch instead of throwing.
            if ( !ApplicationVO.fte_complete ||
                 MainContainer.Instance            == null ||
                 MainContainer.Instance.screenLoading == null ||
                 MainContainer.Instance.screenLoading.Visible ||
                 ( Facade.RetrieveProxy( "guidance" ) as GuidanceProxy ).HasTaskRunning )
            {
                if ( DialogsProxy.IsDialogOpened( "confirmation" ) )
                {
                    //when on confirm dialog
                    DeviceEscapeButtonManager.TriggerGoBackButton();
                }
                else
                {
                    OpenQuitGameDialog();
                }
            }
            else
            {
                // The result tells whether a registered back behaviour handled the press, and only
                // an unhandled press can lead to the quit dialog.
                bool buttonBehaviourTriggered = DeviceEscapeButtonManager.TriggerGoBackButton();

                if ( !buttonBehaviourTriggered && 
                    !DialogsProxy.HasOpenedDialog &&
                    DeviceEscapeButtonManager.Create().enableGlobalEscape)
                {
                    OpenQuitGameDialog();
                }
                else if ( !buttonBehaviourTriggered )
                {
                    var curState = Singleton<SyveNia.GIGRoot>.Instance.Fsm.GetCurrentState();
                    if(curState != null)
                    {
                        var curStateName = curState.GetType().ToString();
                        // The state is matched by its full type name string, so renaming or moving
                        // that class stops this case from matching.
                        if( curStateName == "JalroVo.DragonPvPState")
                            OpenQuitGameDialog();
                    }
                    
                }
            }
        };
    }

    protected DeviceEscapeButtonManager DeviceEscapeButtonManager
    {
        get { return m_viewComponent as DeviceEscapeButtonManager; }
    }

    protected void OpenQuitGameDialog()
    {

        ConfirmationVO.ConfirmCallback confirmCallback  = () => DeviceEscapeButtonManager.QuitGame();

        var prefixKey = "quit-game.";
        var confirmationVO = new ConfirmationVO
        (
            DI18n.T( prefixKey + "dialog-body"),
            DI18n.T( prefixKey + "dialog-title"),
            true,
            ConfirmationVO.CANCEL_BIT  | ConfirmationVO.CONFIRM_BIT,
            DI18n.T( prefixKey + "confirm" ),
            confirmCallback
        );
        // Kept above other dialogs so the quit prompt stays visible whatever is open, and
        // confirming calls QuitGame on the manager.
        confirmationVO.alwaysOnTop = true;
        SendNotification( "showConfirmation", confirmationVO );
    }
}
