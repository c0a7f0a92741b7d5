/*
 * Beginner offer dialog that places its own copy of the header prefab under itself on Start. It
 * can shrink its layout for a rubymine variant and passes payment on to PaymentHandler
 * subscribers.
 */
using System;

using UnityEngine;

using PrivetorUtilities;

public class BeginnerOfferBonusDialog : BaseOffer
{
    public TableView tableView;
    public UILabel lblDesc;
    public UILabel lblPrice;
    public UIImageButton btnButton;

    public event EventHandler PaymentHandler;

	public GameObject rubymineGroup;
    public UILabel rubyLabel1;
    public UISprite contentBg;
    public UIPanel dragablePanel;

    private void Start()
    {
        // Replaces the prefab reference with a new instance, so after Start the field holds the
        // child copy. The copy is parented here with its local scale reset to 1.
        offerHeader = Instantiate(offerHeader) as OfferHeader;
        offerHeader.gameObject.transform.parent = transform;
        offerHeader.gameObject.transform.localPosition = new Vector3(25, 0.0f , -3);
        offerHeader.gameObject.transform.localScale = new Vector3(1,1,1);
    }

	public void AdjustColliderForRubymine()
	{
        // Raising the clip center by 50 while cutting its height by 100 keeps the top edge fixed
        // and trims the bottom. The description moves up 100 and the background's y scale shrinks
        // by 100 to match. Each call shifts everything again.
        dragablePanel.clipRange = new Vector4(dragablePanel.clipRange.x, dragablePanel.clipRange.y + 50, dragablePanel.clipRange.z, dragablePanel.clipRange.w - 100);

        lblDesc.transform.localPosition = new Vector3(lblDesc.transform.localPosition.x, lblDesc.transform.localPosition.y + 100
            , lblDesc.transform.localPosition.z);
        contentBg.transform.localScale = new Vector3(contentBg.transform.localScale.x, contentBg.transform.localScale.y - 100, contentBg.transform.localScale.z);
	}

    /// <summary>
    /// Raised with EventArgs.Empty, and only when someone has subscribed.
    /// </summary>
    private void OnPayment()
    {
        if (PaymentHandler != null)
            PaymentHandler(this, EventArgs.Empty);
    }
}
