/*
 * Shows a list of event VOs in a TableView whose rows are recycled DummyItemEventEntry cells, and
 * passes row clicks and the check-produce button press on to Action fields set by the caller.
 * Awake hands the table its row-count and cell callbacks, and each SetDummyItemList call replaces
 * the list and reloads. When a cell raises its time-left event, ended events are filtered out and
 * the table reloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static DummyItemProxy;

public class DummyItemEventsPage : MonoBehaviour, IUIPage
{
	public TableView tableView;
	public DummyItemEventEntry ItemTemplate;
	public UIImageButton btnCheckProduce;
	public UILabel lblCheckProduce;

	private List<DummyItemResponseVO.DummyItemEventVO> dummyItemList;

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;

	private object data;

	public object Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public Action checkProduceHandler;
	public Action<DummyItemResponseVO.DummyItemEventVO> clickDummyItemHandler;

	public void Awake()
	{
		tableView.itemForRowAtIndexPath = CellForRowAtIndexPath;
		tableView.numOfRows = NumOfRows;
	}

	public void Start ()
	{
	}

	public void Open()                                                                      
    {
	}

	public void Close()
	{
	}

	public void SetDummyItemList(List<DummyItemResponseVO.DummyItemEventVO> dummyItemList)
	{
		this.dummyItemList = dummyItemList;

		tableView.ReloadData();
	}

	private IListItem CellForRowAtIndexPath(TableView tableView, int index)
	{

		var view = tableView.DequeueReusableItem(DummyItemEventEntry.TypeName) as DummyItemEventEntry;

		// Handlers are attached only when a cell is first created, so a reused cell keeps its
		// subscriptions without gaining duplicates.
		if(view == null)
		{
			view = tableView.CreatNewItem(ItemTemplate) as DummyItemEventEntry;
			view.ClickItemHandler += OnClickItem;
			view.TimeLeftHandler += HandleTimeLeftHandler;
		}

		view.SetData(dummyItemList[index]);

		return view;
	}

	private void OnClickItem(object sender, ListItem.ItemEventArgs args)
	{
		var item = args.body as DummyItemResponseVO.DummyItemEventVO;

		if(clickDummyItemHandler != null)
		{
			clickDummyItemHandler(item);
		}
	}

	void HandleTimeLeftHandler (object sender, EventArgs e)
	{
		// Keeps events whose end_at is still after server time, plus those with both times zero;
		// with end_at 100 and server time 100 the event is dropped.
		dummyItemList = dummyItemList.FindAll(item =>
			(item.end_at - ApplicationVO.CurrentServerTime) > 0 || 
			(item.end_at == 0 && item.begin_at == 0)
			);
		
		tableView.ReloadData();
	}

	/// <summary>
	/// Yields 0 until a list has been set, so a reload before then shows no rows.
	/// </summary>
	private int NumOfRows(TableView tableView)
	{
		if(dummyItemList != null)
		{
			return dummyItemList.Count;
		}
		
		return 0;
	}

	public void OnCheckProduce()
	{
		if(checkProduceHandler != null)
		{
			checkProduceHandler();
		}
	}
}
