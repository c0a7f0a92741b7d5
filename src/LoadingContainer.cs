using UnityEngine;

/// <summary>
/// The root behaviour of the "Loading" scene: it holds the scene's parts that the start reads
/// (the sign-in, loading and emergency panels, the login panel, the confirmation dialog prefab,
/// the anchor dialogs hang under and the UI root), and starts the game. RemoveLoadingSceneCommand
/// destroys it once the main scene is up.
/// </summary>
public class LoadingContainer : MonoBehaviour
{
    /// <summary>The sign-in view (SignInViewMediator takes its SignInView).</summary>
    public GameObject logPanel;
    /// <summary>The loading progress panel (LoadingPanelMediator takes its LoadingPanel).</summary>
    public GameObject loadingPanel;
    /// <summary>The emergency notice panel (EmergencyMediator takes its EmergencyPanel).</summary>
    public GameObject emergencyPanel;
    /// <summary>The account login panel that ApplicationProxy shows when the server asks for a new login.</summary>
    public PrivetorLoginPanel loginPanel;
    /// <summary>The dialog that LoadingSceneConfirmationDialogMediator instantiates for each confirmation.</summary>
    public LoadingSceneConfirmationDialog loadingSceneConfirmationDialog;
    /// <summary>The parent of the loading scene's dialogs.</summary>
    public GameObject anchor;
    public UIRoot UIRoot;

    /// <summary>
    /// Starts the game: the facade (a fresh one after RefreshGameCommand dropped the old) learns
    /// this container and runs LoadingSceneStartupCommand with it.
    /// </summary>
    void Start()
    {
        ApplicationFacade facade = ApplicationFacade.Instance;
        facade.LoadingContainer = this;
        facade.SendNotification("startupLoadingScene", this);
    }
}
