/*
 * Shows an item-bundle promotion. Setting Promotion sets the dialog title, loads the detail icon,
 * shows the special badge for "SpecialOffer" promotions, and lays out rows. UpdateItemRows builds
 * one OfferToolItemRow per bonus item, stacked downward, and places the description label under
 * the last row. Row detail requests reach listeners of OpenDetailsHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfferToolDialog : PromotionsDialog
{
	private const string specialOffer = "SpecialOffer";

	public OfferToolItemRow ItemRowTemplate;
	public GameObject SubContainer;
	public UITexture specialIco;

	
	public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;

	public override PromotionVO Promotion
	{
		set
		{
			base.Promotion = value;

			Dialog.Title = this.Promotion.title;
			AssetManager.Instance.LoadTexture(this.Promotion.detail_icon, (tex) => {
				if(tex)
				{
					this.promotionIco.mainTexture = tex;
				}
			}, this.promotionIco, "UITextures/icons/" + this.Promotion.detail_icon);

			if(this.Promotion.show_icon == specialOffer)
			{
				this.specialIco.gameObject.SetActive(true);
			}
			UpdateItemRows();
		}
	}
	public override void Awake() 
	{
		base.Awake();
		
		this.specialIco.gameObject.SetActive(false);
	}
	private void UpdateItemRows()
	{
		float vPos = 0f;
		
		List<PromotionVO.ItemDataVO> items = new List<PromotionVO.ItemDataVO>();
		// The ruby bonus gets a manifest named "ruby_item" whose price holds the ruby amount,
		// which OfferToolItemRow displays as a count. It is listed before the attribute items.
		if (Promotion.bonus_ruby != null) {
			Promotion.bonus_ruby.manifest = new ItemManifestVO ();
			Promotion.bonus_ruby.manifest.name = "ruby_item";
			Promotion.bonus_ruby.manifest.price = Promotion.bonus_ruby.amount;
			Promotion.bonus_ruby.manifest.icon = "ruby_item";
			items.Add (Promotion.bonus_ruby);
		}
		items.AddRange (Promotion.attr_bonus_items);
		Debuger.LogWarning ("items count~~~~~ " + items.Count);

		Transform t = this.SubContainer.transform;
		// Each entry of items gets a row, below the rows before it.
		for (var i = 0; i < items.Count; ++i)
		{
			OfferToolItemRow row = Instantiate(this.ItemRowTemplate) as OfferToolItemRow;
				
			row.Item = items[i].manifest;
			row.OpenDetailsHandler += this.OpenDetailsHandler;
			
			Transform trans = row.transform;
			trans.parent = t;
			trans.localScale = Vector3.one;
			trans.localPosition = new Vector3(0f, vPos);
			
			// The next row starts at the lowest edge of everything laid out under the container so
			// far.
			Bounds bt = NGUIMath.CalculateRelativeWidgetBounds(t, trans);
			vPos = bt.min.y;
		}

		lblInclude.text = Promotion.description;
		Transform tSec = lblInclude.transform;
		Vector3 tPos = tSec.localPosition;
		// The description sits 5 units below the last row.
		tPos.y = vPos + (-5f);
		tSec.localPosition = tPos;
	}
	private void OnDestroy()
	{
		PrivetorUtilities.Utils.UnloadUITexture(promotionIco);
	}
	
	/// <summary>
	/// Replaces the base countdown format; non-positive times leave the previous text.
	/// </summary>
	public override void UpdatePromotionTime(int num)
	{
		if (num > 0) {
			this.lblPromotionTime.text = StringFormatter.FormatTime8 (num, 2);
		}
	}
}
