/*
 * PureMVC mediator that connects the item_popu_show notification to the item popup frame. It adds
 * that name to the base interest list. When the notification arrives, its body is read as
 * RequestData and passed to the frame, which lays out the popup against layoutTrans and wires
 * onClaim to the claim button.
 */
#region using directives
using System.Collections.Generic;

using PureMVC.Patterns;
using PureMVC.Interfaces;

using UnityEngine;
using System;
#endregion

/// <summary>
/// A Mediator for interacting with the ItemPopuFrame instance in the main menu.
/// </summary>
public class ItemPopuMediator : Mediator
{
    #region Constants
    public const string NAME = "item_popu_info_mediaotr";

    /// <summary>
    /// Body expected by item_popu_show. item fills the popup, bound limits where it may be placed,
    /// layoutTrans is the widget it points at, and a null onClaim hides the claim button.
    /// </summary>
    public class RequestData 
    {
        public ItemPopuPanel.ItemVO item;

        public Bounds bound;

        public Transform layoutTrans;

        public System.Action onClaim;
    }

    private static Dictionary<string, int> Rainbow = new Dictionary<string, int> {
        {"1", 0xED202F},
        {"2", 0xFC9339},
        {"3", 0xFFF200},
        {"4", 0x41B649},
        {"5", 0x2257CB},
        {"6", 0x9B079F}
    };
    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public ItemPopuMediator( ItemPopuFrame frame)
    : base( NAME, frame)
    {
    }

    protected ItemPopuFrame ItemPopu { get { return m_viewComponent as ItemPopuFrame; } }


    #region Overridden methods
    // <inheritdoc />
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notes = base.ListNotificationInterests();
        notes.Add("item_popu_show");
      
        return notes;
    }

    // <inheritdoc />
    public override void HandleNotification( INotification notification )
    {
        base.HandleNotification( notification );

        switch(notification.Name)
        {
            case "item_popu_show":
                RequestData data = notification.Body as RequestData;
                // DisplayBounds is set first because OpenReward's layout clamps the popup against
                // it.
                ItemPopu.DisplayBounds = data.bound;
                ItemPopu.OpenReward(data.item, data.layoutTrans, data.onClaim);
                break;
        }

    }
    #endregion
}
