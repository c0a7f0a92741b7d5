using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

/// <summary>
/// The AvA mailbox ("AvAMailDialog", the chrome's AvA mail button): its tabs (mails, reports,
/// sent) with their lists, a mail's details and a battle report, over the mails AvAMailProxy
/// keeps on the device for the battle. Opening asks the server for new mails; the lists follow
/// the proxy's changes.
/// </summary>
public class AvAMailDialogMediator : DialogMediator<AvAMailBoxDialog>
{
	public new const string NAME = "AvAMailDialogMediator";
	public const string DIALOG_ID = "AvAMailDialog";

	private const int LIST_PAGE = 0, DETAIL_PAGE = 1, REPORT_PAGE = 2;

	private AvAMailVO shownMail;

	public AvAMailDialogMediator() : base(NAME, DIALOG_ID)
	{
	}

	private AvAMailProxy MailProxy
	{
		get { return AvAMailProxy.GetInstance(); }
	}

	private AvAMailSwapPanel SwapPanel
	{
		get { return DialogContentComponent.swapPanel; }
	}

	private AvAMailListDialog Mails
	{
		get { return SwapPanel.mailListDialog; }
	}

	private AvAMailDetail Details
	{
		get { return SwapPanel.mailDetail; }
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("AVA_MSG_DOWNLOAD");
		notifications.Add("AVA_MSG_DELETE");
		notifications.Add("AVA_MSG_READ");
		return notifications;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		if (!DialogOpened)
			return;
		switch (notification.Name)
		{
		case "AVA_MSG_DOWNLOAD":
		case "AVA_MSG_DELETE":
		case "AVA_MSG_READ":
			// The shown tab is read again from its first page.
			Mails.SetContent(Mails.currentIndex);
			break;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		MainDialog mainDialog = Dialog as MainDialog;
		mainDialog.MenuB.AddButton(DialogContentComponent.blockListButton);
		mainDialog.MenuB.AddButton(Mails.EditButton.gameObject);
		mainDialog.MenuB.AddButton(Mails.QuitEditButton.gameObject);
		mainDialog.MenuB.AddButton(Details.nextMessageButton.gameObject);
		mainDialog.MenuB.AddButton(Details.prevMessageButton.gameObject);
		SetEditStatus(false);

		DialogContentComponent.BlockListButtonClicked += delegate
		{
			// The tab is read now: the block list takes the mailbox's place, so its content is gone by the go-back.
			int shownTab = Mails.currentIndex;
			BlockListDialog.DialogContentParams contentParams = new BlockListDialog.DialogContentParams();
			contentParams.GoBackCallback = () => DialogsProxy.OpenDialog(DIALOG_ID, shownTab, true);
			DialogsProxy.OpenDialog("blockListDialog", contentParams);
		};
		InitList();
		InitDetails();
		InitReport();
		SwapPanel.BackHomeHandler += delegate { OpenList(); };

		MailProxy.DownloadMails();
		int tab = request.Data is int ? (int)request.Data : 0;
		SwapPanel.OpenPageAt(LIST_PAGE);
		Mails.Navigation.OpenPageAt(tab);
		Mails.SetContent(tab);
	}

	private void OpenList()
	{
		ShowMailNavigation(false);
		SwapPanel.OpenPageAt(LIST_PAGE);
		MainDialog mainDialog = Dialog as MainDialog;
		mainDialog.HasCloseButton = true;
		mainDialog.ClearGoBackHandlers();
	}

	private void ShowMailNavigation(bool show)
	{
		Details.nextMessageButton.gameObject.SetActive(show);
		Details.prevMessageButton.gameObject.SetActive(show);
		Mails.EditButton.gameObject.SetActive(!show && !AvAMailListItem.IsEditStatus);
		Mails.QuitEditButton.gameObject.SetActive(!show && AvAMailListItem.IsEditStatus);
		// The menu lays its shown buttons out only on an add, a remove or an alignment set.
		(Dialog as MainDialog).MenuB.LeftAlign = false;
	}

	#region list

	private void InitList()
	{
		Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers = new Dictionary<string, EventHandler<ListItem.ItemEventArgs>>();
		handlers["OpenMessageDetail"] = (sender, e) => OpenMail(MailProxy.QueryMailById(e.body.ToString()));
		handlers["CheckStateChange"] = (sender, e) => { };
		handlers["UpdateData"] = (sender, e) => { };
		Mails.SetHandlers(handlers);

		// A tab lists its mails, out of edit mode.
		Mails.Navigation.ButtonSelected += (sender, e) =>
		{
			Mails.SetContent(e.SelectedButtonIndex);
			SetEditStatus(false);
		};
		Mails.EditButtonPressed += delegate { SetEditStatus(true); };
		Mails.QuitEditButtonPressed += delegate { SetEditStatus(false); };
		Mails.DeleteSelectButtonPressed += delegate
		{
			MailProxy.DeleteMails(SelectedMails().ToArray());
			SetEditStatus(false);
		};
		Mails.MarkAsReadButtonPressed += delegate
		{
			MailProxy.ReadMails(SelectedMails().ToArray());
			SetEditStatus(false);
		};
		Mails.DeleteAllPressed += delegate
		{
			ConfirmationVO.ConfirmCallback deleteAll = () => MailProxy.DeleteAllMails(CurrentCategory);
			SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("confirm.message.delete-all"), DI18n.T("common.warning"), true,
				ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("common.delete"), deleteAll, null));
		};
	}

	/// <summary>
	/// The category the shown tab lists.
	/// </summary>
	private int CurrentCategory
	{
		get
		{
			switch (Mails.currentIndex)
			{
			case 1: return AvAMailProxy.CATEGOY_REPORT_TYPE;
			case 2: return AvAMailProxy.CATEGORY_SENT_MESSAGE_TYPE;
			default: return AvAMailProxy.CATEGORY_MESSAGE_TYPE;
			}
		}
	}

	private List<AvAMailVO> SelectedMails()
	{
		List<AvAMailVO> selected = new List<AvAMailVO>();
		foreach (object item in Mails.objectList)
		{
			AvAMailVO mail = item as AvAMailVO;
			if (mail != null && Mails.selectIds.Contains(mail.id))
				selected.Add(mail);
		}
		return selected;
	}

	private void SetEditStatus(bool editing)
	{
		Mails.ClearSelectIds();
		AvAMailListItem.IsEditStatus = editing;
		if (editing)
			Mails.tableView.EnterEditMod();
		else
			Mails.tableView.QuitEditMod();
		Mails.DeleteButton.gameObject.SetActive(editing);
		Mails.MarkButton.gameObject.SetActive(editing);
		Mails.DeleteAllButton.gameObject.SetActive(!editing);
		ShowMailNavigation(false);
	}

	#endregion

	#region details

	/// <summary>
	/// A mail or a report deleted where it is shown; the list shows again.
	/// </summary>
	private void InitDetails()
	{
		Details.DeleteButtonPressed += DeleteShown;
		SwapPanel.reportView.DeleteButtonPressed += DeleteShown;
		Details.OpenNextMessageButtonClicked += delegate { OpenNeighbour(1); };
		Details.OpenPrevMessageButtonClicked += delegate { OpenNeighbour(-1); };
	}

	private void DeleteShown(object sender, ListItem.ItemEventArgs e)
	{
		MailProxy.DeleteMail((e.body as Hashtable)["mailVo"] as AvAMailVO);
		OpenList();
	}

	/// <summary>
	/// A battle report's coordinate links (its own and its armies', made as it is shown) show the
	/// AvA map there.
	/// </summary>
	private void InitReport()
	{
		AvAReportView report = SwapPanel.reportView;
		report.LinkButtonCLicked += ShowOnMap;
		report.ReportSpyrHandler += delegate
		{
			if (report.reportSpy != null)
				report.reportSpy.LinkButtonCLicked += ShowOnMap;
		};
		report.ReportArmyHandler += delegate
		{
			foreach (AvAReportArmy army in new[] { report.attackerArmy, report.defenderArmy })
				if (army != null)
					army.LinkButtonCLicked += ShowOnMap;
		};
	}

	private void ShowOnMap(object sender, ListItem.ItemEventArgs e)
	{
		UIButtonLink link = e.body as UIButtonLink;
		SendNotification("AvAcommand", new Dictionary<string, int> { { "x", link.x }, { "y", link.y } });
		DialogsProxy.CloseAllDialogs();
	}

	/// <summary>
	/// Shows a mail, or a report (with the items its battle dropped, the first time), and marks it
	/// read.
	/// </summary>
	private void OpenMail(AvAMailVO mail)
	{
		if (mail == null)
			return;
		shownMail = mail;
		Hashtable data = new Hashtable();
		data["currentMailVo"] = mail;
		bool report = mail.report_category == AvAMailProxy.CATEGOY_REPORT_TYPE && mail.report_type != "Ava::Report::SentinelWarning";
		SwapPanel.OpenPageAt(report ? REPORT_PAGE : DETAIL_PAGE, data);
		if (report)
			SwapPanel.reportView.CheckDropItem(false);
		if (!mail.IsRead())
			MailProxy.ReadMail(mail);
		ShowMailNavigation(true);
		// The frame's go-back leads back to the list (a single handler, however many mails open).
		MainDialog mainDialog = Dialog as MainDialog;
		mainDialog.HasGoBackButton = true;
		mainDialog.ClearGoBackHandlers();
		mainDialog.GoBack += delegate { SwapPanel.BackHome(); };
	}

	/// <summary>
	/// The mail before (-1) or after (+1) the shown one in the list.
	/// </summary>
	private void OpenNeighbour(int step)
	{
		int index = shownMail == null ? -1 : Mails.objectList.FindIndex(item => (item as AvAMailVO).id == shownMail.id) + step;
		if (index >= 0 && index < Mails.objectList.Count)
			OpenMail(Mails.objectList[index] as AvAMailVO);
	}

	#endregion
}
