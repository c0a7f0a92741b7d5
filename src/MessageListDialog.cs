/*
 * Runs a three-tab message list for mail, reports and sent items, backed by a paged TableView.
 * Awake sets up the navigation tabs and the table's data-source delegates. OpenPageAt, SetContent
 * and UpdateMessageList then pull pages from MessageProxy into objectList, which the table reads
 * through GetTotalNum and CellOfMessageList. While fewer items are loaded than totalCount, an
 * extra load-more row is added, and clicking it appends the next page. Selected rows put their
 * message ids in selectIds, and the delete and mark-as-read handlers only raise their events when
 * that list is not empty.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class MessageListDialog : MonoBehaviour
{
	public ButtonsListNavigation Navigation;

	public UIImageButton ComposeButton;
	public UIImageButton EditButton;
	public UIImageButton QuitEditButton;
	public UIImageButton DeleteButton;
	public UIImageButton DeleteAllButton;
	public UIImageButton MarkButton;

	public event EventHandler ComposeButtonPressed;
	public event EventHandler EditButtonPressed;
	public event EventHandler QuitEditButtonPressed;
	public event EventHandler<EventArgs> DeleteSelectButtonPressed;
	public event EventHandler<EventArgs> DeleteAllPressed;
	public event EventHandler<EventArgs> MarkAsReadButtonPressed;

	/// <summary>
	/// Creates selectIds and objectList before the table delegates that read them are attached.
	/// Tabs are keyed by their index, so their order must match the 0, 1 and 2 cases in
	/// GenerateContents.
	/// </summary>
	void Awake()
	{
		Navigation.Width = 612;
		Navigation.ButtonSelected += OnNavigationButtonSelected;
		DeleteButton.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.delete");
		MarkButton.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.message-markasread");
		selectIds = new List<long>();

		objectList = new List<object>();
	
		ArrayList titles = new ArrayList();
		titles.Add(PrivetorUtilities.DI18n.T("common.message-mails"));
		titles.Add(PrivetorUtilities.DI18n.T("common.reports"));
		titles.Add(PrivetorUtilities.DI18n.T("dialogs.tab.sent"));
		for (int i = 0; i < titles.Count; i++) {
			Navigation.AddPageAt(i, i.ToString(), titles[i].ToString(), null);
		}
		ComposeButton.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.compose");
		lblNoMessage.text = PrivetorUtilities.DI18n.T("dialogs.message.nomessagetip");

		// The table pulls everything through these delegates: the row count, cells built from
		// objectList, and select or deselect calls that edit selectIds.
		tableView.itemForRowAtIndexPath = CellOfMessageList;
		tableView.numOfRows = GetTotalNum;
		tableView.selectRow = SelectRow;
		tableView.deselectRow = DeSelectRow;
		QuitEditButton.gameObject.SetActive (false);
		DeleteButton.gameObject.SetActive (false);
		DeleteAllButton.gameObject.SetActive (true);
		MarkButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The last page requested. LoadMoreMail recomputes it from the loaded count, and
	/// UpdateMessageCountAndPageWhenDelete re-reads this page.
	/// </summary>
	private int currentPage = 1;

	public void ClearSelectIds(){
		selectIds.Clear ();
	}
	
	private void Start()
	{
		lblEdit.text = PrivetorUtilities.DI18n.T ("common.edit");
		lblQuitEditButton.text = PrivetorUtilities.DI18n.T ("common.cancel");
	}

	private void OnEditButtonPressed()
	{

		if(EditButtonPressed != null)
			EditButtonPressed(this, EventArgs.Empty);
	}

	private void OnQuitEditButtonPressed()
	{
		QuitEditButtonPressed(this, EventArgs.Empty);
	}
	
	private void OnComposeButtonPressed()
	{
		ComposeButtonPressed(this, EventArgs.Empty);
	}

	public void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handler) 
	{
		tableView.SetHandlers(handler);
	}

	private void OnDeleteSelectButtonPressed()
	{
		// With no row selected, the press does nothing.
		if(selectIds.Count > 0){
			DeleteSelectButtonPressed(this, EventArgs.Empty);
		}
	}

	public UILabel lblNoMessage;
	public UILabel lblMessageNum;
	private void OnDeleteAllPressed()
	{
		DeleteAllPressed(this, EventArgs.Empty);
	}

	private void OnMarkAsReadButtonPressed()
	{
		if(selectIds.Count > 0){
			MarkAsReadButtonPressed(this, EventArgs.Empty);
		}
	}
	public MessageListItem messageListItemTemplate;
	public TableViewItemMore messageListItemMoreTemplate;
	public TableView tableView;

	// All the data for rendering data as cells
	public ArrayList contents;	
	public List<object> objectList;

	/// <summary>
	/// Total messages for the current tab, refreshed from every proxy result in GenerateContents
	/// and compared with objectList.Count to decide whether a load-more row exists.
	/// </summary>
	private int totalCount;

	void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
	{
		Navigation.OpenPageAt(args.SelectedButtonIndex);
	}
	public List<long> selectIds;
	public UILabel lblEdit;
	public UILabel lblQuitEditButton;
	/// <summary>
	/// The id is added only if it is not already present, so selecting the same row again leaves no
	/// duplicates.
	/// </summary>
	private void SelectRow(TableView tableView, int index){
		MessageVO item = objectList [index] as MessageVO;

		if (selectIds.IndexOf (item.id) < 0) {
			selectIds.Add (item.id);		
		}
	}

	/// <summary>
	/// Removes the first matching id; an id that is not in the list leaves it unchanged.
	/// </summary>
	private void DeSelectRow(TableView tableView, int index){
		MessageVO item = objectList [index] as MessageVO;
		selectIds.Remove(item.id);
	}


	/// <summary>
	/// Indexes below objectList.Count get a message cell, reused from the table's pool when
	/// possible, and only a newly created cell is given the table's handlers. The one index past
	/// the data gets the load-more cell, whose click handler and label colour are also set only at
	/// creation; its state is reset to Normal on every reuse.
	/// </summary>
	private ListItem CellOfMessageList(TableView tableView, int index)
	{
		if (index < objectList.Count) {
			MessageListItem cell = tableView.DequeueReusableItem (MessageListItem.TypeName) as MessageListItem;
			if (cell == null) {
			cell = tableView.CreatNewItem (messageListItemTemplate) as MessageListItem;
			cell.SetHandlers (tableView.eventHandlers);
			}
			cell.Data = objectList [index];

			return cell;
		
		}else {
			TableViewItemMore cell_more = tableView.DequeueReusableItem (TableViewItemMore.TypeName) as TableViewItemMore;
			if (cell_more == null) {
				cell_more = tableView.CreatNewItem (messageListItemMoreTemplate) as TableViewItemMore;
				cell_more.clickItemHandler += OnListEndHandler;
				cell_more.loadMoreLabel.color = new Color(80/255f,48/255f,27/255f);
			}
			cell_more.state = TableViewItemMore.State.Normal;
			return cell_more;
		}
	}

	/// <summary>
	/// Adds one row for load-more only when more remain and at least one item is loaded. For
	/// example, 10 loaded of 25 gives 11 rows, 25 of 25 gives 25, and 0 loaded gives 0 even when
	/// totalCount is positive.
	/// </summary>
	private int GetTotalNum(TableView tableView)
	{		
		if (objectList == null) {
			return 0;		
		}else {
			if (objectList.Count < totalCount && objectList.Count != 0) {
				return objectList.Count + 1;
			}else {
				return objectList.Count;
			}
		}
	}

	private void OnListEndHandler(object sender, System.EventArgs e){
		LoadMoreMail ();
	}

	/// <summary>
	/// Divides the loaded count by 10, rounds up and requests the next page. With 20 loaded,
	/// ceil(2.0) is 2, so page 3 is fetched and appended; 15 loaded gives ceil(1.5), which is 2, so
	/// page 3 as well.
	/// </summary>
	private void LoadMoreMail(){
		if (objectList.Count < totalCount) {
			currentPage = Mathf.CeilToInt(objectList.Count / 10f);
			UpdateMessageList(currentPage = currentPage + 1);

		}
	}

	/// <summary>
	/// Clamps a negative index to 0 and restarts the tab at page 1 with an empty list. Unlike
	/// OpenPageAt, it does not switch the navigation page.
	/// </summary>
	public void SetContent(int index)
	{
		index = index < 0 ? 0 : index;
		objectList.Clear();
		tableView.ResetPosition();
		currentPage = 1;
		currentIndex = index;
		UpdateMessageList (currentPage);

	}

	/**
	 * delTotal 删除的数量
	 * type      对应邮箱中的可删除项，type :0 ,1 ,2--->邮件 ，战报 ,发件箱
	 * **/
	public void UpdateMessageCountAndPageWhenDelete(int type, int delTotal = 1)
	{
		totalCount -= delTotal;
		if (objectList.Count < totalCount) {
			objectList.Clear();
			string tableName;
			switch(type){
				case 0:tableName = "Message";break;
				case 1:tableName = "Report";break;
				case 2:tableName = "Sent";break;
				default:tableName="Message";break;
			}

			Hashtable ht = MessageProxy.GetInstance().SelectTotalMessageByTypeAndPage(tableName, currentPage);
			totalCount = (int)ht["totalCount"];
			ArrayList contentList = (ArrayList)ht["contentList"];
			objectList.AddRange(new List<object> (contentList.ToArray ()));
		}
	}

	// Update message content view with the given page
	public void UpdateMessageList(int page){
		Hashtable ht =  GenerateContents (currentIndex, page);
		ArrayList contentList = (ArrayList)ht ["contentList"];
		objectList.AddRange(new List<object> (contentList.ToArray ()));

		if (objectList.Count <= 0) {
			lblNoMessage.gameObject.SetActive(true);
			tableView.Visible = false;
			DeleteAllButton.isEnabled = false;
		}else {
			lblNoMessage.gameObject.SetActive(false);
			DeleteAllButton.isEnabled = true;
			tableView.Visible = true;
			tableView.ReloadData ();
		}
	}

	/// <summary>
	/// Any index outside 0 to 2, including the default -1, reads the Message table. Setting
	/// totalCount is a side effect that GetTotalNum and LoadMoreMail depend on.
	/// </summary>
	private Hashtable GenerateContents(int navigationIndex = -1, int page = 1)
	{
		Hashtable result;
		switch (navigationIndex) {
		case 0:
			result = MessageProxy.GetInstance ().SelectMessageByType("Message", page);
			break;
		case 1:
			result = MessageProxy.GetInstance().SelectMessageByType("Report", page);
			break;
		case 2:
			result = MessageProxy.GetInstance().SelectMessageByType("Sent", page);
			break;
		default:
			result = MessageProxy.GetInstance ().SelectMessageByType("Message", page);
			break;
		}
		totalCount = (int)result ["totalCount"];
		return result;
	}
	// Refresh message list window
	public void SetContent(bool isInit = false)
	{
		if(isInit) OpenPageAt(currentIndex);
		else OpenPageAt(currentIndex, null, 1, true);
	}

	/// <summary>
	/// Both hashtable entries must be boxed ints; a missing key makes the unboxing cast fail.
	/// </summary>
	public void SetContent(Hashtable argsHash)
	{
		int indexHash = (int)argsHash["currentIndex"];
		int viewPage = (int)argsHash["viewPage"];
		OpenPageAt(indexHash, null, viewPage);
	}
	public int currentIndex = -1;
	/// <summary>
	/// Opens the page at the specified index, mesasges
	/// </summary>
	/// <param name="index">Index. When Navigation.headers is empty string, index have no effect.</param>
	public void OpenPageAt(int index, object data = null, int page = 1, bool noApped=false)
	{
		index = index < 0 ? 0 : index;
		Navigation.OpenPageAt(index, data);
		contents = (ArrayList)GenerateContents(index, page)["contentList"];
		if(noApped || currentIndex != index)
		{
			objectList.Clear();			
		}
		objectList.AddRange (new List<object> (contents.ToArray ()));


		if (objectList.Count <= 0) {
			lblNoMessage.gameObject.SetActive(true);
			tableView.Visible = false;
		} else {
			lblNoMessage.gameObject.SetActive(false);
			tableView.Visible = true;
			tableView.ReloadData();
		}
		if(currentIndex != index){
			currentIndex = index;
		}
	}
}
