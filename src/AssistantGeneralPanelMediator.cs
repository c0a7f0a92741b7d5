/*
 * Shows a popup listing generals for the assistant flow, fed by an AssistantGeneralData payload
 * carried in the opening request. OnDialogCreated unpacks that payload, hooks the panel's detail
 * and OK callbacks, fills the panel, then resizes the popup. The detail callback opens a separate
 * general-detail dialog.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class AssistantGeneralPanelMediator : DialogMediator<AssistantGeneralPanel>
{
    protected DialogsProxy dialogsProxy
    {
        get
        {
            return Facade.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }

    /// <summary>
    /// The opener puts this payload in DialogOpeningRequestVO.Data. OnDialogCreated requires this
    /// exact type, since the as-cast yields null for anything else.
    /// </summary>
    public class AssistantGeneralData
    {
        public List<UI_GeneralVO> generallists;

        public GeneralVO mainGeneralvo;

        public int index;

        public EventHandler<ListItem.ItemEventArgs> onOkClickHandler;

        public AssistantGeneralData(List<UI_GeneralVO> generallists, GeneralVO mainGeneralvo, int index, EventHandler<ListItem.ItemEventArgs> onOkClickHandler)
        {
            this.generallists = generallists;
            this.mainGeneralvo = mainGeneralvo;
            this.index = index;
            this.onOkClickHandler = onOkClickHandler;
        }
    }

    public new const string NAME = "AssistantGeneralPanelMediator";

    public AssistantGeneralPanelMediator() : base(NAME, EnumDialogType.GENERAL_ASSISTANT) { }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        var assistantGeneralData = request.Data as AssistantGeneralData;


        DialogContentComponent.Init();
        DialogContentComponent.onPopupGeneralDetail = PopupGeneralDetail;
        // The OK handler is appended with += rather than assigned, so any handler the panel
        // already holds stays in place.
        DialogContentComponent.onOkClickHandler += assistantGeneralData.onOkClickHandler;
        // SetData runs after Init and the callback hookups, and before the popup is resized, so
        // the size reflects the loaded list.
        DialogContentComponent.SetData(assistantGeneralData.generallists, assistantGeneralData.mainGeneralvo, assistantGeneralData.index);

        (Dialog as PopupDialog).UpdateSize();
    }

    private void PopupGeneralDetail(GeneralVO vo, bool upgradeAndMerge)
    {
        dialogsProxy.OpenDialog(EnumDialogType.GNEERAL_DETAIL, new GeneralDetail.OpenRequest()
        {
            general = vo,
            hasUpgradeAndMerge = upgradeAndMerge,
        });
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();

        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }
}
