using System;
using System.Collections.Generic;

/// <summary>
/// The blue-light row at the top of the payment dialog: the bar of rubies bought towards the next
/// reward tier. Its chest opens the tier's rewards (ONCHEST_HANDLER).
/// </summary>
public class BlueLightItem : ListItem
{
	public const string ONCHEST_HANDLER = "onChest";
	public new static string TypeName = "BlueLightItem";

	public BlueLightBar bar;

	private EventHandler<ItemEventArgs> onChest;

	public override string Type
	{
		get { return TypeName; }
	}

	private void Awake()
	{
		bar.OnChestHandler += delegate(object sender, EventArgs e)
		{
			if (onChest != null)
			{
				onChest(this, new ItemEventArgs(Data, ItemType.CLICK));
			}
		};
	}

	public override object Data
	{
		get { return rowData; }
		set
		{
			rowData = value;
			UpdateContent();
		}
	}

	public override void UpdateContent()
	{
		BlueLightVO vo = rowData as BlueLightVO;
		if (vo != null)
		{
			bar.UpdateBar(vo);
		}
	}

	public override void SetHandlers(Dictionary<string, EventHandler<ItemEventArgs>> handlers)
	{
		handlers.TryGetValue(ONCHEST_HANDLER, out onChest);
	}
}
