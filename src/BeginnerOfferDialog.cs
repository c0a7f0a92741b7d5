/*
 * Shows the beginner offer. Setting the promotion writes its ruby count into lblNum. Start runs
 * the base Start, which sets the offer-end text, and then fills the other labels with localized
 * texts.
 */
using UnityEngine;
using PrivetorUtilities;

public class BeginnerOfferDialog : PromotionsDialog
{
	public UILabel lblDesc;
	public UILabel lblNum;
	public UILabel lblWorth;
	public UILabel lblDesc1;
	
	public override PromotionVO Promotion
	{
		set
		{
			base.Promotion = value;
			
			// Update the controls.
			lblNum.text = Utils.FormattedNumber(Promotion.BeginnerRubies);
		}
	}

	// Use this for initialization
	public void Start ()
	{
		base.Start ();

		lblInclude.text = DI18n.T("dialogs.offer.includes");
		lblDesc.text = DI18n.T("dialogs.offer-desc");
		lblWorth.text = DI18n.T("common.gems");
		lblDesc1.text = DI18n.T("dialogs.offer-desc2");
	}
}
