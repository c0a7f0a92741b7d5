/*
 * Holds the arena dialog's history page from dialogOpened until dialogClosed. It fills the page
 * with ArenaProxy's reports each time the page itself calls OpenHandler, so the data is read when
 * the tab is shown rather than when the dialog opens.
 */
using PureMVC.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

public class ArenaHistoryMediator : Mediator
{
    public new const string NAME = "arenaHistoryMediator";

    private ArenaHistoryPage historyPage;

    public ArenaHistoryMediator() : base(NAME)
	{
	}

    public override void OnRegister()
	{
		base.OnRegister();
	}

    public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("arenaDialogOpened");
		notifications.Add("arenaDialogClosed");
		return notifications;
	}

    public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		string name = notification.Name;
		if (name != null)
		{
			if (!(name == "arenaDialogOpened"))
			{
				if (name == "arenaDialogClosed")
				{
					this.historyPage = null;
				}
			}
			else
			{
				this.historyPage = ((ArenaDialog)notification.Body).historyPage;
				// Wires the page to this mediator; the data loads later, when the page invokes the
				// handler.
				this.historyPage.OpenHandler = new Action(this.OnHistoryPageOpen);
			}
		}
	}

    private void OnHistoryPageOpen()
	{
		// Guards against the handler firing after arenaDialogClosed has cleared the page.
		if (this.historyPage != null)
		{
			this.historyPage.SetData(ArenaProxy.Instance.GetArenaReports());
		}
	}
}
