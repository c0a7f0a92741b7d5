/*
 * Connects the dialog manager view to PureMVC notifications in both directions. On registration it
 * turns close-button clicks into a close request on the "dialogs" proxy. Opening and closing
 * completions become notifications whose body is the proxy's DialogVO and whose type is the dialog
 * ID. Incoming open, close and show-mask notifications are forwarded to the manager, and after an
 * open a "dialogSystem_dialogCreated" notification describes the live instance.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;

public class DialogsManagerMediator : PureMVC.Patterns.Mediator {

	public new const string NAME = "dialogsManager";

	public DialogsManagerMediator(DialogsManager manager) : base(NAME, manager) {}

	public DialogsManager Manager {
		get { return m_viewComponent as DialogsManager; }
	}

  protected DialogsProxy DialogsProxy {
    get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }
  }

  protected DialogVO GetDialogByID(string dialogID) {
    return DialogsProxy.GetDialog(dialogID);
  }

  public override void OnRegister () {
    base.OnRegister ();

    Manager.CloseButtonClicked += (sender, e) => {
      DialogsProxy.CloseCurrentDialog();
    };

    Manager.OpeningComplete += (sender, e) => {
      // The DialogVO is looked up in the proxy by ID when the event fires, so the body reflects
      // the proxy's state at that moment.
      SendNotification("dialogOpeningComplete", GetDialogByID(e.DialogID), e.DialogID);
    };

    Manager.ClosingComplete += (sender, e) => {
      SendNotification("dialogClosingComplete", GetDialogByID(e.DialogID), e.DialogID);
    };
  }

  override public IList<string> ListNotificationInterests() {
    IList<string> noteList = base.ListNotificationInterests();
    noteList.Add("dialogSystem_openDialog");
    noteList.Add("dialogSystem_closeCurrentDialog");
    noteList.Add("dialogSystem_showMask");
    return noteList;
  }

  override public void HandleNotification(INotification notification) {
    base.HandleNotification(notification);
    switch (notification.Name) {
      case "dialogSystem_openDialog":
        OpenDialog(notification.Body as DialogOpeningRequestVO);
        break;
      case "dialogSystem_closeCurrentDialog":
        // Nothing is closed when the body's DialogVO is flagged IsBeingReplaced; the ID to close
        // comes from the notification type rather than the body.
        if (!(notification.Body as DialogVO).IsBeingReplaced) {
          Manager.CloseDialog(notification.Type);
        }
        break;
      case "dialogSystem_showMask":
        Manager.ShowMask = true;
        break;
    }
  }

  private void OpenDialog(DialogOpeningRequestVO request) {
    DialogVO dialogSettings = request.DialogSettings;
    var dialogID = dialogSettings.ID;
    var dialogData = request.Data;
    DialogTypeTemplateVO typeTemplate = request.DialogTypeTemplate;
    bool replaceCurrentDialog = request.ReplaceCurrentDialog;
    bool goBack = request.GoBack;

    IDialog instance = Manager.OpenDialog(typeTemplate.Dialog, dialogSettings, dialogData, replaceCurrentDialog, goBack);
   
    // The settings and type template are rebuilt with the created instance and its Content in
    // place of the template, so dialogCreated listeners receive live objects; the request's final
    // constructor argument is fixed to false.
    DialogVO newDialogVO = new DialogVO(dialogSettings.ContentPath, dialogID, dialogSettings.Type, instance.Content, dialogSettings.Title, dialogSettings.HasCloseButton, dialogSettings.DialogParams, dialogSettings.AlwaysOnTop, dialogSettings.WaitInQueue);
    DialogTypeTemplateVO newTypeTemplate = new DialogTypeTemplateVO(typeTemplate.Type, instance, typeTemplate.Exclusive);
    DialogOpeningRequestVO newDialogOpeningRequest = new DialogOpeningRequestVO(newDialogVO, newTypeTemplate, dialogData, request.PreviousDialogID, replaceCurrentDialog, false);

    SendNotification("dialogSystem_dialogCreated", newDialogOpeningRequest, dialogID);
  }
}
