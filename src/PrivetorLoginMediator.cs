using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

/// <summary>
/// Login panel mediator that adds nothing to the base dialog: no extra notifications and no
/// handling of its own.
/// </summary>
public class PrivetorLoginMediator : DialogMediator<PrivetorLoginPanel>
{
    public const string NAME = "privetorLoginPanelMediator";
    private BuffInfoProxy buffInfoProxy;

    public PrivetorLoginMediator()
        : base(NAME, "privetor_login_panpel")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

    }

    /// <summary>
    /// List all notifications this Mediator is interested in.
    /// <P>
    /// Automatically called by the framework when the mediator
    /// is registered with the view.</P>
    /// </summary>
    /// <returns>
    /// an IList of notification names</returns>
    public override IList<string> ListNotificationInterests()
    {
        // Returns the base list unchanged.
        IList<string> notifications = base.ListNotificationInterests();

        return notifications;
    }

    /// <summary>
    /// Handles all notifications this Mediator is interested in.
    /// <P>
    /// Called by the framework when a notification is sent that this mediator expressed an interest in when registered (see ListNotificationInterests).</P>
    /// </summary>
    /// <param name="notification">the INotification to handle</param>
    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        // No cases. Everything is handled by the base call above.
        switch (notification.Name)
        {

        }
    }
}
