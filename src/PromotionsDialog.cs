/*
 * Base content for promotion dialogs. It stores the current promotion and loads the "offer_0" icon
 * as a default in Awake. Subclasses override the Promotion setter to fill their controls, calling
 * the base setter first. It exposes the buy button state and the payment event, and shows the
 * remaining time when UpdatePromotionTime is called.
 */
using System;
using UnityEngine;

public class PromotionsDialog : DialogContent
{
	public UILabel lblPromotionTime;
	public UILabel lblInclude;
	public UILabel lblOfferEnd;
	public UIImageButton btnPayment;
	public UITexture promotionIco;
	public event EventHandler PayMentHandler;

	private PromotionVO promotion;
	public virtual PromotionVO Promotion
	{
		get { return this.promotion; }
		set 
		{ 
			this.promotion = value;

		}
	}
	
	public void Start()
	{
		lblOfferEnd.text = PrivetorUtilities.DI18n.T("dialogs.offer.ends");
	}

	public override void Awake()
	{
		base.Awake();

		AssetManager.Instance.LoadTexture("offer_0", (tex) =>
		{
			if(tex)
			{
				this.promotionIco.mainTexture = tex;
			}
		}, this.promotionIco, "UITextures/icons/offer_0");
	}

	private void OnDestroy()
	{
		this.promotionIco.mainTexture = null;
	}

	/// <summary>
	/// Raises PayMentHandler; a listener must be attached.
	/// </summary>
	void OnPayMent()
	{
		PayMentHandler(this, EventArgs.Empty);
	}
	
	public virtual void UpdatePromotionTime(int num)
	{
		// Times of zero or below leave the label's previous text.
		if (num > 0) {
			uint numSecond = 3;
			this.lblPromotionTime.text = StringFormatter.FormatTime4 (num, numSecond);
		}
	}

	public bool BuyButtonEnabled
	{
		get { return this.btnPayment.isEnabled; }
		set { this.btnPayment.isEnabled = value; }
	}

	public void UpdateBuyButtonText(string text)
	{
		this.btnPayment.GetComponentInChildren<UILabel>().text = text;
	}
}
