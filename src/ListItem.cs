using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the list-row views. A row holds its data, knows its index and the table that made it,
/// and reports a check (in edit mode) to that table. Rows raise their own click events with an
/// ItemEventArgs that carries the row's data as body.
/// </summary>
public class ListItem : MonoBehaviour, IListItem
{
	/// <summary>
	/// What a row reports with its event: body is the payload (usually the row's data) and quantity
	/// an amount or a kind of action.
	/// </summary>
	public class ItemEventArgs : EventArgs
	{
		public object body;
		public int quantity;

		public ItemEventArgs(object body, int quantity = 0)
		{
			this.body = body;
			this.quantity = quantity;
		}

		public ItemEventArgs(object body, uint quantity) : this(body, (int)quantity)
		{
		}
	}

	/// <summary>
	/// Kinds of row events passed as an ItemEventArgs quantity.
	/// </summary>
	public static class ItemType
	{
		public const int CLICK = 1;
	}

	public static class ItemEventArgsType
	{
		public const int CLICK_DRAGONLINKBUTTON = 2;
		public const int CLICK_DELETEBUTTON = 3;
	}

	public enum ButtonEventType
	{
		USE_ITEM_BUTTON = 1,
		CHECK_BTN = 2,
	}

	/// <summary>
	/// Reuse key of rows that keep the base Type.
	/// </summary>
	public static string TypeName = "ListItem";

	/// <summary>
	/// The row's check box in edit mode, if it has one.
	/// </summary>
	public UICheckbox checkBox;

	/// <summary>
	/// Where the rows keep their data: rowData backs Data; the others are kept by rows that hold their
	/// data under their own name.
	/// </summary>
	protected object rowData;
	protected object data;
	protected object _data;
	protected object info;
	protected object mData;
	protected int itemIndex;
	protected bool isChecked;

	private TableView tableView;

	public virtual object Data
	{
		get { return rowData; }
		set { rowData = value; }
	}

	/// <summary>
	/// The row's data under the name some rows use for it (the same value as Data's).
	/// </summary>
	public object vo
	{
		get { return rowData; }
		set { rowData = value; }
	}

	public virtual string Type
	{
		get { return TypeName; }
	}

	public virtual int ItemIndex
	{
		get { return itemIndex; }
		set { itemIndex = value; }
	}

	public ListContent listContent { get; set; }

	public TableView TableView
	{
		get { return tableView; }
		set { tableView = value; }
	}

	public virtual bool Visible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	/// <summary>
	/// Measured from the row's widgets, in the row's own space.
	/// </summary>
	public virtual float Width
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, true).size.x; }
	}

	public virtual float Height
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, true).size.y; }
	}

	public Vector3 Position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	/// <summary>
	/// Redraws the row from Data; callers run it after setting Data.
	/// </summary>
	public virtual void UpdateContent()
	{
	}

	public virtual void SetHandlers(Dictionary<string, EventHandler<ItemEventArgs>> handlers)
	{
	}

	public virtual bool IsChecked()
	{
		return checkBox != null ? checkBox.isChecked : isChecked;
	}

	/// <summary>
	/// Edit mode shows the check box, unchecked.
	/// </summary>
	public virtual void EnterEditMod(bool needAnimation = true)
	{
		isChecked = false;
		if (checkBox != null)
		{
			checkBox.isChecked = false;
			checkBox.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Leaving edit mode clears the check and hides the check box.
	/// </summary>
	public virtual void QuitEditMod(bool needAnimation = true)
	{
		isChecked = false;
		if (checkBox != null)
		{
			checkBox.isChecked = false;
			checkBox.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The row was checked or unchecked: its table selects or deselects the row's index.
	/// </summary>
	public virtual void OnCheck(bool isChecked)
	{
		this.isChecked = isChecked;
		if (tableView != null)
		{
			tableView.RowChecked(itemIndex, isChecked);
		}
	}
}
