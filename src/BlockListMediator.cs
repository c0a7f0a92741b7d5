/*
 * Drives the block-list dialog: each tab shows one inner list from the cached "update_block_list"
 * body, and selected rows can be unblocked. Opening the dialog or switching tabs sets currentIndex
 * and asks the proxy for a fresh list. The reply arrives as a notification and rebuilds the rows
 * for whichever tab is current at that moment. Switching tabs also redraws at once from the
 * previous reply and leaves edit mode. Edit mode, the shared selection ids on the dialog and the
 * delete button's count label are kept in step by the edit, quit, check and delete handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Linq;

/// <summary>
/// Dialog for the player's block list. Each tab index selects one inner list from the
/// "update_block_list" body, and tab 0 unblocks as chat while any other tab unblocks as mail.
/// </summary>
public class BlockListMediator : DialogMediator<BlockListDialog>{

	public new const string NAME = "blockList";

	private BlockListDialog BlockList;
	private bool isEdit = false;

	private BlockListProxy blockProxy;
	private int currentIndex = -1;
	/// <summary>
	/// Last notification body, one inner list per tab, indexed by currentIndex; stays null until
	/// the first reply arrives.
	/// </summary>
	private List<List<BlockResponseVO.Block>> blockList;

	/// <summary>
	/// Rows currently shown, rebuilt from blockList[currentIndex]; created by the first reply, so
	/// it exists whenever blockList is non-null.
	/// </summary>
	private List<BlockVO> blockVOs;

	public BlockListMediator () : base ( NAME ,"blockListDialog"){
	}

	protected override void OnDialogCreated ( DialogOpeningRequestVO request ) {
		base.OnDialogCreated ( request );
		BlockList = DialogContentComponent;
		// Handlers below are wired before the first list request, so the dialog is ready for the
		// reply.
		blockProxy = Facade.RetrieveProxy ("BlockListProxy") as BlockListProxy;
		BlockList.Navigation.ButtonSelected += HandleButtonSelected;

		InitListeners ();
		InitUI ();
		// InitUI resets currentIndex to -1 first; this call then sets it to the dialog's open tab
		// before the request goes out.
		UpdateBlockListByIndex (BlockList.currentIndex);
	}

	private void HandleButtonSelected (object sender, ButtonsListNavigation.EventArgs e) {
		int selectedIndex = e.SelectedButtonIndex;
		// Reselecting the current tab does nothing, so no extra request is sent.
		if (currentIndex != selectedIndex) {
			UpdateBlockListByIndex (selectedIndex);
			UpdateBlockListTab ();
		}
	}

	/// <summary>
	/// Records the tab, opens it on the dialog and asks the proxy for the list; the rows themselves
	/// only change when the reply is handled.
	/// </summary>
	private void UpdateBlockListByIndex ( int index ) {

		currentIndex = index;
		BlockList.Open (index);
		UpdateBlockList ();
	}

	public override IList<string> ListNotificationInterests () {
		var notificationList = base.ListNotificationInterests ();
		notificationList.Add ("update_block_list");
		return notificationList;
	}

	public override void HandleNotification (INotification notification) {
		base.HandleNotification (notification);
		switch (notification.Name) {
		case "update_block_list":
			// Replies that arrive while the dialog is closed are ignored and blockList keeps its
			// old value.
			if (DialogOpened) {
				blockList = notification.Body as List<List<BlockResponseVO.Block>>;
				blockVOs = new List<BlockVO>();
			
				List<BlockResponseVO.Block> subBlockList = blockList[currentIndex];
				foreach (BlockResponseVO.Block subBlock in subBlockList) {
					BlockVO blockVO = new BlockVO();
					blockVO.id = subBlock.id;
					blockVO.title = subBlock.name;
					// The row type is the tab number counted from one, so tab 0 gives "1" and tab
					// 1 gives "2".
					blockVO.blockType = (currentIndex + 1).ToString();
					blockVO.desc = subBlock.block_time;
					blockVO.Selected = false;
					blockVOs.Add (blockVO);
				}
				
				BlockList.SetContent (blockVOs);
			}
			break;
		default:
			break;
		}
	}

	#region Init

	private void InitListeners () {
		var handlersTable = new Dictionary<string, EventHandler<ListItem.ItemEventArgs>> ();
		handlersTable ["CheckStateChange"] = HandleCheckMessageButtonClickedHandler;
		handlersTable ["UpdateData"] = UpdateDataHandler;
		BlockList.SetHandlers (handlersTable);
		BlockList.EditButtonPressed += HandleEditButtonClickedHandler;
		BlockList.QuitEditButtonPressed += HandleQuitEditButtonClickedHandler;
		BlockList.DeleteSelectButtonPressed += HandleDeleteSelectedMessageButtonClickedHandler;

	}

	//get different block list ui as different tab give
	private void UpdateBlockListTab () {
		// Selection is cleared before the rows change so no id from the old tab stays selected.
		BlockList.ClearSelectIds ();

		// Before the first "update_block_list" reply there are no lists: the reply fills the tab.
		if (blockList == null) {
			HandleQuitEditButtonClickedHandler (this, EventArgs.Empty);
			return;
		}
		List<BlockResponseVO.Block> subBlockList = blockList [currentIndex];
		
		blockVOs.Clear ();
		foreach (BlockResponseVO.Block subBlock in subBlockList) {
			BlockVO blockVO = new BlockVO ();
			blockVO.id = subBlock.id;
			blockVO.title = subBlock.name;
			blockVO.blockType = (currentIndex + 1).ToString();
			blockVO.desc = subBlock.block_time;
			blockVO.Selected = false;
			blockVOs.Add (blockVO);
		}
		
		
		BlockList.SetContent (blockVOs);
		

		// Every tab switch ends outside edit mode, even when no list is cached yet.
		HandleQuitEditButtonClickedHandler (this, EventArgs.Empty);
	}

	private void InitUI () {
		// IsEditStatus is static, so this mode is shared by every block-list row.
		BlockListItem.IsEditStatus = false;
		currentIndex = -1;
	}

	#endregion

	#region UI Update

	private void HandleCheckMessageButtonClickedHandler ( object sender, ListItem.ItemEventArgs e ) {
		// Clicks on row checkboxes only move the delete count while editing.
		if (BlockList != null && BlockList.blockVOList != null && isEdit) {
			UpdateMessageCountLabel ();
		}
	}

	/// <summary>
	/// Runs for each row through the "UpdateData" handler and marks it selected when its id is
	/// among selectIds, so checkbox state follows the shared id list.
	/// </summary>
	void UpdateDataHandler ( object sender, ListItem.ItemEventArgs args ) {
		var vo = (args.body as BlockVO);
		var sel = BlockList.selectIds;
		bool isMatch = false;
		for (int i = 0; i < sel.Count; i++) {
			if (sel[i] == vo.id) {
				isMatch = true;
				break;
			}
		}
		vo.Selected = isMatch;
	}

	/// <summary>
	/// Entering edit mode starts with an empty selection; the delete button is shown but stays
	/// disabled until a row is checked.
	/// </summary>
	private void HandleEditButtonClickedHandler ( object sender, EventArgs e ) {
		isEdit = true;
		BlockList.ClearSelectIds ();
		UpdateMessageCountLabel ();
		BlockListItem.IsEditStatus = true;
		BlockList.EditButton.gameObject.SetActive (false);
		BlockList.QuitEditButton.gameObject.SetActive (true);
		BlockList.DeleteButton.gameObject.SetActive (true);
		BlockList.DeleteButton.isEnabled = false;
		BlockList.tableView.EnterEditMod ();
		(Dialog as MainDialog).MenuB.LeftAlign = false;
	}

	/// <summary>
	/// Undoes edit mode: clears the selection, hides the delete and quit buttons and brings back
	/// the edit button.
	/// </summary>
	private void HandleQuitEditButtonClickedHandler ( object sender, EventArgs e ) {
		isEdit = false;
		BlockList.ClearSelectIds ();
		UpdateMessageCountLabel ();
		BlockListItem.IsEditStatus = false;
		BlockList.EditButton.gameObject.SetActive (true);
		BlockList.QuitEditButton.gameObject.SetActive (false);
		BlockList.DeleteButton.gameObject.SetActive (false);
		BlockList.tableView.QuitEditMod ();
		(Dialog as MainDialog).MenuB.LeftAlign = false;
	}

	#endregion

	/// <summary>
	/// Takes selected ids from the front of selectIds in order, copying each as a string into uids
	/// and removing its row from blockVOList. For selection [7, 3], uids becomes ["7", "3"] and
	/// both rows leave the list.
	/// </summary>
	private void HandleDeleteSelectedMessageButtonClickedHandler(object sender, EventArgs e)
	{
		int cnt = 0;
		var sel = BlockList.selectIds;
		cnt = sel.Count;
		var deleteVos = new BlockVO[cnt];
		var uids = new string[cnt];
		int i = 0, k = 0;
		while (sel.Count > 0) {
			int selectedID = sel[0];
			uids[k++] = selectedID.ToString();
			for (int j = 0; j < BlockList.blockVOList.Count; j++) {
				var vo = BlockList.blockVOList[j];
				if (vo.id == selectedID) {
					deleteVos[i++] = vo;
					sel.RemoveAt(0);
					BlockList.blockVOList.RemoveAt(j);
					break;
				}
			}
		}

		// Tab 0 unblocks as chat, and every other tab unblocks as mail.
		var blockType = currentIndex == 0 ? BlockListProxy.BlockType.CHAT : BlockListProxy.BlockType.MAIL;
		blockProxy.UnBlockPlayer (blockType, uids, true);
		
		// The selection is empty by now, so the button is disabled and shows a count of 0 while it
		// is active.
		UpdateMessageCountLabel ();
	}


	private void UpdateBlockList() {
		// Asks the proxy for the block list; the reply comes back as "update_block_list" and is
		// handled in HandleNotification.
		blockProxy.GetBlockList ("-1" ,null);
	}

	private void UpdateMessageCountLabel () {
		int selectedNum = BlockList.selectIds.Count;

		// The label only changes while the delete button is active; with 3 rows selected it reads
		// the "common.delete" text followed by " (3)".
		if (BlockList.DeleteButton.gameObject.activeInHierarchy) {
			BlockList.DeleteButton.isEnabled = selectedNum > 0;
			BlockList.DeleteButton.GetComponentInChildren<UILabel>().text = DI18n.T ("common.delete") + " (" + selectedNum + ")";
		}
	}

	private void ShowNoMessageDisplay () {
		// The empty-list label and the table are shown in turn, based on whether blockVOList has
		// any rows.
		BlockList.lblNoMessage.gameObject.SetActive ( BlockList.blockVOList.Count <= 0 );
		BlockList.tableView.Visible = BlockList.blockVOList.Count > 0;
	}
}
