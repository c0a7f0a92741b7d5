/*
 * Registers the loading scene's notification-to-command bindings and, outside a develop build,
 * then asks for the server address.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class InitializeLoadingSceneControllerCommand : SimpleCommand
{
    public InitializeLoadingSceneControllerCommand()
    { }

    public override void Execute(INotification notification)
    {
        base.Execute(notification);

        // Each name maps to a command type that is run when that notification is sent.
        Facade.RegisterCommand("PLAYER_LOGIN_TOKEN_CHANGED", typeof(PlayerTokenChangedCommand));
        Facade.RegisterCommand("refreshGame", typeof(RefreshGameCommand));
        Facade.RegisterCommand("signIn", typeof(SignInCommand));
        Facade.RegisterCommand("loadingData", typeof(LoadingDataCommand));
        Facade.RegisterCommand("openScene", typeof(OpenSceneCommand));
        Facade.RegisterCommand("getServer", typeof(GetServerAddressCommand));
        Facade.RegisterCommand("removeLoadingScene", typeof(RemoveLoadingSceneCommand));

        // This is sent after registration so getServer reaches GetServerAddressCommand; develop
        // builds skip the request here.
        if (!AltatixVersion.IsDevelopVersion)
        {
            SendNotification("getServer", "http://www.gameserver.example/get_server");
        }
    }
}
