/*
 * A list row for one promotion. Setting Data fills the title, the optional subtitle, the NPC and
 * background sprites, the ruby quantity and up to three bonus icons. An empty npc or bg keeps the
 * sprite already shown. The More and payment buttons raise OpenDetailsHandler and PaymentHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfoBarOfferItem : ListItem
{
	public static string TypeName = "InfoBarOfferItem";
	
	public UILabel lblTitle;
	public UILabel lblSubTitle;
	public UILabel lblRubyQty;
	public LoadTexture image;
	public LoadTexture npc_icon;
	public UIImageButton btnMore;
	public UIImageButton btnPayment;
	public InfoBarBonusItemPopupFrame PopupFrame;


	/// <summary>
	/// Refilled from the three icon fields on each Data assignment so the bonus loop can index
	/// them.
	/// </summary>
	List<LoadTexture> __bonus_icons = new List<LoadTexture>(3);
	public LoadTexture bonus_icon1;
	public LoadTexture bonus_icon2;
	public LoadTexture bonus_icon3;

	public event EventHandler OpenDetailsHandler;
	public event EventHandler PaymentHandler;
	
	override public string Type
	{
		get { return TypeName; }
	}
	
	void Start()
	{
		btnMore.label.text = PrivetorUtilities.DI18n.T("common.more");
	}
	
	void Update()
	{
	}

	public PromotionVO Data
	{
		get { return base.Data as PromotionVO; }
		set
		{
			base.Data = value;
			lblTitle.text = value.title;

			// A null or empty description hides the subtitle label.
			if(String.IsNullOrEmpty(value.description))
			{
				lblSubTitle.gameObject.SetActive(false);
			}
			else
			{
				lblSubTitle.text = value.description;
				lblSubTitle.gameObject.SetActive(true);
			}

			if(!String.IsNullOrEmpty(value.npc))
			{
				npc_icon.spriteName = value.npc;
			}

			if(!String.IsNullOrEmpty(value.bg))
			{
				image.spriteName = value.bg;
			}

			//if bonus ruby selected,display the ruby with bonus qty
			PromotionVO.ItemDataVO bonus = value.bonus_ruby;
			// Without a bonus ruby item, a package of 100 shows "X 100". With a bonus of 20 the
			// label reads "X120", without the space.
			if(bonus == null){
				lblRubyQty.text = "X " + value.ruby_package;
			}else{
				lblRubyQty.text = "X" + (value.ruby_package + bonus.amount);
			}
			

			var bonus_items = value.attr_bonus_items;
			__bonus_icons.Clear();
			__bonus_icons.Add(bonus_icon1);
			__bonus_icons.Add(bonus_icon2);
			__bonus_icons.Add(bonus_icon3);
			// At most three bonus items are shown and any more are ignored. Icons beyond the item
			// count keep their earlier sprites.
			int max = Mathf.Min(bonus_items.Count, 3);
			for(int i = 0; i < max; i++)
			{
				var item = bonus_items[i];
				// A ruby bonus uses the fixed ruby sprite, while other bonus items take their icon
				// from their manifest.
				if(item.type != "ruby")
				{
					__bonus_icons[i].spriteName = item.manifest.icon;
				}
				else
				{
					__bonus_icons[i].spriteName = "ruby_item";
				}
			}
		}
	}

	void OpenDetails()
	{
		if(OpenDetailsHandler != null)
			OpenDetailsHandler(this, EventArgs.Empty);
	}

	void OnPayment()
	{
		if(PaymentHandler != null)
			PaymentHandler(this, EventArgs.Empty);
	}
}
