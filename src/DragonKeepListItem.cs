using UnityEngine;

/// <summary>
/// A page of the dragon keep intro list, showing a DragonKeepListItemContent.
/// </summary>
public class DragonKeepListItem : ListItem
{
	public new static string TypeName = "DragonKeepListItem";

	public UISprite picture;
	public UILabel lblDesc;

	public override string Type
	{
		get { return TypeName; }
	}

	public override object Data
	{
		get { return base.Data; }
		set
		{
			base.Data = value;
			DragonKeepListItemContent content = value as DragonKeepListItemContent;
			if (content == null)
				return;
			picture.spriteName = content.sprite;
			lblDesc.text = content.desc;
		}
	}
}
