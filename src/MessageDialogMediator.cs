using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

/// <summary>
/// The mail dialog ("messageDialog"): the mailbox tabs (mails, reports, sent) with their lists,
/// a mail's details and a battle report, over the mails MessageProxy keeps on the device. Opening
/// asks the server for new mails; the lists follow the proxy's changes. The dialog's data may
/// name the tab to open (0 mails, 1 reports, 2 sent).
/// </summary>
public class MessageDialogMediator : DialogMediator<MessageDialog>
{
	public new const string NAME = "messageDialogMediator";
	public const string DIALOG_ID = "messageDialog";

	private MessageVO shownMessage;

	public MessageDialogMediator() : base(NAME, DIALOG_ID)
	{
	}

	private MessageProxy MessageProxy
	{
		get { return MessageProxy.GetInstance(); }
	}

	private MessageListDialog Messages
	{
		get { return DialogContentComponent.Messages; }
	}

	private DefaultMessageDetails Details
	{
		get { return DialogContentComponent.MessageDetails; }
	}

	private MessageSwapPanel SwapPanel
	{
		get { return DialogContentComponent.swapPanel; }
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("MESSAGE_DOWNLOAD");
		notifications.Add("MESSAGE_DELETE");
		notifications.Add("MESSAGE_READ");
		notifications.Add("MESSAGE_UPDATED");
		notifications.Add("MESSAGE_MOREDETAIL_DOWNLOAD");
		notifications.Add("MOREDETAIL_CLOSED");
		notifications.Add("MOREDETAIL_FAILED");
		return notifications;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		if (!DialogOpened)
			return;
		switch (notification.Name)
		{
		case "MESSAGE_DOWNLOAD":
		case "MESSAGE_DELETE":
		case "MESSAGE_READ":
		case "MESSAGE_UPDATED":
			// The shown tab is read again from its first page.
			Messages.SetContent(Messages.currentIndex);
			break;
		case "MESSAGE_MOREDETAIL_DOWNLOAD":
			// A report's details: the battle's rounds (or, with none, a tip).
			if (notification.Body is MoreDetailReportVO)
				DialogsProxy.OpenDialog("battlereportrounddetailsDialog", notification.Body, false);
			else
				SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("battlereport.nodetail"), string.Empty, true,
					(uint)TableConst.CONSTStringTable.GoHome.ShortDescription.CONFIRM_BUTTON_TEXT, string.Empty, null, null));
			break;
		case "MOREDETAIL_CLOSED":
			DialogContentComponent.ReportView.battleHead.btnDetail.isEnabled = true;
			break;
		case "MOREDETAIL_FAILED":
			// The details may be asked for again.
			DialogContentComponent.ReportView.download = 0;
			break;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		MainDialog mainDialog = Dialog as MainDialog;
		mainDialog.MenuB.AddButton(DialogContentComponent.blockListButton);
		mainDialog.MenuB.AddButton(Messages.EditButton.gameObject);
		mainDialog.MenuB.AddButton(Messages.QuitEditButton.gameObject);
		mainDialog.MenuB.AddButton(Details.nextMessageButton.gameObject);
		mainDialog.MenuB.AddButton(Details.prevMessageButton.gameObject);
		SetEditStatus(false);

		DialogContentComponent.BlockListButtonClicked += delegate
		{
			// The tab is read now: the block list takes the mail's place, so its content is gone by the go-back.
			int shownTab = Messages.currentIndex;
			BlockListDialog.DialogContentParams contentParams = new BlockListDialog.DialogContentParams();
			contentParams.GoBackCallback = () => DialogsProxy.OpenDialog(DIALOG_ID, shownTab, true);
			DialogsProxy.OpenDialog("blockListDialog", contentParams);
		};
		InitList();
		InitDetails();
		InitReport();
		SwapPanel.BackHomeHandler += delegate { OpenList(); };

		MessageProxy.DownloadMessages(true);
		int tab = request.Data is int ? (int)request.Data : 0;
		SwapPanel.OpenPageAt((int)MessageSwapPanel.Type.Open_List);
		Messages.Navigation.OpenPageAt(tab);
		Messages.SetContent(tab);
	}

	private void OpenList()
	{
		ShowMessageNavigation(false);
		SwapPanel.OpenPageAt((int)MessageSwapPanel.Type.Open_List);
		MainDialog mainDialog = Dialog as MainDialog;
		mainDialog.HasCloseButton = true;
		mainDialog.ClearGoBackHandlers();
	}

	private void ShowMessageNavigation(bool show)
	{
		Details.nextMessageButton.gameObject.SetActive(show);
		Details.prevMessageButton.gameObject.SetActive(show);
		Messages.EditButton.gameObject.SetActive(!show && !MessageListItem.IsEditStatus);
		Messages.QuitEditButton.gameObject.SetActive(!show && MessageListItem.IsEditStatus);
		// The menu lays its shown buttons out only on an add, a remove or an alignment set.
		(Dialog as MainDialog).MenuB.LeftAlign = false;
	}

	#region list

	private void InitList()
	{
		Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers = new Dictionary<string, EventHandler<ListItem.ItemEventArgs>>();
		handlers["OpenMessageDetail"] = (sender, e) => OpenMessage(MessageProxy.SelectMessageById(e.body.ToString()));
		handlers["CheckStateChange"] = (sender, e) => { };
		handlers["UpdateData"] = (sender, e) => { };
		Messages.SetHandlers(handlers);

		// A tab lists its mails, out of edit mode.
		Messages.Navigation.ButtonSelected += (sender, e) =>
		{
			Messages.SetContent(e.SelectedButtonIndex);
			SetEditStatus(false);
		};
		Messages.ComposeButtonPressed += delegate { DialogsProxy.OpenDialog("composeMessageDialog"); };
		Messages.EditButtonPressed += delegate { SetEditStatus(true); };
		Messages.QuitEditButtonPressed += delegate { SetEditStatus(false); };
		Messages.DeleteSelectButtonPressed += delegate
		{
			MessageProxy.BulkDeleteMessages(SelectedMessages().ToArray(), true);
			SetEditStatus(false);
		};
		Messages.MarkAsReadButtonPressed += delegate
		{
			MessageProxy.ReadMessage(SelectedMessages().ToArray());
			SetEditStatus(false);
		};
		Messages.DeleteAllPressed += delegate
		{
			ConfirmationVO.ConfirmCallback deleteAll = () => MessageProxy.DeleteAllMessage(CurrentCategory);
			SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("confirm.message.delete-all"), DI18n.T("common.warning"), true,
				ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("common.delete"), deleteAll, null));
		};
	}

	/// <summary>
	/// The category the shown tab lists (the mails tab lists the players' and the system's).
	/// </summary>
	private int CurrentCategory
	{
		get
		{
			switch (Messages.currentIndex)
			{
			case 1: return MessageProxy.CATEGOY_REPORT_TYPE;
			case 2: return MessageProxy.CATEGORY_SENT_MESSAGE_TYPE;
			default: return MessageProxy.CATEGORY_MESSAGE_TYPE;
			}
		}
	}

	private List<MessageVO> SelectedMessages()
	{
		List<MessageVO> selected = new List<MessageVO>();
		foreach (object item in Messages.objectList)
		{
			MessageVO message = item as MessageVO;
			if (message != null && Messages.selectIds.Contains(message.id))
				selected.Add(message);
		}
		return selected;
	}

	private void SetEditStatus(bool editing)
	{
		Messages.ClearSelectIds();
		MessageListItem.IsEditStatus = editing;
		if (editing)
			Messages.tableView.EnterEditMod();
		else
			Messages.tableView.QuitEditMod();
		Messages.DeleteButton.gameObject.SetActive(editing);
		Messages.MarkButton.gameObject.SetActive(editing);
		Messages.DeleteAllButton.gameObject.SetActive(!editing);
		ShowMessageNavigation(false);
	}

	#endregion

	#region details

	private void InitDetails()
	{
		Details.DeleteButtonPressed += (sender, e) =>
		{
			MessageProxy.DeleteMessage(MessageOf(e));
			Messages.UpdateMessageCountAndPageWhenDelete(Messages.currentIndex);
			OpenList();
		};
		Details.ReplyButtonPressed += (sender, e) =>
		{
			MessageVO message = MessageOf(e);
			SendMessageVO reply = new SendMessageVO();
			reply.to = message.FromPlayerName;
			reply.subject = "Re: " + message.message_subject;
			DialogsProxy.OpenDialog("composeMessageDialog", reply);
		};
		Details.ForwardButtonPressed += (sender, e) =>
		{
			MessageVO message = MessageOf(e);
			SendMessageVO forward = new SendMessageVO();
			forward.subject = "Fw: " + message.message_subject;
			forward.body = message.GetForWardMessageBody();
			DialogsProxy.OpenDialog("composeMessageDialog", forward);
		};
		Details.BlockButtonPressed += (sender, e) =>
		{
			MessageVO message = MessageOf(e);
			MessageProxy.BlockMessage(message);
			ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
			toaster.ShowMessage(string.Format(DI18n.T("toaster.chat.player-muted"), message.FromPlayerName), "toaster_i", false);
		};
		Details.OpenNextMessageButtonClicked += delegate { OpenNeighbour(1); };
		Details.OpenPrevMessageButtonClicked += delegate { OpenNeighbour(-1); };
		Details.OnClickLinkHandler += (sender, e) => FollowLink(e.body as SystemMessageVO);
	}

	/// <summary>
	/// A system mail's link takes the player to its destination, as the chat rotator's do.
	/// </summary>
	private void FollowLink(SystemMessageVO message)
	{
		switch (message.destination)
		{
		case SystemMessageVO.DESTINATION_INVENTORY:
		case SystemMessageVO.DESTINATION_SHOP:
			DialogsProxy.CloseAllDialogs();
			DialogsProxy.OpenDialog("shopDialog");
			break;
		case SystemMessageVO.DESTINATION_ALLIANCE:
			DialogsProxy.CloseAllDialogs();
			if (PlayerProxy.Instance.PlayerVO.alliance != null)
			{
				DialogsProxy.OpenDialog("allianceDialog");
			}
			else
			{
				AllianceProxy alliances = (AllianceProxy)Facade.RetrieveProxy("AllianceProxy");
				alliances.OpenNoAllianceUI();
			}
			break;
		case SystemMessageVO.DESTINATION_QUEST:
			DialogsProxy.CloseAllDialogs();
			DialogsProxy.OpenDialog("quests");
			break;
		case SystemMessageVO.DESTINATION_GETGEMS:
			DialogsProxy.CloseCurrentDialog();
			SendNotification("requestPaymentList", StoreKitManager.TYPE_QUICK_SHOP);
			break;
		case SystemMessageVO.DESTINATION_SIGNUP:
			DialogsProxy.CloseAllDialogs();
			if (!DialogsProxy.IsDialogOpened("privetor_pop_login_panel"))
				DialogsProxy.OpenDialog("privetor_pop_login_panel");
			break;
		case SystemMessageVO.DESTINATION_URL:
			UnityEngine.Application.OpenURL(message.link_url);
			break;
		}
	}

	/// <summary>
	/// A battle report's coordinate links (its own and its armies', made as it is shown) show the
	/// map there, its armies' generals show the general; its details button asks for the battle's rounds.
	/// </summary>
	private void InitReport()
	{
		ReportView report = DialogContentComponent.ReportView;
		report.LinkButtonCLicked += ShowOnMap;
		report.ReportSpyrHandler += delegate
		{
			if (report.reportSpy != null)
				report.reportSpy.LinkButtonCLicked += ShowOnMap;
		};
		report.ReportArmyHandler += delegate
		{
			foreach (ReportArmy army in new[] { report.attackerArmy, report.defenderArmy })
				if (army != null)
				{
					army.LinkButtonCLicked += ShowOnMap;
					army.GeneralDetailClickHandler += ShowGeneral;
				}
		};
		report.MoreDetaiClickHandler = (id, stamp) => MessageProxy.LoadMoreDetailReport(id, stamp);
	}

	private void ShowOnMap(object sender, ListItem.ItemEventArgs e)
	{
		UIButtonLink link = e.body as UIButtonLink;
		SendNotification("mapcommand", new Dictionary<string, int> { { "x", link.x }, { "y", link.y } });
		DialogsProxy.CloseAllDialogs();
	}

	private void ShowGeneral(object sender, ListItem.ItemEventArgs e)
	{
		DialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest { general = e.body as GeneralVO }, false);
	}

	private static MessageVO MessageOf(ListItem.ItemEventArgs e)
	{
		return (e.body as Hashtable)["messageVo"] as MessageVO;
	}

	/// <summary>
	/// Shows a mail, or a battle report (the first time, with the box of what the battle dropped),
	/// and marks it read.
	/// </summary>
	private void OpenMessage(MessageVO message)
	{
		if (message == null)
			return;
		shownMessage = message;
		Hashtable data = new Hashtable();
		data["currentMessageVo"] = message;
		MessageSwapPanel.Type page = message.message_category == MessageProxy.CATEGOY_REPORT_TYPE ? MessageSwapPanel.Type.Open_Report : MessageSwapPanel.Type.Open_Detail;
		SwapPanel.OpenPageAt((int)page, data);
		if (page == MessageSwapPanel.Type.Open_Report)
			DialogContentComponent.ReportView.CheckDropItem();
		if (!message.IsRead())
			MessageProxy.ReadMessage(message);
		ShowMessageNavigation(true);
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
		int index = shownMessage == null ? -1 : Messages.objectList.FindIndex(item => (item as MessageVO).id == shownMessage.id) + step;
		if (index >= 0 && index < Messages.objectList.Count)
			OpenMessage(Messages.objectList[index] as MessageVO);
	}

	#endregion
}
