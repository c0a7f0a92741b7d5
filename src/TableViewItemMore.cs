using System;
using UnityEngine;

/// <summary>
/// The "load more" row at the end of a paged table. A click while Normal turns it to Loading and
/// raises clickItemHandler once; further clicks are ignored until the table resets it to Normal.
/// </summary>
public class TableViewItemMore : ListItem
{
	public enum State
	{
		Normal,
		Loading,
	}

	public static string TypeName = "TableViewItemMore";

	public UILabel loadMoreLabel;

	public State state = State.Normal;

	public event EventHandler<ItemEventArgs> clickItemHandler;

	public override string Type
	{
		get { return TypeName; }
	}

	void OnClick()
	{
		if (state != State.Normal)
		{
			return;
		}
		state = State.Loading;
		if (clickItemHandler != null)
		{
			clickItemHandler(this, new ItemEventArgs(Data, ItemType.CLICK));
		}
	}
}
