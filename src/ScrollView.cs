/*
 * Wraps a UIDraggablePanel so that a panel of items can be scrolled, and adds helpers for adding
 * items, fixing the scroll bounds and jumping to either end. Awake finds or builds the drag panel,
 * its clipped UIPanel and a content collider. AddItem and Start then recompute the bounds.
 * UpdateBounds pads short content so it fills at least the visible height. Update runs every
 * frame: it keeps the content collider on the clip region's top or left edge, and it zeroes the
 * drag scale while scrolling is switched off. SimpleBufferList drives a TableView from its
 * listBuffer: each change edits the buffer first and then tells the table which row to insert or
 * delete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 基于UIDragablePanel的ScrollView，实现了一些常用的滑动操作函数
/// </summary>
public class ScrollView : UIPanel
{
	/// <summary>
	/// 滑动排列的方向
	/// </summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}
	public UIDraggablePanel dragPanel;
	public Arrangement arrangement = Arrangement.Vertical;
	/// <summary>
	/// 内容的位置，初始化为原点，当方向为vertical时，他的y会跟随ClipRegion，当排列方式为horizontal时，他的x会跟随ClipRegion，z保持content原有的z
	/// </summary>
	private Vector3 contentPosition = Vector3.zero;
	/// <summary>
	/// /用的viewport
	/// </summary>
	protected UIPanel panel;
	protected Vector3 originDragScale;
/// <summary>
/// 实际使用的content
/// </summary>
	public UIDragPanelContents content;
	/// <summary>
	/// 滑动事件
	/// </summary>
	public event EventHandler<EventArgs> ScrollHadler {
		// Handlers are attached straight to dragPanel.movingHandler, so dragPanel must already be
		// set (Awake sets it) before anyone subscribes.
		add {
			dragPanel.movingHandler += value;
		}
		remove {
			dragPanel.movingHandler -= value;
		}
	}
	public bool Scrollable = true;
	/// <summary>
	/// Static, so one value is shared by every ScrollView; scrolling needs both this and the
	/// instance's Scrollable to be true.
	/// </summary>
	public static bool GlobalScrollable = true;

	private bool _initialized = false;

	protected virtual void Awake ()
	{
		_initialized = true;
		if (dragPanel == null) {
			if (gameObject.GetComponentInChildren<UIDraggablePanel> () != null) {
				dragPanel = gameObject.GetComponentInChildren<UIDraggablePanel> ();
			} else {
				GameObject dpanelObj = new GameObject ();
				dragPanel = dpanelObj.AddComponent<UIDraggablePanel> ();
				dpanelObj.transform.parent = gameObject.transform;
				dpanelObj.transform.localPosition = Vector3.zero;
				dpanelObj.transform.localScale = Vector3.one;
				dpanelObj.name = "DragablePanel";
			}
			//和OrthoCamera配合时不能用Advanced
			dragPanel.GetComponent<UIPanel> ().clipping = UIDrawCall.Clipping.HardClip;
			// clipRange holds center x, center y, width and height. A 640x800 region centered on
			// (320,-400) spans x 0..640 and y -800..0, so its top-left corner is the panel origin.
			dragPanel.GetComponent<UIPanel> ().clipRange = new Vector4 (320f, -400f, 640f, 800f);
			// Allows dragging on the vertical axis only.
			dragPanel.scale.Set (0f, 1f, 0f);
		}
		panel = dragPanel.gameObject.GetComponent<UIPanel> ();
		if (content == null) {
			GameObject contentObj = new GameObject ();
			content = contentObj.AddComponent<UIDragPanelContents> ();
			BoxCollider box = contentObj.AddComponent<BoxCollider> ();
			contentObj.transform.parent = panel.gameObject.transform;
			contentObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			contentObj.transform.localScale = new Vector3 (1f, 1f, 1f);
			contentObj.name = "DragPanelContents";
			//图片控件自己严格的boundingbox来确定碰撞区域时会出问题,在uv很大的情况下会报出unity错误的log，导致area计算异常，点击事件可能会响应有问题
			box.center = new Vector3 (panel.clipRange.x, panel.clipRange.y, 1f);
			box.size = new Vector3 (panel.clipRange.z, panel.clipRange.w, 1f);
		}
		// Puts the vertical scrollbar at the clip's right edge, keeping its z, and stretches its
		// background to the clip height. For example, with width 640 and a foreground 10 wide, the
		// bar sits at x 630.
		if (dragPanel.verticalScrollBar != null) {
			var foreGroundWidth = dragPanel.verticalScrollBar.foreground.gameObject.transform.localScale.x;
			float width = dragPanel.GetComponent<UIPanel> ().clipRange.z;
			float height = dragPanel.verticalScrollBar.gameObject.transform.localPosition.z;
			dragPanel.verticalScrollBar.gameObject.transform.localPosition = new Vector3 (width - foreGroundWidth, 0, height);
			var backScale = dragPanel.verticalScrollBar.background.gameObject.transform.localScale;
			backScale.Set (backScale.x, dragPanel.GetComponent<UIPanel> ().clipRange.w, backScale.z);
			dragPanel.verticalScrollBar.background.gameObject.transform.localScale = backScale;
		}
		// Saved after the axis setup above; UpdateScrollable restores this value when scrolling is
		// switched back on.
		originDragScale = dragPanel.scale;
	}

	public bool Initialized { get { return _initialized; } }

	protected virtual void Start ()
	{
		base.Start ();
		// The bounds and scrollbars are only worked out here if items were already parented before
		// Start.
		if (dragPanel.transform.childCount > 0) {
			dragPanel.UpdateScrollbars (true);
			UpdateBounds ();
			//不显示scrollbar前面的箭头
			if (dragPanel.verticalScrollBar != null) {
				dragPanel.verticalScrollBar.alpha = 0;
			}
		}
		
	}


	/// <summary>
	/// Adds to item in the center of the scrollView. you should never call this method before set Arrangement.
	/// 保留item的相对位置属性，会将item直接加到scrollView的正中间，可以自己计算相对位置，也可以做一个container套在外面,防止相对位置被修改
	/// </summary>
	/// <param name="obj">Object.</param>
	public virtual void AddItem (GameObject obj)
	{
		// Setting transform.parent keeps the world transform, which would change the local values.
		// Saving and restoring them keeps the item's coordinates relative to the drag panel.
		Vector3 pos = obj.transform.localPosition;
		Vector3 scale = obj.transform.localScale;
		//重新计算边界
		obj.transform.parent = dragPanel.gameObject.transform;
		obj.transform.localPosition = pos;
		obj.transform.localScale = scale;
		
		dragPanel.UpdateScrollbars (true);
		//不显示scrollbar前面的箭头
		if (dragPanel.verticalScrollBar != null) {
			dragPanel.verticalScrollBar.alpha = 0;
		}
		UpdateBounds ();
	}

	/// <summary>
	/// 更新可滑动范围,如果内容过少，可滑动范围设为可视区域的高度
	/// </summary>
	public virtual void UpdateBounds ()
	{
		// Does nothing if this object or any ancestor is inactive; the bounds are left as they
		// were.
		for (Transform t = transform; t != null; t = t.parent) {
			if (!t.gameObject.activeSelf)
				return;
		}
		dragPanel.customizeBounds = false;
		dragPanel.UpdateScrollbars (true);

		// For example, with a clip height of 800 and content 300 tall, the bounds become a box 800
		// tall centered at y -400. That spans 0..-800, which matches the clip's top-left origin
		// and stops short content from being dragged loose. The width and x center are kept.
		if (dragPanel.transform.childCount == 0 || dragPanel.bounds.size.y < panel.clipRange.w) {
			dragPanel.bounds = new Bounds (
				new Vector3 (dragPanel.bounds.center.x, -panel.clipRange.w / 2f, 0),
				new Vector3 (dragPanel.bounds.size.x, panel.clipRange.w, 0)
			);
		}
	}

	/// <summary>
	/// 将位置置为原点
	/// </summary>
	public virtual void ResetPosition ()
	{
		if (dragPanel != null) {
			dragPanel.ResetPosition ();
		}
	}

	/// <summary>
	/// 滚动到最上方
	/// </summary>
	public virtual void MoveToTop ()
	{
		UIPanel panel = dragPanel.gameObject.GetComponent<UIPanel> ();
		dragPanel.UpdateScrollbars (true);

		// The clip's top edge (center y plus half height) minus the content's top. Moving by this
		// lines up the two tops, and RestrictWithinBounds then snaps the result into the allowed
		// range.
		float offset = ((panel.clipRange.y + panel.clipRange.w / 2f) - dragPanel.bounds.max.y);

		dragPanel.MoveRelative (new Vector3 (0, offset, 0));
		dragPanel.RestrictWithinBounds (true);
	}

	/// <summary>
	/// 滚动到最下方
	/// </summary>
	public virtual void MoveToBottom ()
	{
		UIPanel panel = dragPanel.gameObject.GetComponent<UIPanel> ();
		dragPanel.UpdateScrollbars (true);
		//屏幕最下方的点
		float downY = panel.clipRange.y;
		//当前物体最下方的点
		float dragDownY = dragPanel.bounds.min.y + panel.clipRange.w / 2f;
		//不需要滚动
		if (dragPanel.bounds.size.y <= panel.clipRange.w)
			return;
		// dragDownY minus downY equals the content bottom minus the clip bottom. For example, with
		// clip center -400, height 800 and bounds min -1500, that is -1100 - (-400) = -700, so the
		// content moves up by 700 and its bottom lands on the clip bottom at -800.
		dragPanel.MoveRelative (new Vector3 (0, -(dragDownY - downY), 0));
		dragPanel.RestrictWithinBounds (true);
		panel.Refresh ();
	}


	/// <summary>
	/// Both the per-instance flag and the static GlobalScrollable must be true.
	/// </summary>
	protected bool FinalScrollable {
		get {
			return (Scrollable && GlobalScrollable);
		}
	}
	private void UpdateScrollable ()
	{
		if (!FinalScrollable) {
			dragPanel.scale = new Vector3 (0, 0, 0);
		} else {
			dragPanel.scale = originDragScale;
		}
	}

	/// <summary>
	/// Returns the scroll progress on each axis, from 0 to 1, as the clip edge's distance from the
	/// origin divided by how far the content overflows the clip. For example, a clip top at -300
	/// gives 300; with content 1400 tall and a clip 800 tall, 300 / 600 = 0.5. An axis whose
	/// content fits reports 0.
	/// </summary>
	public Vector2 ScrollPosition ()
	{
		UIPanel panel = dragPanel.gameObject.GetComponent<UIPanel> ();
		Vector2 target;
		target = new Vector2 ();
		Vector2 validPos = new Vector2 (panel.clipRange.x - panel.clipRange.z / 2f, 
		                                   -(panel.clipRange.y + panel.clipRange.w / 2f));
		if (dragPanel.bounds.size.x - panel.clipRange.z <= 0)
			target.x = 0;
		else
			target.x = Mathf.Clamp01 (validPos.x / (dragPanel.bounds.size.x - panel.clipRange.z));
		if (dragPanel.bounds.size.y - panel.clipRange.w <= 0)
			target.y = 0;
		else
			target.y = Mathf.Clamp01 (validPos.y / (dragPanel.bounds.size.y - panel.clipRange.w));
		return target;
	}
	/// <summary>
	/// 是否到达滑动底部，这里都用百分比来约定。
	/// </summary>
	public bool IsOnTheBottom ()
	{
		// Content that fits inside the clip counts as the bottom. Otherwise Mathf.Approximately
		// lets tiny float error still count as reaching 1.
		return (dragPanel.bounds.size.y <= panel.clipRange.w || Mathf.Approximately (ScrollPosition ().y, 1f));
	}

	public virtual void Update ()
	{
		// The scale is forced to zero every frame while scrolling is off, so code that restores
		// the scale elsewhere is overridden until the flags allow scrolling again.
		if (!FinalScrollable) {
			dragPanel.scale.y = 0f;
			dragPanel.scale.x = 0f;
			return;
		}
		// The vertical case sets only the y scale and leaves x as configured. The horizontal case
		// sets x and clears y. contentPosition is zero at start, so the axis that is not updated
		// stays at 0.
		if (arrangement == Arrangement.Vertical) {
			dragPanel.scale.y = 1;
			UIPanel panel = dragPanel.GetComponent<UIPanel> ();
			contentPosition.y = panel.clipRange.y + panel.clipRange.w / 2f;
			contentPosition.z = content.transform.localPosition.z;
			content.transform.localPosition = contentPosition;
		} else {
			dragPanel.scale.x = 1;
			dragPanel.scale.y = 0;
			UIPanel panel = dragPanel.GetComponent<UIPanel> ();
			contentPosition.x = panel.clipRange.x - panel.clipRange.z / 2f;
			contentPosition.z = content.transform.localPosition.z;
			content.transform.localPosition = contentPosition;
		}
	}
}

/// <summary>
/// A TableView whose row count, row heights and row items all come from listBuffer, one ListContent
/// per row.
/// </summary>
public class SimpleBufferList : TableView
{
	public List<ListContent> listBuffer = new List<ListContent> ();

	protected override void Awake ()
	{
		base.Awake ();
		// The callbacks are installed after base.Awake so that the table reads from this list.
		this.itemForRowAtIndexPath = this.ItemForRowAtIndexPathCallback;
		this.heightForRowAtIndexPath = this.HeightForRowAtIndexPathCallback;
		this.numOfRows = this.NumOfRowsCallback;
	}

	protected IListItem ItemForRowAtIndexPathCallback (TableView tableView, int index)
	{
		ListContent data = this.listBuffer [index];
		IListItem item_template = data.itemTemplate;
		// Items are recycled by template Type. Handlers are only set on newly created items, since
		// a recycled item keeps the ones it got at creation. listContent and Data are reassigned
		// on every call.
		IListItem item = tableView.DequeueReusableItem (item_template.Type);
		if (item == null) {
			item = tableView.CreatNewItem (item_template);
			item.SetHandlers (data.Handlers);
		}
		item.listContent = data;
		item.Data = data.Data;
		return item;
	}

	protected float HeightForRowAtIndexPathCallback (TableView tableView, int index)
	{
		ListContent data = this.listBuffer [index];
		// The row height is the y of the ListContent's Size.
		return data.Size.y;
	}

	protected int NumOfRowsCallback (TableView tableView)
	{
		return this.listBuffer.Count;
	}

	public void AddData (ListContent listContent)
	{
		this.InsertData (this.DataCount, listContent);
	}

	public void InsertData (int index, ListContent listContent)
	{
		// The buffer is changed before the table is told, so the row callbacks already see the new
		// count and contents.
		this.listBuffer.Insert (index, listContent);
		this.InsertRows (new List<int> { index });
	}

	public void RemoveItemAt (int index)
	{
		this.listBuffer.RemoveAt (index);
		this.DeleteRows (new List<int> { index });
	}

	public void RemoveData (ListContent listContent)
	{
		// IndexOf gives -1 for content that is not in the list, and List.RemoveAt rejects -1 with
		// ArgumentOutOfRangeException.
		int index = this.GetItemDataIndex (listContent);
		this.RemoveItemAt (index);
	}

	public ListContent GetItemDataAt (int index)
	{
		return this.listBuffer [index];
	}

	public int GetItemDataIndex (ListContent listContent)
	{
		return this.listBuffer.IndexOf (listContent);
	}

	public void RemoveAll ()
	{
		listBuffer.Clear ();
		this.RemoveAll (true);
	}


}
