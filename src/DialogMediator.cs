using PMVCI = PureMVC.Interfaces;
using PMVC = PureMVC.Patterns;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Provides a base mediator to handle open (dialog creation) and close notification
/// for a specific registered dialogId.
/// Only open and close dialog functions are implemented. Other
/// notifications should be implemented by subclasses.
/// 
/// This mediator will initiate its ViewComponent to the created dialog after the dialog-created notification (if registred dialogId opens).
/// To avoid 'back reference' to the instance of DialogMediator super class, methods like dialog openning or closing
/// should be invoked by sub-class's subclasses.
/// </summary>
public class DialogMediator<TDialogContentComponent> : GuidanceDependantMediator
    where TDialogContentComponent : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The mediator registers its view component with these dialog unique ids.
    /// Pairs with the dialog-created notification, if matches, then the mediator will be
    /// registered with its view component.
    /// 
    /// Prefer to use the single-id constructor to create single-dialog mediator with specified dialog-unique-id,
    /// or pass several ids to receive multi-dialog-open-notification.
    /// </summary>
    private List<string> registredDialogIDs;
    /// <summary>
    /// A flag indicates whether the dialog is opened or closed.
    /// </summary>
    private bool dialogOpened = false;

    /// <summary>
    /// The dialog opening request object. If using M - V - TC pattern in dialog structure, 
    /// then this field contains the request of current dialog.
    /// </summary>
    private DialogOpeningRequestVO dialogOpeningRequestVO = null;
    #endregion

    #region Constructor
    /// <param name="name">This name must unique in preject (pairs with 'OnRemove()', 'FacadeInstance.RegisterMediator()'). Otherwise the mediator will
    /// cause runtime exception.</param>
    /// <param name="registredDialogID">single-dialog constructor</param>
    public DialogMediator(string name, string registredDialogID)
        : this(name, new List<string>() { registredDialogID })
    {
    }

    /// <param name="name">This name must unique in preject.</param>
    /// <param name="registredDialogIDs">DialogMediator can handle multi-dialog. 
    /// To avoid processing unexpected dialog-open-notification, these parameters 
    /// register the instance with pointed dialog-IDs. Only the dialog which id matches these parameters 
    /// can create view compoents　(or DialogContentComponent).</param>
    public DialogMediator(string name, IEnumerable<string> registredDialogIDs)
        : base(name, null)
    {
        // Copies the ids, so later changes to the caller's collection do not change which dialogs
        // this mediator answers to.
        this.registredDialogIDs = new List<string>(registredDialogIDs);
    }
    #endregion

    #region Function
    protected IList<string> RegistredDialogIDs {
        // Returns a fresh copy, so subclasses can read the ids but cannot add or remove
        // registrations through it.
        get { return new List<string>(registredDialogIDs); }
    }

    protected DialogsProxy DialogsProxy {
        get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }
    }

    protected virtual void CloseCurrentDialog()
    {
        DialogsProxy.CloseCurrentDialog();
    }

    protected virtual void CloseTargetDialog()
    {
        // Uses the request stored by OnDialogCreated, so this is only valid after a registered
        // dialog has been created.
        DialogsProxy.CloseDialogByID(dialogOpeningRequestVO.DialogSettings.ID);
    }
    #endregion

    #region  Properties
    /// <summary>
    /// ViewComponent property wrapper.
    /// </summary>
    protected virtual IDialog Dialog
    {
        get { return m_viewComponent as IDialog; }
        set { m_viewComponent = value; }
    }

    /// <summary>
    /// Usually the dialog has its own content game object,
    /// this property provides it so that a MonoBehavior component can montain the dialog view components.
    /// </summary>
    protected virtual GameObject DialogContent
    {
        get {
            // Null while no dialog is attached to this mediator.
            return Dialog != null ? Dialog.Content : null;
        }
    }

    protected virtual TDialogContentComponent DialogContentComponent
    {
        get {
            if (DialogContent != null)
            {
                // Passing true includes inactive children, so the component is found even while
                // its object is hidden. The first match is used when there are several.
                var components = DialogContent.GetComponentsInChildren<TDialogContentComponent>(true);
                if (components.Length == 0)
                {
                    throw new InvalidOperationException("Component couldn't be found. This is maybe because the dialog has been closed. Use 'DialogOpened' property to check dialog status (not 'Dialog == null' nor 'DialogContentComponent == null').");
                }

                return components[0];
            }

            return null;
        }
    }

    /// <summary>
    /// Returns if the dialog is opened, if the dialog owned by this mediator is opening or has been closed.
    /// </summary>
    protected bool DialogOpened
    {
        get { return dialogOpened; }
    }
    #endregion

    #region override PMVC.IMediator
    /// <summary>
    /// Subclasses append their own names to the list returned here, after these entries.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("dialogSystem_openDialog");
        notifications.Add("dialogSystem_dialogCreated");
        notifications.Add("dialogSystem_closeCurrentDialog");
        return notifications;
    }

    public override void HandleNotification(PMVCI.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dialogSystem_dialogCreated":
                // notification.Type carries the dialog id. Dialogs that are not registered here
                // are ignored.
                if (IsDialogIDRegistred(notification.Type))
                {
                    OnDialogCreated(notification.Body as DialogOpeningRequestVO);
                }
                break;
            case "dialogSystem_closeCurrentDialog":
                if (IsDialogIDRegistred(notification.Type))
                {
                    // OnDialogClosed runs while DialogOpened is still true. The flag is cleared
                    // afterwards, so the close notification itself is not forwarded to
                    // HandleDialogNotification.
                    this.OnDialogClosed(notification.Body as DialogVO);
                    this.dialogOpened = false;
                }
                break;
            default:
                break;
        }

        // Checked after the switch. A created notification is forwarded, because it has just set
        // the flag. A close notification is not, because it has just cleared it.
        if (DialogOpened)
        {
            HandleDialogNotification(notification);
        }
    }

    /// <summary>
    /// Called only while the dialog is open. Subclasses override it for their dialog-specific
    /// notifications.
    /// </summary>
    public virtual void HandleDialogNotification(PMVCI.INotification notification) { }
    #endregion

    /// <summary>
    /// Is the given ID match with any registred dialog id on this mediator.
    /// </summary>
    protected bool IsDialogIDRegistred(string dialogID)
    {
        return registredDialogIDs.Contains(dialogID);
    }

    protected DialogOpeningRequestVO DialogOpeningRequestVO {
        get { return dialogOpeningRequestVO; }
    }

    protected virtual void OnDialogCreated(DialogOpeningRequestVO request)
    {
        // The view, flag and request are all stored before the null check, so they are already set
        // if the exception is thrown.
        m_viewComponent = request.DialogTypeTemplate.Dialog;
        dialogOpened = true;
        dialogOpeningRequestVO = request;

        if (m_viewComponent == null)
        {
            throw new ArgumentOutOfRangeException("OnDialogCreated request");
        }
    }

    protected virtual void OnDialogClosed(DialogVO dialog)
    {

    }
}
