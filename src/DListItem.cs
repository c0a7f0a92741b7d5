using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list row with an icon, a title, a description and an arrow. A click on its background button
/// raises clickHandler with the row's data as body.
/// </summary>
public class DListItem : ListItem
{
	public static new string TypeName = "DListItem";

	public UISprite image;
	public UILabel title;
	public UILabel description;
	public UISprite arrow;
	public UIButton bgButton;
	/// <summary>
	/// The row's underline, also clickable.
	/// </summary>
	public GameObject line;

	public event EventHandler<ItemEventArgs> clickHandler;

	public override string Type
	{
		get { return TypeName; }
	}

	/// <summary>
	/// This row as a DListItem, for rows that reach its members past their own of the same name.
	/// </summary>
	protected DListItem _cell
	{
		get { return this; }
	}

	protected virtual void Awake()
	{
		if (bgButton != null)
		{
			UIButtonMessage message = bgButton.gameObject.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnItemClicked";
			message.trigger = UIButtonMessage.Trigger.OnClick;
		}
	}

	protected void OnItemClicked()
	{
		if (clickHandler != null)
		{
			clickHandler(this, new ItemEventArgs(Data, ItemType.CLICK));
		}
	}

	/// <summary>
	/// Fills the row: the icon is the type's sprite (lower case) in the atlas.
	/// </summary>
	public void UpdateContent(string type, UIAtlas atlas, string title, string description, bool showArrow)
	{
		image.atlas = atlas;
		image.spriteName = type.ToLower();
		this.title.text = title;
		this.description.text = description;
		if (arrow != null)
		{
			arrow.gameObject.SetActive(showArrow);
		}
		TextAlignCenter();
	}

	/// <summary>
	/// Stacks the title over the description, the pair centred 64 below the icon's y.
	/// </summary>
	protected virtual void TextAlignCenter()
	{
		float titleHeight = title.relativeSize.y * title.transform.localScale.y;
		float total = titleHeight + description.relativeSize.y * description.transform.localScale.y;
		Vector3 titlePosition = title.transform.localPosition;
		title.transform.localPosition = new Vector3(titlePosition.x, image.transform.localPosition.y - (64 - total / 2), titlePosition.z);
		description.transform.localPosition = new Vector3(description.transform.localPosition.x, title.transform.localPosition.y - titleHeight, description.transform.localPosition.z);
	}
}
