using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a SimpleBufferList: the template its row is made from, the row's data, its size in
/// the list (the template's size) and the handlers given to a newly made row.
/// </summary>
public class ListContent
{
	public IListItem itemTemplate;
	public object Data;
	public Vector2 Size;
	public bool Selected;
	public Dictionary<string, EventHandler<ListItem.ItemEventArgs>> Handlers;

	public ListContent(IListItem itemTemplate, object data, bool selected, Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers = null)
	{
		this.itemTemplate = itemTemplate;
		this.Data = data;
		this.Selected = selected;
		this.Handlers = handlers;
		this.Size = new Vector2(itemTemplate.Width, itemTemplate.Height);
	}
}
