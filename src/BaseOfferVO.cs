using System;
using System.Collections.Generic;

/// <summary>
/// One row of the payment dialog's list: the template the row is made from, the row's data
/// (a promotion, the blue-light state, ...), its height and the handlers its buttons call.
/// </summary>
public class BaseOfferVO
{
	public IListItem itemTemplate;
	public object Data;
	public float Height;
	public Dictionary<string, EventHandler<ListItem.ItemEventArgs>> Handlers;

	public BaseOfferVO(IListItem itemTemplate, object data, float height, Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
	{
		this.itemTemplate = itemTemplate;
		this.Handlers = handlers;
		SetData(data, height);
	}

	public void SetData(object data, float height)
	{
		this.Data = data;
		this.Height = height;
	}
}
