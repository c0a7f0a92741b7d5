using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// An offer row of the payment dialog (a PromotionVO): its title, the rubies it gives, up to four
/// bonus items, the alliance gift and the ruby mine that come with it, its price and time left.
/// The buy button buys it at once (DIRECT_BUY_HANDLE); the more button opens the offer's own dialog
/// (ON_CHECK_MORE_HANDLE).
/// </summary>
public class PaymentOfferItem : ListItem
{
	public const string ON_CHECK_MORE_HANDLE = "onCheckMore";
	public const string DIRECT_BUY_HANDLE = "directBuy";
	public new static string TypeName = "PaymentOfferItem";

	public UILabel lblTitle;
	public UILabel lblRubies;
	public UILabel lblPrice;
	public UILabel lblTime;
	public ShopItemDetailsItem[] bonusItems;
	public OfferGiftItem giftItem;
	public GameObject rubyMineGroup;
	public UILabel lblRubyMine;

	protected Dictionary<string, EventHandler<ItemEventArgs>> handlers = new Dictionary<string, EventHandler<ItemEventArgs>>();

	public override string Type
	{
		get { return TypeName; }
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

	protected PromotionVO Promotion
	{
		get { return rowData as PromotionVO; }
	}

	public override void SetHandlers(Dictionary<string, EventHandler<ItemEventArgs>> handlers)
	{
		this.handlers = handlers;
	}

	protected void Raise(string handlerName)
	{
		EventHandler<ItemEventArgs> handler;
		if (handlers != null && handlers.TryGetValue(handlerName, out handler) && handler != null)
		{
			handler(this, new ItemEventArgs(Data, ItemType.CLICK));
		}
	}

	public override void UpdateContent()
	{
		PromotionVO vo = Promotion;
		if (vo == null)
		{
			return;
		}
		lblTitle.text = vo.title;
		lblRubies.text = Utils.FormattedNumber(vo.ruby_package);
		lblPrice.text = vo.formattedPrice;
		lblTime.text = StringFormatter.FormatTime(vo.RemainingTime);

		List<PromotionVO.ItemDataVO> items = vo.attr_bonus_items;
		for (int i = 0; i < bonusItems.Length; i++)
		{
			bool shown = i < items.Count;
			bonusItems[i].gameObject.SetActive(shown);
			if (shown)
			{
				PromotionVO.ItemDataVO item = items[i];
				bonusItems[i].UpdateData(item.manifest != null ? item.manifest.title : item.item_name, item.manifest != null ? item.manifest.icon : item.item_name, item.amount);
			}
		}

		giftItem.gameObject.SetActive(vo.havaGift);
		if (vo.havaGift)
		{
			giftItem.starGroup.ShowStar(vo.giftLevel);
			giftItem.lblGiftNum.text = "X" + vo.giftVO.rubies;
		}
		rubyMineGroup.SetActive(vo.haveRubyMine);
		if (vo.haveRubyMine)
		{
			lblRubyMine.text = vo.rubyMineDesc;
		}
	}

	private void OnBuy()
	{
		Raise(DIRECT_BUY_HANDLE);
	}

	private void OnMore()
	{
		Raise(ON_CHECK_MORE_HANDLE);
	}
}
