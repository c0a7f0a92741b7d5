using System;
using System.Collections.Generic;

/// <summary>
/// The last row of the payment dialog: rubies for free through the offer wall
/// (ON_GETFREERUBY_HANDLER).
/// </summary>
public class FreeRubyItem : ListItem
{
	public const string ON_GETFREERUBY_HANDLER = "onGetFreeRuby";
	public new static string TypeName = "FreeRubyItem";

	private EventHandler<ItemEventArgs> onGetFreeRuby;

	public override string Type
	{
		get { return TypeName; }
	}

	public override void SetHandlers(Dictionary<string, EventHandler<ItemEventArgs>> handlers)
	{
		handlers.TryGetValue(ON_GETFREERUBY_HANDLER, out onGetFreeRuby);
	}

	private void OnGetFreeRuby()
	{
		if (onGetFreeRuby != null)
		{
			onGetFreeRuby(this, new ItemEventArgs(Data, ItemType.CLICK));
		}
	}
}
