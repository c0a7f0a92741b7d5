/*
 * Drives the assistant-general page inside the general dialog. It captures the dialog from the
 * open notification's body and looks up the general proxy on that same open. It then waits for the
 * assistant page to be shown and wires the page's callbacks to selection screens and server calls.
 * Every later handler relies on an open notification having arrived first. hasInit limits the
 * wiring to one run per dialog opening.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class AssistantGeneralMediator : Mediator
{
    public new const string NAME = "AssistantGeneralMediator";

    /// <summary>
    /// True once Init has run for the current dialog opening. It is cleared on both open and close,
    /// so the next display of the page wires it again.
    /// </summary>
    private bool hasInit;
    private GeneralDialog generalDialog;
    private GeneralProxy generalProxy;

    public AssistantGeneralMediator() : base(NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();

        list.Add("generalDialogOpened");
        list.Add("generalDialogClosed");

        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);

        switch (notification.Name)
        {
            case "generalDialogOpened":
                hasInit = false;

                generalProxy = Facade.RetrieveProxy("GeneralProxy") as GeneralProxy;
                generalDialog = notification.Body as GeneralDialog;
                // HandleGeneralDialogPageOpened filters page displays. Only the assistant page, on
                // its first display since this open, triggers Init.
                generalDialog.PageOpened += HandleGeneralDialogPageOpened;
                break;

            case "generalDialogClosed":
                hasInit = false;
                break;
        }
    }

    private void HandleGeneralDialogPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
    {
        if (e.PageID == "assistantGeneralId" && !hasInit)
        {
            Init();
        }
    }

    private void Init()
    {
        hasInit = true;
        AssistantGeneralPage.SelectMainGeneralHandler = SelectMainGeneralHandler;
        AssistantGeneralPage.SelectSubGeneralHandler = SelectSubGeneralHandler;
        AssistantGeneralPage.onAssistantGeneralSlotSwap = GeneralSlotSwap;
        AssistantGeneralPage.onAssistantGeneralSlotRemove = GeneralSlotRemove;
        AssistantGeneralPage.onAssistantGeneralSlotUnLock = GeneralSlotUnLock;
        AssistantGeneralPage.StartUpgrade();
    }

    private void SelectMainGeneralHandler()
    {
        // The current main general is excluded from the picker so it can't be chosen again; with
        // none selected, the exclude list stays empty. Only the first picked general is used:
        // picking B and C adds B.
        var excludeGenerals = new List<GeneralVO>();
        if (AssistantGeneralPage.SelectMainGeneral != null)
        {
            excludeGenerals.Add(AssistantGeneralPage.SelectMainGeneral);
        }
        generalDialog.generalList.SetSource("assistantGeneralId", false,
            generalList =>
            {
                if (generalList != null && generalList.Count > 0)
                {
                    AssistantGeneralPage.AddMainGeneral(generalList[0]);
                }
            }, null, excludeGenerals);
        generalDialog.poolList.Add("assistantGeneralId");
        generalDialog.OpenPage("generalListId");
    }

    private void SelectSubGeneralHandler()
    {
        // Unlike the main picker, no exclude list is built. Instead, the selected main general
        // goes in the argument slot that the main picker leaves null.
        generalDialog.generalList.SetSource("assistantGeneralId", false,
            generalList =>
            {
                if (generalList != null && generalList.Count > 0)
                {
                    AssistantGeneralPage.AddSubGenerals(generalList[0]);
                }
            }, AssistantGeneralPage.SelectMainGeneral);
        generalDialog.poolList.Add("assistantGeneralId");
        generalDialog.OpenPage("generalListId");
    }

    private void GeneralSlotSwap(int generalId, int slotid, int general_id, System.Action callback = null)
    {
        generalProxy.AssistantGeneralSlotSwap(generalId, slotid, general_id, callback);
    }

    private void GeneralSlotRemove(int generalId, int slotid, System.Action callback = null)
    {
        generalProxy.AssistantGeneralSlotRemove(generalId, slotid, callback);
    }

    private void GeneralSlotUnLock(string item_name, int generalId, int slotid, System.Action callback = null)
    {
        var dic = new Dictionary<string, string>();
        // Both values are passed to the item use as strings, keyed general_id and index. The
        // callback runs from the item-use completion handler, not straight away.
        dic.Add("general_id", "" + generalId);
        dic.Add("index", "" + slotid);
        PlayerProxy.Instance.UseItem(item_name, dic, (vo) =>
          {
              callback();
          });
    }

    /// <summary>
    /// Every page call reads through generalDialog, so it only works after a generalDialogOpened
    /// notification has set that field.
    /// </summary>
    private AssistantGeneralPage AssistantGeneralPage
    {
        get
        {
            return generalDialog.assistantGeneralPage;
        }
    }
}
