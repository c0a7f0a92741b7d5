/*
 * Runs the join-alliance selection panel. On creation it looks up the dialog and alliance proxies,
 * initialises the panel, hooks its search event and shows the current server time. A search closes
 * the panel and asks AllianceProxy for recommended alliances using the tag and availability
 * settings from GameSettings, then records a step log. Heartbeat notifications refresh the time
 * label while the panel exists.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;
using UnityEngine;
using System.Collections;

public class JoinAllianceSelectPanelMediator : DialogMediator<SearchAlliancePanel>
{
    public new const string NAME = "JoinAllianceSelectMediator";

    public DialogsProxy dialogProxy;
    public AllianceProxy allianceProxy;

    public JoinAllianceSelectPanelMediator() : base(NAME, DialogNames.JOIN_ALLIANCE_SELECT_PANEL) {}

    protected override void OnDialogCreated (DialogOpeningRequestVO request) 
	{
        base.OnDialogCreated(request);
        // The proxies are looked up when the dialog is created rather than at registration, so
        // they stay null until the panel first opens. The search handler depends on them.
        dialogProxy = Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
        allianceProxy = Facade.RetrieveProxy(AllianceProxy.NAME) as AllianceProxy;
		
        DialogContentComponent.InitUI();

        //button events
        DialogContentComponent.OnSearchAllianceHandler += HandleDialogContentComponentOnSearchAllianceHandler;
        DialogContentComponent.lblSysTime.text = DI18n.T("dialogs.alliance.recruitment.current-time") + ": " + Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
    }

    void HandleDialogContentComponentOnSearchAllianceHandler (object sender, EventArgs e)
    {
        dialogProxy.CloseDialogByID(DialogNames.JOIN_ALLIANCE_SELECT_PANEL);

        // The dictionary only groups the two setting arrays before they are passed on by key.
        Dictionary<string, int[]> ps = new Dictionary<string, int[]>();
        ps.Add("tags", GameSettings.GetAllianceTags());
        ps.Add("availablities", GameSettings.GetAllianceTimes());
        allianceProxy.RecommendedAlliances(ps["tags"], ps["availablities"]);
        allianceProxy.SaveAllianceStepLogs("request_search_alliance");
    }
    
    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add(Constants.SearchAllianceByField);
        list.Add(Constants.HeartBeatCmd);
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case Constants.HeartBeatCmd:
                // The null check covers heartbeats that arrive while the panel is closed.
                if (DialogContentComponent != null)
                {
                    DialogContentComponent.lblSysTime.text = DI18n.T("dialogs.alliance.recruitment.current-time") + ": " + Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
                }
                break;
        }
    }
}
