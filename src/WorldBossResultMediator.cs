/*
 * Opens the world boss result dialog with a WorldBossResultVO and handles its closing. The panel's
 * own close callback and the popup's close button both lead to OnClose. OnClose closes the dialog
 * and returns to the city if the player is still in the world boss scene. It then reopens the
 * world boss info dialog after a delay.
 */
using System.Collections;
using PureMVC.Interfaces;

using System.Collections.Generic;
using UnityEngine;

public class WorldBossResultMediator : DialogMediator<WorldBossResultPanel>
{
    new public const string NAME = "worldBossResult";

    /// <summary>
    /// The dialog id given here is the one OnClose closes by id.
    /// </summary>
    public WorldBossResultMediator() : base(NAME, "WordBossResultDialog")
    {
    }

    override protected void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        WorldBossResultVO obj = request.Data as WorldBossResultVO;
        DialogContentComponent.SetData(obj);
        DialogContentComponent.OnClose = OnClose;
        (Dialog as PopupDialog).CloseButtonClicked += (sender, e) => {
            OnClose();
        };
    }

    override public IList<string> ListNotificationInterests()
    {
        return base.ListNotificationInterests();
    }

    override public void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }

    void OnClose()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.CloseDialogByID("WordBossResultDialog");

        // Leaving the world boss scene waits 2 seconds before the info dialog, against 0.1 seconds
        // otherwise.
        if (SceneSwitch.IsInWorldBoss())
        {
            MainContainer.Instance.mainchrome.SwitchToCityFromWorldBoss();
            // The coroutine runs on the main container, not on the dialog being closed.
            ApplicationFacade.Instance.MainContainer.StartCoroutine(OpenWorldBossInfoPanel(2.0f));
        }
        else
        {
            ApplicationFacade.Instance.MainContainer.StartCoroutine(OpenWorldBossInfoPanel(0.1f));
        }
    }

    IEnumerator OpenWorldBossInfoPanel(float delay)
    {
        yield return new WaitForSeconds(delay);
        // After the delay, fresh base info is fetched. The info dialog opens only if the response
        // status is true and it is not already open, so repeated closes do not stack it.
        WorldBossProxy.Instance.RequireBaseInfo(false, delegate(WorldBossActivityVO response)
                                {
                                    if (response.status)
                                    {
                                        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                                        if (dialogsProxy.IsDialogOpened("WorldBossInfoDialog") == false)
                                        {
                                            dialogsProxy.OpenDialog("WorldBossInfoDialog");
                                        }
                                    }
                                });
    }
}
