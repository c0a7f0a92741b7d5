/*
 * Dialog content listing blocked entries in two tabs, chat and mail, with an edit mode for
 * selecting rows to delete. Awake builds the tabs and connects the table view's row, count and
 * selection callbacks to blockVOList and selectIds. SetContent swaps in a new list and shows
 * either the table or a no-blocks message. Open adds the Edit and Cancel buttons to the main
 * dialog's menu, and Close removes and destroys them. The edit, cancel and delete events leave the
 * actual work to subscribers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
public class BlockListDialog : DialogContent {
	public UIImageButton EditButton;
	public UIImageButton QuitEditButton;

	public UILabel lblNoMessage;
	public GameObject group;
	public GameObject bg;
	public TableView tableView;
	public ButtonsListNavigation Navigation;
	/// <summary>
	/// Stays -1 until Open(int) records a tab. SetContent treats any value other than 0 as the mail
	/// tab.
	/// </summary>
	public int currentIndex = -1;

	//列表cell
	public BlockListItem blockListItemTemplate;
	public TableViewItemMore blockListItemMoreTemplate;

	public UILabel lblMessageNum;

	public UIImageButton DeleteButton;

	public UILabel lblEdit;
	public UILabel lblQuitEditButton;

	public List<int> selectIds;
	public List<BlockVO> blockVOList;

	public event EventHandler EditButtonPressed;
	public event EventHandler QuitEditButtonPressed;
	public event EventHandler<System.EventArgs> DeleteSelectButtonPressed;

	#region data init
	/// <summary>
	/// Arrives through Data. Open casts Data to this struct, so Data must hold one.
	/// </summary>
	public struct DialogContentParams {
		public Action GoBackCallback;
		public int TabPanelDefaultPage;
	}
	#endregion

	public override void Awake(){
		base.Awake ();

		if (Application.isPlaying) {
			Navigation.Width = 612f;

			DeleteButton.GetComponentInChildren<UILabel> ().text = 
				PrivetorUtilities.DI18n.T ("common.delete");

			selectIds = new List<int> ();
			blockVOList = new List<BlockVO> ();

			ArrayList pages = new ArrayList ();
			pages.Add (PrivetorUtilities.DI18n.T ("chat.title"));
			pages.Add (PrivetorUtilities.DI18n.T ("dialogs.title.mail"));

			// Tab ids are the indices as strings: "0" for chat and "1" for mail.
			for (int i = 0; i < pages.Count; i++) {
				Navigation.AddPageAt( i, i.ToString (), pages [i].ToString (), null);
			}			

			lblNoMessage.text = string.Empty;

		
			tableView.itemForRowAtIndexPath = CellOfMessageList;
			tableView.numOfRows = GetTotalNum;
			//选中
			tableView.selectRow = SelectRow; 
			//取消选中
			tableView.deselectRow = DeSelectRow; 

			QuitEditButton.gameObject.SetActive (false);
			DeleteButton.gameObject.SetActive (false);
			lblMessageNum.gameObject.SetActive (false);

		}
	}

	public new void Start () {
		base.Start ();
		lblEdit.text = PrivetorUtilities.DI18n.T ("common.edit");
		lblQuitEditButton.text = PrivetorUtilities.DI18n.T ("common.cancel");
	}

	public override void Close()
	{
		base.Close();
		var mDlg = Dialog as MainDialog;

		mDlg.MenuB.RemoveButton(EditButton.gameObject, destroy: true);
		mDlg.MenuB.RemoveButton(QuitEditButton.gameObject, destroy: true);
	}

	public override void Open()
	{
		base.Open();

		var mDlg = Dialog as MainDialog;
		mDlg.HasGoBackButton = true;
		mDlg.HasRubiesButton = false;

		var parameters = (DialogContentParams)Data;
		System.EventHandler onGoBackClick = null;
		// The handler unsubscribes itself before calling GoBackCallback, so each Open gets one
		// callback.
		onGoBackClick = (sender, e) =>
		{
			mDlg.GoBack -= onGoBackClick;	
			parameters.GoBackCallback();
		};
		mDlg.GoBack += onGoBackClick;

		mDlg.MenuB.AddButton(EditButton.gameObject);
		mDlg.MenuB.AddButton(QuitEditButton.gameObject);

		Open (parameters.TabPanelDefaultPage);
	}

	public void SetContent(List<BlockVO> blockVOList){
		this.blockVOList = blockVOList;

		// An empty list hides the table and shows a message that fills the blockType placeholder
		// with the current tab's name.
		if (blockVOList.Count <= 0) {
			var m = new Dictionary<string, object>();
			if(currentIndex == 0) {
				m["blockType"] = PrivetorUtilities.DI18n.T("chat.title");
			} else {
				m["blockType"] = PrivetorUtilities.DI18n.T("dialogs.title.mail");
			}
			lblNoMessage.text = PrivetorUtilities.DI18n.T("dialogs.blocklist.noblocktip", m);

			lblNoMessage.gameObject.SetActive(true);
			tableView.Visible = false;
		} else {
			lblNoMessage.gameObject.SetActive(false);
			tableView.Visible = true;
			tableView.ReloadData();
		}
	}

	public void Open(int index){
		Navigation.OpenPageAt (index, null);
		currentIndex = index;
	}

	public void ClearSelectIds(){
		selectIds.Clear ();
	}

	private void OnEditButtonPressed() {
		if (EditButtonPressed != null) {
			EditButtonPressed (this, System.EventArgs.Empty);
		}
	}

	private void OnQuitEditButtonPressed() {
		QuitEditButtonPressed (this, System.EventArgs.Empty);
	}

	public void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handler) {
		tableView.SetHandlers (handler);
	}

	/// <summary>
	/// Delete is raised only while at least one row is selected.
	/// </summary>
	private void OnDeleteSelectButtonPressed() {
		if (selectIds.Count > 0) {
			DeleteSelectButtonPressed (this, System.EventArgs.Empty);
		}
	}

	/// <summary>
	/// Rows are tracked by VO id rather than by index, and an id is added only once.
	/// </summary>
	private void SelectRow(TableView tableView, int index){
		var vo = blockVOList [index];
		if (!(selectIds.IndexOf (vo.id) >= 0)) {
			selectIds.Add (vo.id);
		}
	}

	private void DeSelectRow(TableView tableView, int index){
		var vo = blockVOList [index];
		selectIds.Remove (vo.id);
	}

	/// <summary>
	/// An index inside blockVOList gets a recycled or new BlockListItem bound to that VO. Any other
	/// index gets a load-more cell reset to Normal.
	/// </summary>
	private ListItem CellOfMessageList(TableView tableView, int index){
		if (index < blockVOList.Count) {
			var item = tableView.DequeueReusableItem (BlockListItem.TypeName) as BlockListItem;
			
			if (item == null) {
				item = tableView.CreatNewItem (blockListItemTemplate) as BlockListItem;
				// Handlers are attached only when a cell is first created; recycled cells keep
				// theirs.
				item.SetHandlers(tableView.eventHandlers);
			} 
			item.Data = blockVOList[index];

			return item;
		} else {
			var item = tableView.DequeueReusableItem (TableViewItemMore.TypeName) as TableViewItemMore;
			if (item == null) {
				item = tableView.CreatNewItem (blockListItemMoreTemplate) as TableViewItemMore;
				item.loadMoreLabel.color = new Color (0.3137255f, 0.1882353f, 0.105882354f);
			}
			item.state = TableViewItemMore.State.Normal;
			return item;
		}
	}

	private int GetTotalNum(TableView tableView){
		// A null list counts as zero rows.
		if (blockVOList == null) {
			return 0;
		}
		return blockVOList.Count;
	}
}
