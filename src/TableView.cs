using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll view whose rows come from a data source: numOfRows gives the row count,
/// heightForRowAtIndexPath the size of each row along the scroll axis (cellHeight when unset) and
/// itemForRowAtIndexPath the row view, which the source takes from DequeueReusableItem or makes
/// with CreatNewItem. Rows are laid end to end from the top (vertical) or the left (horizontal).
/// Only the rows inside the clip area exist; a row that leaves it is hidden and kept for reuse
/// under its Type.
/// </summary>
public class TableView : ScrollView
{
	public delegate IListItem GetItem(TableView tableView, int index);
	public delegate int NumOfRows(TableView tableView);
	public delegate float ItemHeight(TableView tableView, int index);
	public delegate void RowSelection(TableView tableView, int index);
	public delegate float TotalHeight();

	public GetItem itemForRowAtIndexPath;
	public NumOfRows numOfRows;
	public ItemHeight heightForRowAtIndexPath;
	public RowSelection selectRow;
	public RowSelection deselectRow;
	/// <summary>
	/// Scroll length of the content when set; otherwise the sum of the row sizes.
	/// </summary>
	public TotalHeight GetTotalHeight;
	public Action onTableViewDragBegin;
	public Action onTableViewDragFinished;
	/// <summary>
	/// Raised when a Focus has brought its row into place.
	/// </summary>
	public Action onMoveFinished;
	/// <summary>
	/// Raised when the content comes to rest after a drag.
	/// </summary>
	public SpringPanel.OnFinished onFinished;
	public float cellHeight = 100f;
	public Dictionary<string, EventHandler<ListItem.ItemEventArgs>> eventHandlers;

	private readonly SortedDictionary<int, IListItem> rows = new SortedDictionary<int, IListItem>();
	private readonly Dictionary<string, Stack<IListItem>> reusable = new Dictionary<string, Stack<IListItem>>();
	private readonly List<float> rowStarts = new List<float>();
	private readonly List<float> rowSizes = new List<float>();
	private int dataCount;
	private bool editing;

	private bool ownMove;
	private bool dragging;
	private Vector3 lastPanelPosition;

	private bool focusing;
	private float focusElapsed;
	private float focusDuration;
	private Vector3 focusFrom;
	private Vector3 focusTo;

	protected override void Awake()
	{
		base.Awake();
		dragPanel.movingHandler += OnPanelMoved;
	}

	/// <summary>
	/// A table first shown loads its rows from the data source it has by then (a page built hidden
	/// and shown later, a source given after the owner's first reload).
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (numOfRows != null && itemForRowAtIndexPath != null && rows.Count == 0)
		{
			ReloadData();
		}
	}

	private bool Vertical
	{
		get { return arrangement == Arrangement.Vertical; }
	}

	public int DataCount
	{
		get { return dataCount; }
	}

	public bool IsEmpty
	{
		get { return dataCount == 0; }
	}

	public bool IsEditMod()
	{
		return editing;
	}

	public bool Visible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	/// <summary>
	/// The rows on show, in row order.
	/// </summary>
	public List<IListItem> VisibleItems
	{
		get { return new List<IListItem>(rows.Values); }
	}

	public IListItem CellForRowAtIndexPath(int index)
	{
		IListItem item;
		return rows.TryGetValue(index, out item) ? item : null;
	}

	public void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
	{
		eventHandlers = handlers;
	}

	/// <summary>
	/// A hidden row of this type to fill again, or null when there is none (rows of no type, as the
	/// quest rows, are one kind).
	/// </summary>
	public IListItem DequeueReusableItem(string type)
	{
		Stack<IListItem> stack;
		if (reusable.TryGetValue(type ?? string.Empty, out stack))
		{
			while (stack.Count > 0)
			{
				IListItem item = stack.Pop();
				if ((item as Component) != null)
				{
					// Shown again before the data source fills it, as a new row is.
					item.Visible = true;
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A new row copied from the template, placed in the table's content with the template's local
	/// position and scale.
	/// </summary>
	public IListItem CreatNewItem(IListItem template)
	{
		Component original = template as Component;
		Component copy = (Component)Instantiate(original);
		Transform t = copy.transform;
		t.parent = dragPanel.transform;
		t.localPosition = original.transform.localPosition;
		t.localScale = original.transform.localScale;
		IListItem item = copy as IListItem;
		item.TableView = this;
		return item;
	}

	/// <summary>
	/// Asks the data source again: every row on show goes back for reuse (in order, so that a row
	/// comes back for the index it showed), then the rows inside the clip area are fetched and laid
	/// out.
	/// </summary>
	public void ReloadData()
	{
		loadedSource = numOfRows;
		// Last row first, so that each row on show comes back for the same index.
		List<int> shown = new List<int>(rows.Keys);
		shown.Sort();
		for (int i = shown.Count - 1; i >= 0; i--)
		{
			Recycle(rows[shown[i]]);
		}
		rows.Clear();

		dataCount = numOfRows != null ? numOfRows(this) : 0;
		rowStarts.Clear();
		rowSizes.Clear();
		float start = 0f;
		for (int i = 0; i < dataCount; i++)
		{
			float size = heightForRowAtIndexPath != null ? heightForRowAtIndexPath(this, i) : cellHeight;
			rowStarts.Add(start);
			rowSizes.Add(size);
			start += size;
		}

		UpdateBounds();
		ownMove = true;
		dragPanel.RestrictWithinBounds(true);
		ownMove = false;
		RefreshVisibleRows();
	}

	public void InsertRows(List<int> indexes)
	{
		ReloadData();
	}

	public void DeleteRows(List<int> indexes)
	{
		ReloadData();
	}

	/// <summary>
	/// Empties the table until the next ReloadData: the rows are destroyed (or kept for reuse) and
	/// the content goes back to its start.
	/// </summary>
	public virtual void RemoveAll(bool destroy = true)
	{
		foreach (IListItem item in rows.Values)
		{
			Recycle(item);
		}
		rows.Clear();
		if (destroy)
		{
			foreach (Stack<IListItem> stack in reusable.Values)
			{
				foreach (IListItem item in stack)
				{
					Component c = item as Component;
					if (c != null)
					{
						Destroy(c.gameObject);
					}
				}
			}
			reusable.Clear();
		}
		dataCount = 0;
		rowStarts.Clear();
		rowSizes.Clear();
		UpdateBounds();
		ResetPosition();
	}

	/// <summary>
	/// Sum of the row sizes along the scroll axis.
	/// </summary>
	public float getTotalHeight()
	{
		float total = 0f;
		foreach (float size in rowSizes)
		{
			total += size;
		}
		return total;
	}

	/// <summary>
	/// The content spans the total height from the top (vertical) or the total width from the left,
	/// at least one clip area.
	/// </summary>
	public override void UpdateBounds()
	{
		if (dragPanel == null || panel == null)
		{
			return;
		}
		float total = GetTotalHeight != null ? GetTotalHeight() : getTotalHeight();
		Vector4 clip = panel.clipRange;
		dragPanel.customizeBounds = true;
		if (Vertical)
		{
			float height = Mathf.Max(total, clip.w);
			dragPanel.bounds = new Bounds(new Vector3(clip.x, -height / 2f, 0f), new Vector3(clip.z, height, 0f));
		}
		else
		{
			float width = Mathf.Max(total, clip.z);
			dragPanel.bounds = new Bounds(new Vector3(width / 2f, clip.y, 0f), new Vector3(width, clip.w, 0f));
		}
		dragPanel.UpdateScrollbars(false);
	}

	public override void ResetPosition()
	{
		ownMove = true;
		base.ResetPosition();
		ownMove = false;
		RefreshVisibleRows();
	}

	public Vector4 getClipRange()
	{
		return panel.clipRange;
	}

	public void resetClipRange(Vector4 clipRange)
	{
		panel.clipRange = clipRange;
		UpdateBounds();
		RefreshVisibleRows();
	}

	public void EnterEditMod(bool needAnimation = true)
	{
		editing = true;
		// A table its owner hid (an empty list) shows none of its rows: they are the last list's,
		// to be filled again at the next reload, which puts them in edit mode.
		if (!Visible)
		{
			return;
		}
		foreach (IListItem item in rows.Values)
		{
			item.EnterEditMod(needAnimation);
		}
	}

	public void QuitEditMod(bool needAnimation = true)
	{
		editing = false;
		foreach (IListItem item in rows.Values)
		{
			item.QuitEditMod(needAnimation);
		}
	}

	/// <summary>
	/// A row reports its check: selectRow or deselectRow gets its index.
	/// </summary>
	public void RowChecked(int index, bool isChecked)
	{
		RowSelection handler = isChecked ? selectRow : deselectRow;
		if (handler != null)
		{
			handler(this, index);
		}
	}

	/// <summary>
	/// How far the view has scrolled from the content's start.
	/// </summary>
	private float ScrollOffset
	{
		get
		{
			Vector4 clip = panel.clipRange;
			return Vertical ? -(clip.y + clip.w / 2f) : clip.x - clip.z / 2f;
		}
	}

	private float ViewSize
	{
		get { return Vertical ? panel.clipRange.w : panel.clipRange.z; }
	}

	/// <summary>
	/// The row whose start is nearest the view's start.
	/// </summary>
	public int FocusedItemIndex()
	{
		float offset = ScrollOffset;
		int best = 0;
		for (int i = 1; i < dataCount; i++)
		{
			if (Mathf.Abs(rowStarts[i] - offset) < Mathf.Abs(rowStarts[best] - offset))
			{
				best = i;
			}
		}
		return best;
	}

	/// <summary>
	/// Scrolls the row to the view's start (as far as the content allows), at once or over the
	/// given time; onMoveFinished follows.
	/// </summary>
	public void Focus(int index, float duration, bool immediately)
	{
		if (index < 0 || index >= dataCount)
		{
			return;
		}
		float total = GetTotalHeight != null ? GetTotalHeight() : getTotalHeight();
		float target = Mathf.Clamp(rowStarts[index], 0f, Mathf.Max(0f, total - ViewSize));
		float distance = target - ScrollOffset;
		Vector3 move = Vertical ? new Vector3(0f, distance, 0f) : new Vector3(-distance, 0f, 0f);
		dragPanel.DisableSpring();
		dragPanel.currentMomentum = Vector3.zero;
		if (immediately || duration <= 0f)
		{
			focusing = false;
			MovePanel(move);
			if (onMoveFinished != null)
			{
				onMoveFinished();
			}
			return;
		}
		focusing = true;
		focusElapsed = 0f;
		focusDuration = duration;
		focusFrom = dragPanel.transform.localPosition;
		focusTo = focusFrom + move;
	}

	/// <summary>
	/// The data source the rows on show were asked of.
	/// </summary>
	private NumOfRows loadedSource;

	/// <summary>
	/// A table shows its rows once given a data source, and again when given another (a mediator or
	/// a page may set the source and leave the load to the table).
	/// </summary>
	public override void Update()
	{
		if (numOfRows != null && itemForRowAtIndexPath != null && !Equals(numOfRows, loadedSource))
		{
			ReloadData();
		}
		base.Update();
		if (focusing)
		{
			focusElapsed += Time.deltaTime;
			float t = Mathf.Clamp01(focusElapsed / focusDuration);
			Vector3 position = Vector3.Lerp(focusFrom, focusTo, t);
			MovePanel(position - dragPanel.transform.localPosition);
			if (t >= 1f)
			{
				focusing = false;
				if (onMoveFinished != null)
				{
					onMoveFinished();
				}
			}
		}
		else if (dragging && dragPanel.transform.localPosition == lastPanelPosition)
		{
			dragging = false;
			if (onTableViewDragFinished != null)
			{
				onTableViewDragFinished();
			}
			if (onFinished != null)
			{
				onFinished();
			}
		}
		lastPanelPosition = dragPanel.transform.localPosition;
	}

	private void MovePanel(Vector3 move)
	{
		ownMove = true;
		dragPanel.MoveRelative(move);
		ownMove = false;
		RefreshVisibleRows();
	}

	private void OnPanelMoved(object sender, EventArgs e)
	{
		if (!ownMove && !focusing && !dragging)
		{
			dragging = true;
			if (onTableViewDragBegin != null)
			{
				onTableViewDragBegin();
			}
		}
		RefreshVisibleRows();
	}

	/// <summary>
	/// Rows that left the clip area go back for reuse; rows that came into it are fetched from the
	/// data source and placed.
	/// </summary>
	private void RefreshVisibleRows()
	{
		if (panel == null)
		{
			return;
		}
		int first = 0;
		int last = dataCount - 1;
		if (panel.clipping != UIDrawCall.Clipping.None)
		{
			float viewStart = ScrollOffset;
			float viewEnd = viewStart + ViewSize;
			first = dataCount;
			last = -1;
			for (int i = 0; i < dataCount; i++)
			{
				if (rowStarts[i] < viewEnd && rowStarts[i] + rowSizes[i] > viewStart)
				{
					first = Mathf.Min(first, i);
					last = i;
				}
			}
		}

		List<int> gone = new List<int>();
		foreach (KeyValuePair<int, IListItem> row in rows)
		{
			if (row.Key < first || row.Key > last)
			{
				gone.Add(row.Key);
			}
		}
		foreach (int index in gone)
		{
			Recycle(rows[index]);
			rows.Remove(index);
		}

		for (int i = first; i <= last; i++)
		{
			if (rows.ContainsKey(i) || itemForRowAtIndexPath == null)
			{
				continue;
			}
			IListItem item = itemForRowAtIndexPath(this, i);
			if (item == null)
			{
				continue;
			}
			item.TableView = this;
			item.ItemIndex = i;
			Vector3 position = item.Position;
			if (Vertical)
			{
				position.y = -rowStarts[i];
			}
			else
			{
				position.x = rowStarts[i];
			}
			item.Position = position;
			item.Visible = true;
			if (editing)
			{
				item.EnterEditMod(false);
			}
			else
			{
				item.QuitEditMod(false);
			}
			rows[i] = item;
		}
	}

	private void Recycle(IListItem item)
	{
		if ((item as Component) == null)
		{
			return;
		}
		item.Visible = false;
		Stack<IListItem> stack;
		if (!reusable.TryGetValue(item.Type ?? string.Empty, out stack))
		{
			stack = new Stack<IListItem>();
			reusable[item.Type ?? string.Empty] = stack;
		}
		stack.Push(item);
	}
}
