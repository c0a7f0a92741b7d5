/*
 * Fills a shop list row from the ShopItemVO in rowData and raises OpenDetailsHandler with that
 * item when details are opened. The detail icon shows only when showDtail is true.
 */
using System;

public class BlueLightListItem : DListItem
{
	public static string TypeName = "BlueLightListItem";
	
	public UIImageButton detailIco;
	
	private ShopItemVO vo;

	public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;

	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	private void OpenDetails()
	{
		OpenDetailsHandler(this, new ListItem.ItemEventArgs(vo, 1));
	}

	public override void UpdateContent()
	{
		UpdateData(rowData as ShopItemVO);
	}

	private void UpdateData(ShopItemVO vo)
	{
		this.vo = vo;
		title.text = vo.title;
		description.text = vo.desc;
		image.spriteName = vo.icon;
		detailIco.gameObject.SetActive(vo.showDtail);
	}
}
