/*
 * One version block. Setting Data writes the version label and lays out up to three news rows from
 * top to bottom, adding to a running height kept in the ViItem. With more than three entries a
 * detail button goes below the rows; otherwise the last row's separator is hidden. The background
 * is then stretched to that height, and the final height stays in Data for the list. The detail
 * button raises OpenDetailsHandler.
 */
using UnityEngine;
using System;
using PrivetorUtilities;
using System.Collections.Generic;

public class InfoBarVersionItem : ListItem
{
	public static string TypeName = "InfoBarVersionItem";
	const float padding = 10;
	List<InfoBarNewsItem> items = new List<InfoBarNewsItem>(3);

	public UILabel lblVersion;
	public InfoBarNewsItem item1;
	public InfoBarNewsItem item2;
	public InfoBarNewsItem item3;
	public UIImageButton btnDetail;
	public UISlicedSprite backgnd;

	public event EventHandler OpenDetailsHandler;

	override public string Type
	{
		get { return TypeName; }
	}

	public void Awake()
	{
		btnDetail.label.text = PrivetorUtilities.DI18n.T("infobar.name.checkmore");
	}

	public ViItem Data
	{
		get { return base.Data as ViItem; }
		set
		{
			base.Data = value;

			// The height starts from zero, then 64 for the version header plus the padding of 10.
			Data.height = 0;
			lblVersion.text = PrivetorUtilities.DI18n.T(value.vo.version);

			Data.height += 64;
			Data.height += padding;

			items.Clear();
			items.Add(item1);
			items.Add(item2);
			items.Add(item3);
			
			// All three rows are hidden with their separators shown, so rows from an earlier
			// assignment do not stay visible.
			items.ForEach(x =>
			{
				x.line.gameObject.SetActive(true);
				x.gameObject.SetActive(false);
			});

			var count = Math.Min(value.vo.content.Count, 3);
			for(int i = 0; i < count; i++)
			{
				var item = items[i];
				item.gameObject.SetActive(true);
				item.Data = new InfoBarNewsItem.NiItem(){vo = value.vo.content[i]};

				var pos = item.transform.localPosition;
				// Example: two entries of heights 65 and 45 sit at y = -74 and y = -149, and the
				// height reaches 204. With no button it becomes 209 for the background and 214
				// when stored.
				pos.y = - Data.height;
				item.transform.localPosition = pos;

				Data.height += item.Data.height;
				Data.height += padding;
			}

			// The button appears only when more than three entries exist, since only three rows
			// are shown, and it adds 80 to the height.
			var visible = value.vo.content.Count > 3;
			if(visible)
			{
				btnDetail.gameObject.SetActive(true);
				var bpos = btnDetail.transform.localPosition;

				bpos.y = - Data.height;

				btnDetail.transform.localPosition = bpos;

				Data.height += 80f;
			}
			else
			{
				if(count > 0)
					items[count - 1].line.gameObject.SetActive(false);
				btnDetail.gameObject.SetActive(false);

				Data.height += 5f;
			}

			var scale = backgnd.transform.localScale;
			scale.y = Data.height;
			backgnd.transform.localScale = scale;

			Data.height += 5f;
		}
	}

	void OpenDetails()
	{
		if(OpenDetailsHandler != null)
			OpenDetailsHandler(this, EventArgs.Empty);
	}

	public class ViItem
	{
		public InfoBarProxy.VerInfoList vo;
		public float height;

	}
}
