/*
 * One news row. Setting Data fills the icon, title and text, then measures the row to place the
 * separator line below it and stores the row height in the NiItem for the containing layout.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class InfoBarNewsItem : ListItem
{
	public static string TypeName = "InfoBarNewsItem";

	public LoadTexture icon;
	public UILabel lblTitle;
	public UILabel lblText;
	public UISlicedSprite line;
	

	override public string Type
	{
		get { return TypeName; }
	}

	void Awake()
	{
	}

	void Update()
	{
	}

	public NiItem Data
	{
		get { return base.Data as NiItem; }
		set
		{
			base.Data = value;
			icon.spriteName = value.vo.icon;
			lblTitle.text = DI18n.T(value.vo.title);

			float height = 10;

			lblText.text = DI18n.T(value.vo.text);

			// Example: a title of height 20 and text of height 30 next to an icon of height 40
			// give 10 + 50 = 60, so the line sits at y = -68 and the stored height is 65.
			height += Mathf.Max(lblTitle.Size().y + lblText.Size().y, icon.transform.localScale.y);
			var tpos = line.transform.localPosition;

			tpos.y = -(height + 8);
			line.transform.localPosition = tpos;

			Data.height = height + 5;
		}
	}

	public class NiItem
	{
		public InfoBarProxy.VersionInfo vo;
		public float height;
	}
}
