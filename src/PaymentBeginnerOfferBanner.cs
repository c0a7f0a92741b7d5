/*
 * Keeps a promotion and, each time one is assigned, writes its remaining time to the label through
 * StringFormatter.FormatTime4 with length 3; the label changes only then.
 */
using UnityEngine;

public class PaymentBeginnerOfferBanner : MonoBehaviour
{
    public UILabel OfferRemainingTimeLabel;
    private PromotionVO offer;

    void Start()
    {
    }

    void Update()
    {
    }

    public PromotionVO Offer
    {
        set
        {
            this.offer = value;
            uint timeLength = 3;
            this.OfferRemainingTimeLabel.text = StringFormatter.FormatTime4(value.RemainingTime, timeLength);
        }
        get
        {
            return this.offer;
        }
    }
}
