/*
 * Mediates an emergency panel view: it shows the panel with the loading object carried by a
 * SHOW_EMERGENCY notification, and wires the panel's restart button so that pressing it hides the
 * panel and sends REFRESH_GAME. The restart delegate is attached in OnRegister, so the panel must
 * be passed to the constructor before registration.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class EmergencyMediator : Mediator
{
    public const string NAME = "emergencyPanelMediator";

    public EmergencyMediator(EmergencyPanel view):base(NAME,view)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();

        // Wrapped in the panel's own delegate type so the panel can call back into this mediator
        // without knowing it.
        emergencyPanel.restartHandler = new EmergencyPanel.RestartHandler(RestartHandler);
    }

    public override IList<string> ListNotificationInterests()
    {
        var list=base.ListNotificationInterests();

        list.Add(NotiConst.SHOW_EMERGENCY);

        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);

        switch(notification.Name)
        {
            case NotiConst.SHOW_EMERGENCY:

                var loadingObj = notification.Body as SignInVO.LoadingRotator;

                emergencyPanel.Show(loadingObj);

                break;
        }
    }

    void RestartHandler()
    {
        // The panel is deactivated before REFRESH_GAME is sent, so it is already hidden while the
        // game refreshes.
        emergencyPanel.gameObject.SetActive(false);

        SendNotification(NotiConst.REFRESH_GAME);
    }

    public EmergencyPanel emergencyPanel { get { return ViewComponent as EmergencyPanel; } }
}
