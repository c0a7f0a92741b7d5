/*
 * Shows one bundled item as a row with thumbnail, title and description. It looks up the matching
 * shop item so that OpenDetails can raise OpenDetailsHandler for items that support a detail view.
 */
using System;
using UnityEngine;

public class OfferToolItemRow : MonoBehaviour
{
	public LoadTexture Thumbnail;
	public UILabel TitleLabel;
	public UILabel DescriptionLabel;
	public UIImageButton detailIco;

	public ShopItemVO shopItemVO;

	private ItemManifestVO item;
	public ItemManifestVO Item
	{
		get { return this.item; }
		set
		{
			this.item = value;
			// The "ruby_item" entry from OfferToolDialog shows a localized ruby name and "X"
			// followed by its amount, for example "X500".
			if (this.item.name == "ruby_item") {
				TitleLabel.text = PrivetorUtilities.DI18n.T("items.ruby.name");
				DescriptionLabel.text = "X" + this.item.price.ToString ();
			} else {
				TitleLabel.text = this.item.title;
				DescriptionLabel.text = this.item.desc;
			}

			Thumbnail.spriteName = this.item.icon;

			// The detail button shows only when a shop item with this name exists and has
			// showDtail set.
			shopItemVO = ItemProxy.getInstance().GetShopItemByName(this.item.name, string.Empty, false);
			if (shopItemVO != null && shopItemVO.showDtail)
			{
				this.detailIco.gameObject.SetActive(true);
			}
			else
			{
				this.detailIco.gameObject.SetActive(false);
			}
		}
	}

	public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;

	/// <summary>
	/// Does nothing if no shop item was found or no handler is attached.
	/// </summary>
	public void OpenDetails()
	{
		if (this.shopItemVO != null && this.OpenDetailsHandler != null) {
			this.OpenDetailsHandler (this, new ListItem.ItemEventArgs (this.shopItemVO, 1));
		}
	}
}
